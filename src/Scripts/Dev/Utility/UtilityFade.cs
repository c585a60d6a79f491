/*
 * Moves a fade value by one frame's share toward the max or the min. Callers loop until it returns
 * true.
 */
using UnityEngine;

/// <summary>
/// フェードユーティリティクラス
/// </summary>
public class UtilityFade
{
    // フェードタイプの列挙型定義
    public enum FadeType
    {
        FADE_IN  = 0, // フェードイン
        FADE_OUT = 1, // フェードアウト
    };

    public const float ALPHA_MAX = 1.0f;
    public const float ALPHA_MIN = 0.0f;

    /// <summary>
    /// The step is deltaTime * max / fadeTime. With max 1, fadeTime 2 and 60 fps, the value changes
    /// about 0.0083 per frame and finishes in about 2 s.
    /// </summary>
    public static bool UpdateAlpha(FadeType _type, float fadeTime_, ref float fadeAlpha_, float alphaMax_ = ALPHA_MAX, float alphaMin_ = ALPHA_MIN)
    {
        // アルファ値の増減量定義
        float _addAlpha = Time.deltaTime * (alphaMax_ / fadeTime_);

        // フェードの種類で増減させる
        switch (_type)
        {
            case FadeType.FADE_IN:
                fadeAlpha_ += _addAlpha;
                break;
            case FadeType.FADE_OUT:
                fadeAlpha_ -= _addAlpha;
                break;
        }

        // 最大値か最小値がくると処理終了となる
        if (fadeAlpha_ >= alphaMax_ || fadeAlpha_ <= alphaMin_)
        {
            // On finishing, the value is clamped so the caller sees the exact bound.
            fadeAlpha_ = Mathf.Clamp(fadeAlpha_, alphaMin_, alphaMax_);
            return true;
        }
        return false;
    }
}
