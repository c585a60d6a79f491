/*
 * Plays the transition from the title to the next scene: a footer fade-in, plus a fake UI on first
 * launch, followed by a noise effect that covers the screen while the voice volume drops to zero.
 * ProdcutionUpdateStart chooses the branch, and both branches finish in NoiseEffectFade with their
 * own timing from the title master data. Start prepares the colours, the tween time and a
 * transparent FadeManager before any branch runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// ゲーム開始時の演出
/// </summary>
public class TitleStartProduction : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup m_groupFakeUI;                      //! フェイクのCanvasGroup
    [SerializeField]
    private CanvasGroup m_groupNoiseBG;                     //! ノイズ背景のCanvasGroup
    [SerializeField]
    private CanvasGroup m_groupNoiseUI;                     //! ノイズUIのCanvasGroup
    [SerializeField]
    private UtilityTweenAlpha m_noiseUITween;               //! ノイズUIのTween
    [SerializeField]
    private Text m_fakeText;                                //! フェイクのテキスト

    /// <summary>
    /// Reused by each fade stage; every stage resets it to ALPHA_MIN before its loop.
    /// </summary>
    private float m_alpha;                                  //! 透明度
    /// <summary>
    /// Holds elapsed seconds summed from Time.deltaTime, not a frame count.
    /// </summary>
    private float m_noiseUIViewFrame;                       //! ノイズ画面が表示されている時間

    private void Start() {
        m_fakeText.color = TitleManager.Instance.m_masterData.TITLE_COLOR;
        //! ノイズUIでTweenを行うので、マスタデータから使用する値を設定
        m_noiseUITween.m_tweenTime = TitleManager.Instance.m_masterData.NOISE_UI_TWEEN_TIME;

        //! フェードの透明度を初期化する
        FadeManager.Instance.SetAlpha(UtilityFade.ALPHA_MIN);
    }

    /// <summary>
    /// 演出の開始
    /// </summary>
    /// <param name="isFirstLaunch_">最初の起動かどうか： 最初の起動なら毎回の起動時と演出が異なる</param>
    public IEnumerator ProdcutionUpdateStart(bool isFirstLaunch_) {
        if (isFirstLaunch_) {
            yield return StartCoroutine(ProdcutionUpdateFirstLaunch());
        } else {
            yield return StartCoroutine(ProdcutionUpdate());
        }
    }

    /// <summary>
    /// 最初の起動時の演出の更新
    /// </summary>
    private IEnumerator ProdcutionUpdateFirstLaunch() {
        m_alpha = UtilityFade.ALPHA_MIN;
        m_groupFakeUI.gameObject.SetActive(true);
        // The footer is set disabled and transparent before it is activated, so it shows up only
        // through the fade below.
        Fotter.Instance.SetEnable(false);
        Fotter.Instance.SetAlpha(UtilityFade.ALPHA_MIN);
        Fotter.Instance.gameObject.SetActive(true);

        while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, TitleManager.Instance.m_masterData.FAKE_UI_FADE_TIME, ref m_alpha)) {
            m_groupFakeUI.alpha = m_alpha;
            Fotter.Instance.SetAlpha(m_alpha);
            yield return 0;
        }
        // Sets both to full alpha explicitly because the loop exits without writing its final
        // value, then holds the fake UI on screen for FAKE_UI_VIEW_TIME seconds.
        Fotter.Instance.SetAlpha(UtilityFade.ALPHA_MAX);
        m_groupFakeUI.alpha = UtilityFade.ALPHA_MAX;
        yield return new WaitForSeconds(TitleManager.Instance.m_masterData.FAKE_UI_VIEW_TIME);

        yield return StartCoroutine(NoiseEffectFade(TitleManager.Instance.m_masterData.NOISE_FADE_TIME_FIRST_LUNCH, TitleManager.Instance.m_masterData.NOISE_UI_VIEW_TIME_FIRST_LUNCH, true));
    }

    /// <summary>
    /// 通常の起動時の演出の更新
    /// </summary>
    private IEnumerator ProdcutionUpdate() {
        // Same footer fade as the first-launch path, but without the fake UI or the hold before
        // the noise.
        m_alpha = UtilityFade.ALPHA_MIN;
        Fotter.Instance.SetAlpha(UtilityFade.ALPHA_MIN);
        Fotter.Instance.gameObject.SetActive(true);
        while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, TitleManager.Instance.m_masterData.FAKE_UI_FADE_TIME, ref m_alpha)) {
            Fotter.Instance.SetAlpha(m_alpha);
            yield return 0;
        }
        Fotter.Instance.SetAlpha(UtilityFade.ALPHA_MAX);

        yield return StartCoroutine(NoiseEffectFade(TitleManager.Instance.m_masterData.NOISE_FADE_TIME, TitleManager.Instance.m_masterData.NOISE_UI_VIEW_TIME, false));
    }

    /// <summary>
    /// ノイズエフェクトフェード
    /// </summary>
    /// <param name="noiseFadeTime_">ノイズフェードがどれだけかかるのか</param>
    /// <param name="noiseUIViewTime_">ノイズUIがどれだけ表示されているか</param>
    /// <param name="isNoiseUIFade_">ノイズUIもフェードするのか</param>
    private IEnumerator NoiseEffectFade(float noiseFadeTime_, float noiseUIViewTime_, bool isNoiseUIFade_) {
        FadeManager.Instance.Initialize();
        FadeManager.Instance.SetBGAlpha(UtilityFade.ALPHA_MIN);
        FadeManager.Instance.gameObject.SetActive(true);
        SoundManager.Instance.LaunchNoiseFadeIn();
        m_alpha = UtilityFade.ALPHA_MIN;
        m_groupNoiseBG.gameObject.SetActive(true);
        m_groupNoiseUI.gameObject.SetActive(true);
        while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, noiseFadeTime_, ref m_alpha)) {
            // FadeManager's alpha is capped at its own FADE_ALPHA_MAX while the noise groups go
            // all the way; with a cap of 0.8, a step at 0.9 sets the fade to 0.8.
            FadeManager.Instance.SetAlpha(m_alpha >= FadeManager.Instance.m_masterData.FADE_ALPHA_MAX ? FadeManager.Instance.m_masterData.FADE_ALPHA_MAX : m_alpha);
            m_groupNoiseBG.alpha = m_alpha;
            m_groupNoiseUI.alpha = m_alpha;
            // Voice volume mirrors the fade: as alpha rises toward ALPHA_MAX the volume falls by
            // the same amount, and it is forced to 0 after the loop.
            SoundManager.Instance.SetVoiceVolume(UtilityFade.ALPHA_MAX - m_alpha);
            yield return 0;
        }
        SoundManager.Instance.SetVoiceVolume(0f);
        m_noiseUIViewFrame = 0f;
        m_groupNoiseUI.alpha = UtilityFade.ALPHA_MAX;
        // The noise UI starts fully visible, and the tween is seeded at full alpha before it
        // starts.
        m_noiseUITween.m_alpha = UtilityFade.ALPHA_MAX;
        m_noiseUITween.StartTween();

        // Uses <=, so at least one frame passes even when the view time is zero.
        while (m_noiseUIViewFrame <= noiseUIViewTime_) {
            // Only the first-launch call copies the tween into the noise UI, so on normal launches
            // it stays at full alpha.
            if (isNoiseUIFade_) {
                m_groupNoiseUI.alpha = m_noiseUITween.m_alpha;
            }
            m_noiseUIViewFrame += Time.deltaTime;
            yield return 0;
        }
        if (isNoiseUIFade_) {
            m_noiseUITween.EndTween();
        }
    }
}
