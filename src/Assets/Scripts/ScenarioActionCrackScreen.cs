/*
 * Shows a crack image over the screen with a sound: the image fades in over m_fadeTime, stays
 * fully opaque for m_viewTime seconds, then fades out, after which m_isViewEnd turns true for
 * callers polling it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 画面にヒビを入れる
/// </summary>
public class ScenarioActionCrackScreen : MonoBehaviour
{
	public RawImage  m_image;

	public CommonAudioSource m_audio;

	public float		m_fadeTime;
	public float		m_viewTime;

	public bool m_isViewEnd { get; private set; }
	private float m_alpha;

	/// <summary>
	/// 生成
	/// </summary>
	public static ScenarioActionCrackScreen Create()
	{
		var crackScreen = Instantiate(Resources.Load<ScenarioActionCrackScreen>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.ScenarioCrackScreen)));
		crackScreen.gameObject.SetActive(true);
		return crackScreen;
	}

	public void StartView()
	{
		// Reset first so a caller polling m_isViewEnd does not see the previous run's finished
		// state.
		m_isViewEnd = false;

		m_alpha = 0.0f;
		m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 0.0f);

		m_audio.Play();
		StartCoroutine(UpdateView());
	}

	private IEnumerator UpdateView()
	{
		while(!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, m_fadeTime, ref m_alpha, 1.0f))
		{
			m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, m_alpha);
			yield return 0;
		}
		// Forces full opacity, since the loop exits before writing the final alpha.
		m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1.0f);

		yield return new WaitForSeconds(m_viewTime);

		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, m_fadeTime, ref m_alpha))
		{
			m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, m_alpha);
			yield return 0;
		}

		m_isViewEnd = true;
		yield return 0;
	}
}
