/*
 * Shows a scenario message popup with two buttons that fades in and enables its buttons, then on a
 * tap fades out and closes, setting m_isClose for callers that poll it. When created with the
 * label SCENARIO_POPUP_KILL it also runs an error sequence before closing: a blinking error panel,
 * growing text and a call to EffectHeartbeatManager.Dead. m_alpha is shared by the popup fade and
 * the error fade, so they run one after the other.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ScenarioActionPopup : MonoBehaviour
{
	public MasterDataLocalizeText	m_masterData;

	public Image		m_imageFadeBG;
	public CanvasGroup	m_groupPopup;

	public Text			m_text;
	public Text			m_textButtonLabelL;
	public Text			m_textButtonLabelR;

	public List<Button>	m_listButton = new List<Button>();

	public CommonAudioSource	m_audio;
	public float				m_fadeTime = 1.0f;

	public CanvasGroup			m_groupError;
	public Text					m_textError;

	private float				m_alpha;

	public bool					m_isClose { get; private set; }

	/// <summary>
	/// Set in Create when the label is SCENARIO_POPUP_KILL; makes FadeOut run UpdateError before
	/// closing.
	/// </summary>
	private bool				m_isCurseError;

	private void Start()
	{
		m_alpha = 0.0f;
		m_groupPopup.alpha = m_alpha;
		m_isClose = false;
	}

	/// <summary>
	/// シナリオポップアップ生成
	/// </summary>
	public static ScenarioActionPopup Create(string labelID_)
	{
		// The saved language string is parsed by name into ScenarioManager.LanguageType.
		var language = (ScenarioManager.LanguageType)System.Enum.Parse(typeof(ScenarioManager.LanguageType), LocalSaveData.m_data.m_langauge);
		var popup = Instantiate(Resources.Load<ScenarioActionPopup>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.ScenarioPopup)), GameObject.Find("Canvas").transform);

		popup.m_isCurseError = (labelID_ == "SCENARIO_POPUP_KILL");
		popup.m_text.text				= popup.m_masterData.GetLungaugeText(labelID_, language);
		popup.m_textButtonLabelL.text	= popup.m_masterData.GetLungaugeText("SCENARIO_POPUP_OK1", language);
		popup.m_textButtonLabelR.text	= popup.m_masterData.GetLungaugeText("SCENARIO_POPUP_OK2", language);
		popup.gameObject.SetActive(true);

		popup.FadeInStart();
		return popup;
	}

	private void FadeInStart()
	{
		StartCoroutine(FadeIn());
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	private IEnumerator FadeIn()
	{
		m_alpha = 0.0f;
		m_isClose = false;
		m_audio.Play();
		yield return StartCoroutine(FadeUpdate(UtilityFade.FadeType.FADE_IN));

		//ボタンを有効化
		foreach(Button button in m_listButton)
		{
			button.enabled = true;
		}
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	public IEnumerator FadeOut()
	{
		yield return StartCoroutine(FadeUpdate(UtilityFade.FadeType.FADE_OUT));

		//SEが鳴り終わるまで待つ
		while (m_audio.IsPlaying)
		{
			yield return 0;
		}

		if(m_isCurseError)
		{
			BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.CurseError);
			// m_alpha is reset because UpdateError reuses it after the popup fade.
			m_groupError.alpha = m_alpha = 0.0f;
			yield return StartCoroutine(UpdateError());
		}

		this.gameObject.SetActive(false);
		// Set last, so a caller sees the popup as closed only after any error sequence has
		// finished.
		m_isClose = true;
		yield return 0;
	}

	public IEnumerator FadeUpdate(UtilityFade.FadeType fadeType_)
	{
		while (!UtilityFade.UpdateAlpha(fadeType_, m_fadeTime, ref m_alpha))
		{
			m_groupPopup.alpha = m_alpha;
			yield return 0;
		}

		// Snaps to the exact end value, since the loop exits without writing it.
		m_alpha = (fadeType_ == UtilityFade.FadeType.FADE_IN) ? 1.0f : 0.0f;
		m_groupPopup.alpha = m_alpha;
		yield return 0;

	}

	/// <summary>
	/// ボタンタップ
	/// </summary>
	public void OnButtonTap()
	{
		//フェードアウト中はボタンを無効化
		foreach(Button button in m_listButton)
		{
			button.enabled = false;
		}
		m_audio.Stop();
		m_audio.SetClip(DefineSeName.SeID.Decision);
		m_audio.Play();
		StartCoroutine(FadeOut());
	}

	private IEnumerator UpdateError()
	{
		while (true)
		{
			yield return StartCoroutine(UpdateErrorFade(UtilityFade.FadeType.FADE_IN));
			yield return StartCoroutine(UpdateErrorFade(UtilityFade.FadeType.FADE_OUT));
			yield return StartCoroutine(UpdateErrorFade(UtilityFade.FadeType.FADE_IN));
			yield return StartCoroutine(UpdateErrorFade(UtilityFade.FadeType.FADE_OUT));
			yield return StartCoroutine(UpdateErrorFade(UtilityFade.FadeType.FADE_IN));

			yield return new WaitForSeconds(0.3f);
			for(int i = 0; i < 25; ++i)
			{
				m_textError.text += "\n   execute execute execute execute execute execute execute execute\nexecute execute execute execute execute execute execute execute";
				yield return new WaitForSeconds(0.03f);
			}
			yield return new WaitForSeconds(4.5f);

			yield return StartCoroutine(UpdateErrorFade(UtilityFade.FadeType.FADE_OUT));
			yield return new WaitForSeconds(0.5f);
			BaseSingleton<EffectHeartbeatManager>.Instance.Dead();
			yield return new WaitForSeconds(3.5f);

			break;
		}
	}

	private IEnumerator UpdateErrorFade(UtilityFade.FadeType type_)
	{
		// Sets the starting value explicitly, so each call fades from fully hidden or fully shown
		// regardless of where the last one stopped.
		m_groupError.alpha = m_alpha = (type_ == UtilityFade.FadeType.FADE_IN) ? 0.0f : 1.0f;
		while (!UtilityFade.UpdateAlpha(type_, 0.3f, ref m_alpha))
		{
			m_groupError.alpha = m_alpha;
			yield return 0;
		}
		m_groupError.alpha = m_alpha = (type_ == UtilityFade.FadeType.FADE_IN) ? 1.0f : 0.0f;
	}
}
