/*
 * While playing, advances m_frame through a 0 to 2 cycle and fires a beat with sound and heavy
 * vibration when it crosses 1 and when it wraps at 2. PlayStart and PlayStop also fade the heart
 * view on ScenarioActionManager. Dead stops the beat, and in this class nothing clears m_isDead
 * again.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;

/// <summary>
/// 鼓動（1周期に2回の鼓動、鼓動ごとに音と振動）
/// </summary>
public class EffectHeartbeatManager : BaseSingleton<EffectHeartbeatManager>
{
	/// <summary> 1周期のフレーム（0から2） </summary>
	private const float CYCLE_FRAME = 2.0f;

	/// <summary> 鼓動音 </summary>
	public CommonAudioSource m_audio;

	/// <summary> 周期の位置（0から2、1周期に2回鼓動） </summary>
	public float m_frame { get; private set; }
	/// <summary> 心臓が止まったか </summary>
	public bool m_isDead { get; private set; }

	private float m_playSpeed = 1.0f;
	private bool m_isPlay = false;
	private bool m_isSeAndVibration = true;

	/// <summary>
	/// 鼓動の速さ（1秒に進む周期の半分の数）
	/// </summary>
	public void SetPlaySpeed(float speed_)
	{
		m_playSpeed = speed_;
	}

	/// <summary>
	/// 鼓動開始（心臓の表示をフェードイン）
	/// </summary>
	public void PlayStart()
	{
		// After Dead the clock cannot restart; a second PlayStart while already playing does not
		// fade the view again.
		if (m_isDead || m_isPlay)
		{
			return;
		}
		m_isPlay = true;
		BaseSingleton<ScenarioActionManager>.Instance.m_scenarioHeartView.HeartViewFadeStart(UtilityFade.FadeType.FADE_IN);
	}

	/// <summary>
	/// 鼓動停止（心臓の表示をフェードアウト）
	/// </summary>
	public void PlayStop()
	{
		if (!m_isPlay)
		{
			return;
		}
		m_isPlay = false;
		BaseSingleton<ScenarioActionManager>.Instance.m_scenarioHeartView.HeartViewFadeStart(UtilityFade.FadeType.FADE_OUT);
	}

	/// <summary>
	/// 心臓が止まる
	/// </summary>
	public void Dead()
	{
		PlayStop();
		m_isDead = true;
	}

	/// <summary>
	/// 鼓動の音と振動の有効無効
	/// </summary>
	public void SetSeAndVibration(bool isEnable_)
	{
		m_isSeAndVibration = isEnable_;
	}

	private void Update()
	{
		if (!m_isPlay)
		{
			return;
		}

		float beforeFrame = m_frame;
		// At speed 1 a cycle takes 2 seconds, so beats come once per second; at speed 2, every 0.5
		// seconds. m_frame is not reset on stop, so playing again resumes mid-cycle.
		m_frame += Time.deltaTime * m_playSpeed;

		//1と2をまたいだら鼓動
		if (beforeFrame < 1.0f && m_frame >= 1.0f)
		{
			Beat();
		}
		if (m_frame >= CYCLE_FRAME)
		{
			m_frame -= CYCLE_FRAME;
			Beat();
		}
	}

	private void Beat()
	{
		// Muting skips only the sound and vibration; the clock keeps running.
		if (!m_isSeAndVibration)
		{
			return;
		}
		// Stopping first restarts the sound from its beginning when beats come close together.
		m_audio.Stop();
		m_audio.Play();
		UtilityVibrate.Vibrate(HapticTypes.HeavyImpact);
	}
}
