/*
 * Shows a time-limit unlock panel over the running scenario. Awake places the panel and footer in
 * the sibling order, routes the footer's back tap to ScenarioManager, fills in the localized texts
 * and starts opening. Opening pauses the scenario, starts the ping-pong that drives the background
 * gradient, stops the heartbeat effect and waits for the heart view to vanish before scaling the
 * panel up. Close scales the panel down and only then restores the ping-pong, heartbeat and
 * scenario. The unlock button instead ends the scene toward "Menu" with the in-game unlock flag
 * set.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioUnlock : BaseSingleton<ScenarioUnlock>
{
	private const int CONNECTION_ERROR_TIME = 5;

	public Image m_imageBg;

	public GameObject m_scale;

	public Text m_text;

	public UtilityPingPong m_pingPong;

	public Gradient m_gradient;

	public MasterDataLocalizeText m_masterData;

	public Text m_titleText;

	public Text m_buttonText;

	private float m_scaleAlpha;

	public float m_fadeTime = 1f;

	private void Awake()
	{
		// Starts at zero scale so the panel stays invisible until UpdateScale grows it.
		m_scale.transform.localScale = Vector3.zero;
		transform.SetSiblingIndex(1);
		BaseSingleton<Fotter>.Instance.transform.SetSiblingIndex(2);
		BaseSingleton<Fotter>.Instance.SetEvent(BaseSingleton<ScenarioManager>.Instance.OnTapBack, null, null, null, true);
		string lungaugeText = m_masterData.GetLungaugeText("TIMELIMIT_TEXT", LocalSaveData.GetNowLanguage());
		// The localized text marks line breaks with a literal backslash-n pair, which is swapped
		// here for real newlines. A trailing newline is left after the last line.
		string[] lines = lungaugeText.Split(new string[] { "\\n" }, StringSplitOptions.None);
		lungaugeText = string.Empty;
		foreach (string line in lines)
		{
			lungaugeText = lungaugeText + line + "\n";
		}
		m_text.text = lungaugeText;
		m_titleText.text = m_masterData.GetLungaugeText("TIMELIMIT_TITLE", LocalSaveData.GetNowLanguage());
		m_buttonText.text = m_masterData.GetLungaugeText("MENU_TOP_UNLOCK", LocalSaveData.GetNowLanguage());
		StartCoroutine(UpdateOpen());
	}

	private void Update()
	{
		m_imageBg.color = m_gradient.Evaluate(m_pingPong.m_valueNow);
	}

	private IEnumerator UpdateOpen()
	{
		BaseSingleton<ScenarioManager>.Instance.m_isPause = true;
		m_pingPong.StartPingPong();
		BaseSingleton<EffectHeartbeatManager>.Instance.PlayStop();
		// The panel only starts to grow once the heart view's alpha has reached zero.
		while (BaseSingleton<ScenarioActionManager>.Instance.m_scenarioHeartView.GetAlpha > 0f)
		{
			yield return 0;
		}
		StartCoroutine(UpdateScale(UtilityFade.FadeType.FADE_IN));
		yield return 0;
	}

	public void Close()
	{
		StartCoroutine(UpdateClose());
	}

	private IEnumerator UpdateClose()
	{
		// Waiting for the shrink to finish keeps the scenario paused until the panel has gone.
		yield return StartCoroutine(UpdateScale(UtilityFade.FadeType.FADE_OUT));
		m_pingPong.EndPingPong();
		BaseSingleton<EffectHeartbeatManager>.Instance.PlayStart();
		BaseSingleton<ScenarioManager>.Instance.m_isPause = false;
		yield return 0;
	}

	private IEnumerator UpdateScale(UtilityFade.FadeType type_)
	{
		m_scaleAlpha = ((type_ == UtilityFade.FadeType.FADE_IN) ? 0f : 1f);
		m_scale.transform.localScale = new Vector3(m_scaleAlpha, m_scaleAlpha, m_scaleAlpha);
		while (!UtilityFade.UpdateAlpha(type_, m_fadeTime, ref m_scaleAlpha))
		{
			m_scale.transform.localScale = new Vector3(m_scaleAlpha, m_scaleAlpha, m_scaleAlpha);
			yield return 0;
		}
		// Snaps to exactly 1 or 0 after the loop, whatever value UpdateAlpha last left.
		m_scaleAlpha = ((type_ == UtilityFade.FadeType.FADE_IN) ? 1f : 0f);
		m_scale.transform.localScale = new Vector3(m_scaleAlpha, m_scaleAlpha, m_scaleAlpha);
	}

	public void OnTapUnlockButton()
	{
		BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);
		BaseSingleton<SceneManager>.Instance.m_isInGameUnlock = true;
		BaseSingleton<SceneManager>.Instance.SceneEnd("Menu");
	}

	public static float GetUnlockTime()
	{
		return 300f;
	}
}
