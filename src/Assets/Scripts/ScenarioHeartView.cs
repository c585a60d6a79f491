/*=============================================================================
 * ScenarioHeartView.cs
 *============================================================================*/
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*==============================================================================
 *	ScenarioHeartView
 *===========================================================================*/
public class ScenarioHeartView : MonoBehaviour
{
	//-----------------------------------------------------------------------
	//variable definition region:

	public	CanvasGroup m_canvasGroup;
	/// <summary>
	/// Maps the heartbeat frame value to the uniform x/y scale of this view.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_curve;

	// フェード用パラメータ.
	private const float FADE_ALPHA_MAX = 0.6f;	// このアルファ値で固定.
	private float	m_alpha;

	//-----------------------------------------------------------------------
	//function definition region:

	private void Update()
	{
		if ( EffectHeartbeatManager.Instance == null )
		{
			return;
		}
		float frame = EffectHeartbeatManager.Instance.m_frame;
        // Values above 1 are shifted down once, so 1.3 is evaluated as 0.3. Values at or below 1
        // are used as they are, and 2.5 becomes 1.5 because only one subtraction is made.
        if (frame > 1)
        {
            frame = frame - 1;
        }
        float scale = m_curve.Evaluate(frame);
        // Only x and y pulse; z is held at 1.
        this.transform.localScale = new Vector3(scale, scale, 1);
	}

	public void HeartViewFadeStart( UtilityFade.FadeType fadeType_ )
	{
		StartCoroutine( HeartViewFadeUpdate( fadeType_ ) );
	}

	private IEnumerator HeartViewFadeUpdate( UtilityFade.FadeType fadeType_ )
	{
		// フェードの最初アルファを0にしておく.
		m_alpha = ( fadeType_ == UtilityFade.FadeType.FADE_IN ) ? 0f : FADE_ALPHA_MAX;

		// UpdateAlpha advances m_alpha by reference between 0 and FADE_ALPHA_MAX and returns true
		// when the fade is done. The canvas follows each intermediate step.
		while ( UtilityFade.UpdateAlpha(
			fadeType_,
			1f,
			ref m_alpha,
			FADE_ALPHA_MAX,
			0f ) == false )
		{
			m_canvasGroup.alpha = m_alpha;
			yield return 0;
		}

		// イン（0）->（ FADE_ALPHA_MAX ）、アウト（ FADE_ALPHA_MAX ）->（0）
		m_alpha = ( fadeType_ == UtilityFade.FadeType.FADE_IN ) ? FADE_ALPHA_MAX : 0f;
		// After the loop, the alpha is set to the exact end value of the fade: 0.6 for fade-in and
		// 0 for fade-out.
		m_canvasGroup.alpha = m_alpha;
	}

	/// <summary>
	/// Returns the field driven by the fade, not the canvas group's alpha. The two match after
	/// every step.
	/// </summary>
	public float GetAlpha
	{
		get{ return m_alpha; }
	}
}
