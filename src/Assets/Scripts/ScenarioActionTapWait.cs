/*
 * Waits for the player to tap the screen a set number of times and plays a random clip after each
 * tap. Create spawns the prefab, and StartUpdate loads the clips and starts a coroutine that polls
 * touches. Each tap stops the effect circle and runs TapScreen to completion, which waits
 * m_playTapWait seconds, plays one clip, counts the tap, and then either sets m_isActionEnd or
 * shows the circle again. Callers poll m_isActionEnd to know when the action is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScenarioActionTapWait : MonoBehaviour
{
    public bool m_isActionEnd { get; private set; }

    public CommonAudioSource m_audio;
    /// <summary>
    /// Seconds elapsed since the tap, counted in TapScreen's delay loop.
    /// </summary>
    private float m_tapSeAfterFrame; //s

    /// <summary>
    /// Seconds the caller waits after m_isActionEnd becomes true.
    /// </summary>
    public float m_endTapWait = 1;
    public float m_playTapWait = 0.8f;

    private int m_needTapCount;
    private int m_nowTapCount;
    private bool m_isNowTap;

    //ランダム音声リスト
    private List<AudioClip> m_randomVoiceClipList = new List<AudioClip>();

    public static ScenarioActionTapWait Create()
    {
        ScenarioActionTapWait obj = Instantiate(Resources.Load<ScenarioActionTapWait>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.ScenarioTapWait)));
        obj.gameObject.SetActive(true);
        return obj;
    }

    public void StartUpdate(int tapCount_, List<string> listClip_)
    {
        m_isActionEnd = false;
        m_needTapCount = tapCount_;
        m_nowTapCount = 0;
        // Empty names are skipped; names containing "SE_" load from Sounds/SE/, all others from
        // Sounds/Voice/.
        foreach (string voice in listClip_)
        {
            if (string.IsNullOrEmpty(voice))
            {
                continue;
            }

            string defResourcesPath = voice.Contains("SE_") ? "Sounds/SE/" : "Sounds/Voice/";
            m_randomVoiceClipList.Add(Resources.Load<AudioClip>(defResourcesPath + voice));
        }
        BaseSingleton<ScenarioActionManager>.Instance.m_effectCircleManager.Play(EffectCircle.Type.Normal);
        StartCoroutine(UpdateTapWait());
    }

    private IEnumerator UpdateTapWait()
    {
        while (!this.m_isActionEnd)
        {
            this.UpdateMobile();
            if (m_isNowTap)
            {
                BaseSingleton<ScenarioActionManager>.Instance.m_effectCircleManager.Stop();
                // Touches are not polled while TapScreen runs, so taps during the delay or the
                // clip are ignored.
                yield return StartCoroutine(this.TapScreen());
                this.m_isNowTap = false;
            }
            yield return 0;
        }
        yield return 0;
    }

    private void UpdateEditor()
    {
        if (Input.GetMouseButtonDown(0))
        {
            this.m_isNowTap = true;
        }
    }
    private void UpdateMobile()
    {
        if (Input.touchCount <= 0)
        {
            return;
        }

        // Only the first touch, and only its Began phase, counts as a tap, so holding a finger
        // down registers once.
        Touch touch = Input.touches[0];
        switch (touch.phase)
        {
            case TouchPhase.Began:
                this.m_isNowTap = true;
                break;
        }
    }
    private IEnumerator TapScreen()
    {
        //タップ時間
        m_tapSeAfterFrame = 0;
        // Loops while elapsed time is at most m_playTapWait, so the clip starts on the first frame
        // past that delay.
        while (this.m_tapSeAfterFrame <= m_playTapWait)
        {
            this.m_tapSeAfterFrame += Time.deltaTime;
            yield return 0;
        }

        if (m_randomVoiceClipList.Count > 0)
        {
            int voiceId = UnityEngine.Random.Range(0, m_randomVoiceClipList.Count);
            m_audio.Stop();
            // The clip's type is chosen from its name the same way its load folder was.
            m_audio.ChangeType(m_randomVoiceClipList[voiceId].name.Contains("SE_") ? CommonAudioSource.EnumSoundType.SE : CommonAudioSource.EnumSoundType.VOICE);
            m_audio.SetClip(m_randomVoiceClipList[voiceId]);
            m_audio.Play();
            m_tapSeAfterFrame = 0;
            while (m_audio.IsPlaying)
            {
                yield return 0;
            }
        }

        m_nowTapCount++;
        // With a needed count of 0 or less, the first tap ends the action.
        if (m_nowTapCount >= m_needTapCount)
        {
            m_isActionEnd = true;
        }
        else
        {
            BaseSingleton<ScenarioActionManager>.Instance.m_effectCircleManager.Play(EffectCircle.Type.Normal);
        }
        yield return 0;
    }
}
