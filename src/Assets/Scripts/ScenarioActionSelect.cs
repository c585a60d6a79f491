/*
 * Runs a swipe choice: StartUpdate plays the select circle effect and shows m_sunMoonFlag, then
 * each frame reads touch input and replays the looping voice until a valid swipe is made. A quick,
 * long swipe ends the choice, and a vertical swipe means yes. Afterwards result effects play while
 * the flag fades out, and the scenario manager's select icon flag is reset. Callers poll
 * m_isSelectEnd and read IsSelectYes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 選択肢を表示
/// </summary>
public class ScenarioActionSelect : MonoBehaviour
{
	public CommonAudioSource				m_audio;
	public float		m_voiceLoopTime = 10.0f;
	/// <summary>
	/// Seconds since the voice last played, accumulated from Time.deltaTime.
	/// </summary>
	public float		m_voicePlayFrame;
	public float		m_selectDistance = 200.0f;
	public float		m_swipTime = 0.5f;
	public int			m_resultEffectNum = 3;
	public float		m_resultEffectInterval = 0.15f;
	public ScenarioActionSunMoonFlag	m_sunMoonFlag;

	private Vector2		m_startPosition;
	private Vector2		m_endPosition;
	private bool		m_isNowTap;
	private bool		m_isSelectYes;
	/// <summary>
	/// Seconds the current touch has been held, compared with m_swipTime.
	/// </summary>
	private float		m_inputFrame;
	private string		m_loopVoiceFilename;

	public bool			m_isSelectEnd { get; private set; }

	/// <summary>
	/// 生成
	/// </summary>
	public static ScenarioActionSelect Create()
	{
		var select = Instantiate(Resources.Load<ScenarioActionSelect>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.ScenarioSelect)), GameObject.Find("Canvas").transform);
		select.gameObject.SetActive(true);
		return select;
	}

	private void Awake()
	{
		m_isNowTap			 = false;
		m_startPosition      = Vector3.zero;
		m_endPosition        = Vector3.zero;
		m_voicePlayFrame     = 0;
	}

	public void StartUpdate(string voiceFilename_)
	{
		m_loopVoiceFilename = voiceFilename_;

		BaseSingleton<ScenarioActionManager>.Instance.m_effectCircleManager.Play(EffectCircle.Type.Select);

		m_sunMoonFlag.StartView();

		m_isSelectEnd = false;
		StartCoroutine(UpdateInput());
	}

	public IEnumerator UpdateInput()
	{
		yield return StartCoroutine(m_sunMoonFlag.UpdateFade(UtilityFade.FadeType.FADE_IN));

		while (!m_isSelectEnd)
		{
			m_sunMoonFlag.UpdateView();
			UpdateMobile();

			//一定時間経過したらボイスを再生し直す
			m_voicePlayFrame += Time.deltaTime;
			// With the default 10 seconds, the voice restarts about every 10 seconds until a
			// choice is made.
			if(m_voicePlayFrame >= m_voiceLoopTime)
			{
				BaseSingleton<SoundManager>.Instance.PlayVoice(m_loopVoiceFilename);
				m_voicePlayFrame = 0;
			}

			yield return 0;
		}

		// Started without waiting, so the result effects overlap the flag fade-out.
		StartCoroutine(SelectResultEffect());

		//結果の選択を表示する
		yield return StartCoroutine(m_sunMoonFlag.UpdateFade(UtilityFade.FadeType.FADE_OUT));

		//次に表示する選択肢表示をリセットする
		BaseSingleton<ScenarioManager>.Instance.m_selectIconViewFlag = ScenarioActionSunMoonFlag.EnumSouMoonFlag.None;

		yield return 0;
	}

	public IEnumerator SelectResultEffect()
	{
		for (int count = 0; count < m_resultEffectNum; ++count)
		{
			// With the defaults, 3 effects play 0.15 seconds apart.
			BaseSingleton<ScenarioActionManager>.Instance.m_effectCircleManager.Play(m_isSelectYes ? EffectCircle.Type.ResultRight : EffectCircle.Type.ResultLeft);
			yield return new WaitForSeconds(m_resultEffectInterval);
		}
	}

	/// <summary>
	/// エディタ用のスワイプ処理
	/// </summary>
	private void UpdateEditor()
	{
		//エディタ用の処理
		if (m_isNowTap)
		{
			//スワイプ離したか
			if (!Input.GetMouseButton(0))
			{
				m_endPosition = Input.mousePosition;
				m_isNowTap = false;

				//動かす結果
				UpdateSelectResult();
			}

			m_inputFrame += Time.deltaTime;
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				m_startPosition = Input.mousePosition;
				m_isNowTap = true;
				m_inputFrame = 0;
			}
		}
	}

	private void UpdateMobile()
	{
		// タッチの検知
		if (Input.touchCount <= 0)
		{
			return;
		}

		var touch = Input.touches[0];
		switch (touch.phase)
		{
			//指を置いた
			case TouchPhase.Began:
				m_startPosition = touch.position;
				m_inputFrame = 0;
				break;

			//指を離した
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				m_endPosition = touch.position;

				//動かす結果
				UpdateSelectResult();
				break;

			default:
				// Hold time counts only in phases other than Began, Ended and Canceled.
				m_inputFrame += Time.deltaTime;
				break;
		}
	}

	private void UpdateSelectResult()
	{
		// With the default m_swipTime of 0.5 seconds, a slower swipe is ignored and the choice
		// stays open.
		if (m_inputFrame > m_swipTime)
		{
			//一定のスワイプ時間以上なら結果を処理しない
			return;
		}

		// E.g. from (100,100) to (130,400) the distance is about 301, over the default 200, so the
		// choice ends; the vertical 300 beats the horizontal 30, so it is yes.
		m_isSelectEnd = Vector2.Distance(m_startPosition, m_endPosition) > m_selectDistance;

		if (m_isSelectEnd)
		{
			BaseSingleton<ScenarioActionManager>.Instance.m_effectCircleManager.Stop();

			var distanceX = Mathf.Abs(m_startPosition.x - m_endPosition.x);
			var distanceY = Mathf.Abs(m_startPosition.y - m_endPosition.y);

			//縦に動かしていたら、はいを表示する

			m_isSelectYes = distanceY > distanceX;

			m_audio.SetClip(m_isSelectYes ? DefineSeName.SeID.SelectYes : DefineSeName.SeID.SelectNo);
			m_audio.Play();
		}

	}

	/// <summary>
	/// はいを選択したか
	/// </summary>
	public bool IsSelectYes()
	{
		return m_isSelectYes;
	}
}
