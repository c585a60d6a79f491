/*
 * Plays the launch logo as a coroutine: it fades the image in, holds it, fades it out and
 * deactivates itself, with timings read from TitleManager's master data.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 起動時のロゴ
/// </summary>
public class TitleLaunchLogo : MonoBehaviour
{
    [SerializeField]
    private Image m_imageLogo;                              //! 起動ロゴ

    private float m_alpha;                                  //! 透明度

    /// <summary>
    /// Starts hidden so the logo does not flash before ProductionStart runs.
    /// </summary>
    private void Awake() {
        SetAlpha(UtilityFade.ALPHA_MIN);
    }

    /// <summary>
    /// ロゴの演出開始（フェードイン、表示、フェードアウト）
    /// </summary>
    public IEnumerator ProductionStart() {
        gameObject.SetActive(true);
        m_alpha = UtilityFade.ALPHA_MIN;
        while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, TitleManager.Instance.m_masterData.LAUNCH_LOGO_FADE_TIME, ref m_alpha)) {
            SetAlpha(m_alpha);
            yield return 0;
        }
        // When UpdateAlpha returns true the loop exits without calling SetAlpha, so the end value
        // is set here; the same holds after the fade-out loop.
        SetAlpha(UtilityFade.ALPHA_MAX);

        yield return new WaitForSeconds(TitleManager.Instance.m_masterData.LAUNCH_LOGO_VIEW_TIME);

        while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, TitleManager.Instance.m_masterData.LAUNCH_LOGO_FADE_TIME, ref m_alpha)) {
            SetAlpha(m_alpha);
            yield return 0;
        }
        SetAlpha(UtilityFade.ALPHA_MIN);
        gameObject.SetActive(false);
    }

    private void SetAlpha(float alpha_) {
        m_imageLogo.color = new Color(m_imageLogo.color.r, m_imageLogo.color.g, m_imageLogo.color.b, alpha_);
    }
}
