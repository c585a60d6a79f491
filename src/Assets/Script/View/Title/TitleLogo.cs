/*
 * Fades the title logo, and optionally the 1.25 logo, in or out as a coroutine, and picks the
 * title logo sprite that matches the saved language. Awake starts both images transparent.
 * FadeUpdate then drives one shared alpha for both images, so a fade-out called after a fade-in
 * starts from the value the fade-in left behind.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TitleLogo : MonoBehaviour
{
    [SerializeField]
    private Image m_logoTitle;                              //! タイトルロゴ
    [SerializeField]
    private Image m_logo125;                                //! 1.25ロゴ

    /// <summary>
    /// Shared by both images and kept between FadeUpdate calls; its value at the start of a call is
    /// where that fade begins.
    /// </summary>
    private float m_alpha;                                  //! 透明度

    private void Awake() {
        m_logoTitle.color = new Color(m_logoTitle.color.r, m_logoTitle.color.g, m_logoTitle.color.b, UtilityFade.ALPHA_MIN);
        m_logo125.color = new Color(m_logo125.color.r, m_logo125.color.g, m_logo125.color.b, UtilityFade.ALPHA_MIN);
        m_alpha = UtilityFade.ALPHA_MIN;
    }

    /// <summary>
    /// ロゴの更新
    /// </summary>
    public IEnumerator FadeUpdate(bool is125LogoView_, UtilityFade.FadeType fadeType_, bool isPlayVoise_) {
        gameObject.SetActive(true);
        if (isPlayVoise_) {
            TitleManager.Instance.m_titleLaunchVoice.RandamPlayVoice();
        }
        // UpdateAlpha steps m_alpha by ref each frame until it reports completion, and the loop
        // body copies that value into the images while keeping their RGB.
        while (!UtilityFade.UpdateAlpha(fadeType_, TitleManager.Instance.m_masterData.LAUNCH_LOGO_FADE_TIME, ref m_alpha)) {
            m_logoTitle.color = new Color(m_logoTitle.color.r, m_logoTitle.color.g, m_logoTitle.color.b, m_alpha);
            // When the flag is false the 1.25 logo is left at the transparent alpha set in Awake.
            if (is125LogoView_) {
                m_logo125.color = new Color(m_logo125.color.r, m_logo125.color.g, m_logo125.color.b, m_alpha);
            }
            yield return 0;
        }
        // Snaps the alpha to the exact end value, because the last loop step may stop short of it;
        // this is also the value a later fade starts from.
        m_alpha = fadeType_ == UtilityFade.FadeType.FADE_IN ? UtilityFade.ALPHA_MAX : UtilityFade.ALPHA_MIN;
        m_logoTitle.color = new Color(m_logoTitle.color.r, m_logoTitle.color.g, m_logoTitle.color.b, m_alpha);
        if (is125LogoView_) {
            m_logo125.color = new Color(m_logo125.color.r, m_logo125.color.g, m_logo125.color.b, m_alpha);
        }
    }

    public void SetNowLangaugeLogo() {
        //! LocalSaveDataの言語に合わせたタイトルロゴの設定
        switch ((ScenarioManager.LanguageType)System.Enum.Parse(typeof(ScenarioManager.LanguageType), LocalSaveData.m_data.m_langauge)) {
            case ScenarioManager.LanguageType.Japanese:
                m_logoTitle.sprite = Resources.Load<Sprite>("Textures/Texture_TitleLogoJP");
                break;
            case ScenarioManager.LanguageType.English:
                m_logoTitle.sprite = Resources.Load<Sprite>("Textures/Texture_TitleLogoEN");
                break;
            case ScenarioManager.LanguageType.Traditional:
                m_logoTitle.sprite = Resources.Load<Sprite>("Textures/Texture_TitleLogoTC");
                break;
            case ScenarioManager.LanguageType.Simplification:
                m_logoTitle.sprite = Resources.Load<Sprite>("Textures/Texture_TitleLogoSC");
                break;
        }
    }
}
