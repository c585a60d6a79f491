/*
 * A Button subclass that, on every click, vibrates lightly and briefly grows its RectTransform by
 * up to 0.3 over its starting scale, then shrinks back. It uses UtilityScaleAnimation's constants
 * and UtilityFade stepping. Awake registers the animation and, if a PlaySe component is attached,
 * its tap sound. ResetTapEvent rebuilds that listener list and then adds the caller's action.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;

/// <summary>
/// イメージ付きボタンクラス
/// </summary>
public class UtilityScaleButton : Button
{
	/// <summary> 寸法変化させたいトランスフォーム </summary>
	private RectTransform m_rectTrans;
	/// <summary> 最初のスケール </summary>
	private Vector3 m_firstScale;

	/// <summary> スケールアルファ </summary>
	private float m_scaleAlpha;

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		//ボタンイベント追加
		onClick.AddListener(PlayScaleAnimation);
		PlaySe tapSe = gameObject.GetComponent<PlaySe>();
		if(tapSe != null)
		{
			onClick.AddListener(tapSe.OnTapButtonSePlay);
		}

		// The scale is captured once here, so every pulse returns to the scale the button had at
		// Awake.
		m_rectTrans = gameObject.GetComponent<RectTransform>();
		//最初の寸法取っておく
		m_firstScale = m_rectTrans.localScale;
	}

	/// <summary>
	/// タップイベントリセット
	/// </summary>
	public void ResetTapEvent(UnityEngine.Events.UnityAction tapEvent_)
	{
		//ボタンイベント外す
		onClick.RemoveAllListeners();
		// RemoveAllListeners drops the animation and sound listeners too, so they are re-added
		// ahead of the caller's action. That keeps the order: animation, sound, event.
		onClick.AddListener(PlayScaleAnimation);
		PlaySe tapSe = gameObject.GetComponent<PlaySe>();
		if(tapSe != null)
		{
			onClick.AddListener(tapSe.OnTapButtonSePlay);
		}
		onClick.AddListener(tapEvent_);
	}

	/// <summary>
	/// スケールセット
	/// </summary>
	/// <param name="alpha_"></param>
	void SetScale(float alpha_)
	{
		//スケール値と変化率で加算値を求める
		float addScale = UtilityScaleAnimation.SCALE_VALUE * alpha_;

		//スケールセット
		m_rectTrans.localScale = new Vector3(m_firstScale.x + addScale, m_firstScale.y + addScale, m_firstScale.z + addScale);
	}

	/// <summary>
	/// スケールアニメーション開始
	/// </summary>
	public void PlayScaleAnimation()
	{
		//振動
		UtilityVibrate.Vibrate(HapticTypes.LightImpact);

		//開始
		StartCoroutine(UpdateScale());
	}

	/// <summary>
	/// スケールアップデート
	/// </summary>
	private System.Collections.IEnumerator UpdateScale()
	{
		//最初はピッタリ
		m_scaleAlpha = 0.0f;
		SetScale(m_scaleAlpha);

		//ちょっと大きくして戻る
		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, UtilityScaleAnimation.SCALE_TIME, ref m_scaleAlpha))
		{
			// With SCALE_TIME 0.05, each half of the pulse lasts about 0.05 s, roughly 3 frames at
			// 60 fps.
			SetScale(m_scaleAlpha);
			yield return 0;
		}
		//最大サイズに
		m_scaleAlpha = 1.0f;
		SetScale(m_scaleAlpha);

		//戻る
		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, UtilityScaleAnimation.SCALE_TIME, ref m_scaleAlpha))
		{
			SetScale(m_scaleAlpha);
			yield return 0;
		}
		//ピッタリ
		m_scaleAlpha = 0.0f;
		SetScale(m_scaleAlpha);

		yield return 0;
	}
}
