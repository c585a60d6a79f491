using System.Collections;
using UnityEngine;

/// <summary>
/// 透明度を0と1の間で往復させるユーティリティクラス
/// </summary>
public class UtilityTweenAlpha : MonoBehaviour
{
	/// <summary> 片道の時間 </summary>
	public float m_tweenTime = 1.0f;
	/// <summary> 現在の透明度 </summary>
	public float m_alpha = 0.0f;

	/// <summary> 更新中のコルーチン </summary>
	private IEnumerator m_tweenCoroutine;

	/// <summary>
	/// 往復開始
	/// </summary>
	public void StartTween()
	{
		EndTween();
		m_tweenCoroutine = UpdateTween();
		StartCoroutine(m_tweenCoroutine);
	}

	/// <summary>
	/// 往復終了
	/// </summary>
	public void EndTween()
	{
		if (m_tweenCoroutine != null)
		{
			StopCoroutine(m_tweenCoroutine);
			m_tweenCoroutine = null;
		}
	}

	/// <summary>
	/// 往復アップデート
	/// </summary>
	private IEnumerator UpdateTween()
	{
		//今の透明度から近い方の端へ向かう
		UtilityFade.FadeType type = m_alpha >= UtilityFade.ALPHA_MAX ? UtilityFade.FadeType.FADE_OUT : UtilityFade.FadeType.FADE_IN;
		while (true)
		{
			if (UtilityFade.UpdateAlpha(type, m_tweenTime, ref m_alpha))
			{
				type = (type == UtilityFade.FadeType.FADE_IN) ? UtilityFade.FadeType.FADE_OUT : UtilityFade.FadeType.FADE_IN;
			}
			yield return 0;
		}
	}
}
