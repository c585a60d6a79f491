/*
 * Animates a row of four sun/moon flag icons. StartView chooses which sprite goes in each slot
 * from ScenarioManager's m_selectIconViewFlag and seeds random animation values for each icon.
 * UpdateFade fades the whole CanvasGroup in or out, and UpdateView, called once per frame, makes
 * each icon pulse in scale and sway sideways. When the flag is None, StartView only plays a sound
 * and the other two methods do nothing. StartView must run before UpdateView, because UpdateView
 * reads the lists StartView fills, and each icon list needs at least four entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioActionSunMoonFlag : MonoBehaviour
{
    public CanvasGroup m_groupFlagIcon;
    private float m_fadeAlpha;
    public float m_fadeTime = 0.3f; //s
    public List<Image> m_listIconFront = new List<Image>();
    public List<Image> m_listIconBack = new List<Image>();
    //内部変数-----------
    private List<float> m_listFrame = new List<float>();
    /// <summary>
    /// Seconds one icon takes to sweep its lerp position from 0 to 1 or back; StartView draws it
    /// between 0.5 and 3.
    /// </summary>
    private List<float> m_listSpeed = new List<float>();
    /// <summary>
    /// Direction of each icon's sweep, +1 or -1; UpdateView flips the sign at either end.
    /// </summary>
    private List<float> m_listCalValuee = new List<float>();
    /// <summary>
    /// Peak offsets for back-icon scale, front-icon scale and back-icon x sway; each animates
    /// between minus and plus its value.
    /// </summary>
    private List<float> m_listUpdateScaleBack = new List<float>();
    private List<float> m_listUpdateScaleFront = new List<float>();
    private List<float> m_listUpdatePositionX = new List<float>();
    //-------------------

    public enum EnumSouMoonFlag
    {
        None,
        YesSunNoMoon,
        YesMoonNoSun,
    }

    public void StartView()
    {
        // Starts hidden so UpdateFade can bring it in; in the None case it stays invisible.
        m_groupFlagIcon.alpha = 0;

        if (BaseSingleton<ScenarioManager>.Instance.m_selectIconViewFlag == EnumSouMoonFlag.None)
        {
            BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.SelectView, true);
            return;
        }

        Sprite spriteSun = Resources.Load<Sprite>("Textures/Texture_FlagIconSun");
        Sprite spriteMoon = Resources.Load<Sprite>("Textures/Texture_FlagIconMoon");

        // Slots 0 and 1 get one sprite and slots 2 and 3 the other; YesMoonNoSun puts the moon
        // first, YesSunNoMoon puts the sun first.
        switch (BaseSingleton<ScenarioManager>.Instance.m_selectIconViewFlag)
        {
            case EnumSouMoonFlag.YesMoonNoSun:
                m_listIconFront[0].sprite = spriteMoon;
                m_listIconBack[0].sprite = spriteMoon;
                m_listIconFront[1].sprite = spriteMoon;
                m_listIconBack[1].sprite = spriteMoon;
                m_listIconFront[2].sprite = spriteSun;
                m_listIconBack[2].sprite = spriteSun;
                m_listIconFront[3].sprite = spriteSun;
                m_listIconBack[3].sprite = spriteSun;
                break;
            case EnumSouMoonFlag.YesSunNoMoon:
                m_listIconFront[0].sprite = spriteSun;
                m_listIconBack[0].sprite = spriteSun;
                m_listIconFront[1].sprite = spriteSun;
                m_listIconBack[1].sprite = spriteSun;
                m_listIconFront[2].sprite = spriteMoon;
                m_listIconBack[2].sprite = spriteMoon;
                m_listIconFront[3].sprite = spriteMoon;
                m_listIconBack[3].sprite = spriteMoon;
                break;
        }

        // Each call appends four entries per list; UpdateView only reads indices 0 to 3.
        for (int i = 0; i < 4; i++)
        {

            m_listFrame.Add(0);
            m_listSpeed.Add(Random.Range(0.5f, 3.0f));
            m_listCalValuee.Add(1);

            m_listUpdateScaleBack.Add(Random.Range(-0.5f, 0.5f));
            m_listUpdateScaleFront.Add(Random.Range(-0.3f, 0.3f));
            m_listUpdatePositionX.Add(Random.Range(-10.0f, 10.0f));
        }

        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.SelectFlagView, true);
    }

    public IEnumerator UpdateFade(UtilityFade.FadeType fadeType_)
    {
        if (BaseSingleton<ScenarioManager>.Instance.m_selectIconViewFlag == EnumSouMoonFlag.None)
        {
            yield break;
        }

        // Fade-in starts from 0 and fade-out from 1. UtilityFade.UpdateAlpha advances the value by
        // reference and returns true when done, and the line after the loop snaps alpha to the
        // exact end value.
        m_fadeAlpha = fadeType_ == UtilityFade.FadeType.FADE_IN ? 0 : 1;
        while (!UtilityFade.UpdateAlpha(fadeType_, m_fadeTime, ref m_fadeAlpha, 1, 0))
        {
            m_groupFlagIcon.alpha = m_fadeAlpha;
            yield return 0;
        }
        m_groupFlagIcon.alpha = fadeType_ == UtilityFade.FadeType.FADE_IN ? 1 : 0;
    }

    public void UpdateView()
    {
        if (BaseSingleton<ScenarioManager>.Instance.m_selectIconViewFlag == EnumSouMoonFlag.None)
        {
            return;
        }

        for (int i = 0; i < 4; i++)
        {
            // Lerps from -a to +a by the frame position; a back amplitude of 0.4 gives a scale of
            // 0.6 at frame 0, 1.0 at 0.5 and 1.4 at 1.
            float scale = Mathf.Lerp(-m_listUpdateScaleBack[i], m_listUpdateScaleBack[i], m_listFrame[i]);
            m_listIconBack[i].gameObject.transform.localScale = new Vector3(1 + scale, 1 + scale, 1 + scale);

            scale = Mathf.Lerp(-m_listUpdateScaleFront[i], m_listUpdateScaleFront[i], m_listFrame[i]);
            m_listIconFront[i].gameObject.transform.localScale = new Vector3(1 + scale, 1 + scale, 1 + scale);

            // Only the back icon sways; its y and z are kept as they are.
            float x = Mathf.Lerp(-m_listUpdatePositionX[i], m_listUpdatePositionX[i], m_listFrame[i]);
            m_listIconBack[i].gameObject.transform.localPosition = new Vector3(x,
                m_listIconBack[i].gameObject.transform.localPosition.y, m_listIconBack[i].gameObject.transform.localPosition.z);

            // Steps by deltaTime/speed in the current direction: with speed 2 and a 0.016 s frame
            // the step is 0.008, so one sweep lasts about 2 s. At either end the value is clamped
            // and the direction reversed, giving a ping-pong motion.
            m_listFrame[i] += Time.deltaTime / m_listSpeed[i] * m_listCalValuee[i];
            if (m_listFrame[i] >= 1.0f)
            {
                m_listFrame[i] = 1.0f;
                m_listCalValuee[i] = -m_listCalValuee[i];
            }
            else if (m_listFrame[i] <= 0.0f)
            {
                m_listFrame[i] = 0;
                m_listCalValuee[i] = -m_listCalValuee[i];
            }
        }
    }
}
