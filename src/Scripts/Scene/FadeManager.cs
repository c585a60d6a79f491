/*
 * Keeps the full-screen noise layer, the black backdrop and the route-change tint, and gives
 * SceneManager setters to fade them frame by frame. Initialize clears all three to ALPHA_MIN. The
 * noise fades through its CanvasGroup, while both Images get a new Color built from the given
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面全体のノイズと黒フェード
/// </summary>
public class FadeManager : BaseSingleton<FadeManager>
{
    public MasterDataNoise m_masterData;        //! ノイズのマスタデータ
    public CanvasGroup m_groupNoise;            //! ノイズのCanvasGroup
    public Image m_imageBG;                     //! 黒背景
    public Image m_imageRouteColor;             //! ルート変遷時の色

    /// <summary>
    /// 初期化（すべて透明に）
    /// </summary>
    public void Initialize() {
        SetAlpha(UtilityFade.ALPHA_MIN);
        SetBGAlpha(UtilityFade.ALPHA_MIN);
        SetRouteColor(m_masterData.ROUTE_CHANGE_COLOR, UtilityFade.ALPHA_MIN);
    }

    /// <summary>
    /// ノイズの透明度
    /// </summary>
    public void SetAlpha(float alpha_) {
        m_groupNoise.alpha = alpha_;
    }

    /// <summary>
    /// ノイズの透明度を取得
    /// </summary>
    public float GetAlpha() {
        return m_groupNoise.alpha;
    }

    /// <summary>
    /// 黒背景の透明度
    /// </summary>
    public void SetBGAlpha(float alpha_) {
        // Red, green and blue are fixed at zero, so only the alpha changes the backdrop.
        m_imageBG.color = new Color(0f, 0f, 0f, alpha_);
    }

    /// <summary>
    /// ルート変遷時の色
    /// </summary>
    public void SetRouteColor(Color color_, float alpha_) {
        m_imageRouteColor.color = new Color(color_.r, color_.g, color_.b, alpha_);
    }
}
