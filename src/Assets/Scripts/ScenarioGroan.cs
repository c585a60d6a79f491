/*=============================================================================
 * ScenarioGroan.cs
 *============================================================================*/
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*==============================================================================
 *	ScenarioGroan
 *
 *	< Information
 *		お風呂で唸るセリフをタップして再生する.
 *===========================================================================*/
public class ScenarioGroan : BaseSingleton<ScenarioGroan>
{
	//-----------------------------------------------------------------------
	//variable definition region:

	public enum GroanVoiceType
	{
		/// <summary>
		/// TypeABC makes CheckPlayVoice pick from m_listVoiceClipABC, and TypeDEF makes it pick
		/// from m_listVoiceClipDEF.
		/// </summary>
		TypeABC,
		TypeDEF,
	}

	// ルート変更に必要なボイス再生回数.
	private const int CHANGE_ROUTE_COUNT = 5;

	/// <summary>
	/// ScenarioManager resets this to TypeABC in Initialization. LoadScenarioFile switches it to
	/// TypeDEF when the loaded route label contains D, E or F.
	/// </summary>
	public GroanVoiceType m_voiceType;

	// シナリオプレイ回数. RouteE用.
	// ルートEが解放できるカウントに戻る。.
	public int m_voicePlayCount { get; private set; }

	// 文字列タップ間隔時間.
	// この時間が立つとタップ回数をリセットする.
	public float m_continuityTapTime = 0.2f;

	// タップ時に再生するボイス.
	public List<AudioClip> m_listVoiceClipABC = new List<AudioClip>();	// ABC用.
	/// <summary>
	/// The list for the active voice type needs at least one clip, because CheckPlayVoice indexes a
	/// random element of it.
	/// </summary>
	public List<AudioClip> m_listVoiceClipDEF = new List<AudioClip>();	// DEF用.

	// Verの連続タップした時間を保存
	private float		m_tapTime;
	// Verの連続タップした回数を保存.
	private int			m_tapCount;

	// Groan更新フラグ.
	private bool		m_isUpdateNow;

	// ポーズ中か.
	private bool		m_isPauseNow;

	// タップ領域外の検知座標.
	// Footer, HUD.
	private float		m_tapSpaceY;

	//-----------------------------------------------------------------------
	//function definition region:

	// 更新開始.
	public void StartUpdate()
	{
		// The play count is reset here, so IsRouteChange counts only voices played since this
		// start.
		m_voicePlayCount = 0;

		m_isUpdateNow = true;
		m_isPauseNow = false;

		// footerの座標を保存.
		// Fotterのrectと同様の座標を使用.
		m_tapSpaceY = Fotter.Instance.gameObject.GetComponent<RectTransform>().rect.height;

		// The coroutine checks m_isUpdateNow once per frame and ends after EndUpdate clears it.
		StartCoroutine( UpdateInput() );
	}

	/// <summary>
	/// ScenarioManager pauses this on every scenario step and unpauses it only for PlayVoice
	/// commands, so taps count only while a voice line is playing.
	/// </summary>
	public void UpdatePause( bool isPause_ )
	{
		m_isPauseNow = isPause_;
	}

	// 更新停止.
	public void EndUpdate()
	{
		m_isUpdateNow = false;
	}

	// 入力更新.
	IEnumerator UpdateInput()
	{
		while ( m_isUpdateNow )
		{
			// While paused, no touches are read and the tap timer does not advance, so a pending
			// tap count carries over the pause.
			if ( m_isPauseNow )
			{
				yield return 0;
				continue;
			}
			// Each frame reads a new tap, then tests for a double tap, then ages the timer;
			// testing before aging lets a tap arriving on the last frame of the window still
			// count.
			UpdateMobile();

			CheckPlayVoice();

			UpdateFrame();

			yield return 0;
		}
		yield return 0;
	}

	// エディタ更新（デバック用）.
	private void UpdateEditor()
	{
		// タップされた.
		if ( Input.GetMouseButtonDown( 0 ) )
		{
			// フッター, HUD領域はタップしても無効.
			if ( Input.mousePosition.y < m_tapSpaceY )
			{
				return;
			}
			m_tapCount++;
		}
	}

	// モバイル更新.
	private void UpdateMobile()
	{
		// タップなし.
		if ( Input.touchCount <= 0 )
		{
			return;
		}
		// Only the first touch is read, and only its Began phase adds a tap, so a held finger
		// counts once.
		Touch touch = Input.touches[0];

		// フッター, HUD領域はタップしても無効.
		if ( touch.position.y < m_tapSpaceY )
		{
			return;
		}

		switch ( touch.phase )
		{
			case TouchPhase.Began:
			{
				m_tapCount++;
				break;
			}
		}
	}

	// Scenarioの進行をする回数だけタップしているか確認.
	private void CheckPlayVoice()
	{
		// Scenarioを進行しない
		if ( m_tapCount < 2 )
		{
			return;
		}
		// 連続タップ時間も記録を消去.
		m_tapTime = 0f;
		m_tapCount = 0;

		// Vertのセリフ選択.
		int playNum = 0;
		switch ( m_voiceType )
		{
			case GroanVoiceType.TypeABC:
			{
				// The integer form of Random.Range excludes its upper bound, so three clips give
				// index 0, 1 or 2.
				playNum = UnityEngine.Random.Range( 0, m_listVoiceClipABC.Count );
				ScenarioActionManager.Instance.m_scenarioSoundEffectAudio.PlayClip( m_listVoiceClipABC[ playNum ] );
				break;
			}

			case GroanVoiceType.TypeDEF:
			{
				playNum = UnityEngine.Random.Range( 0, m_listVoiceClipDEF.Count );
				ScenarioActionManager.Instance.m_scenarioSoundEffectAudio.PlayClip( m_listVoiceClipDEF[ playNum ] );
				break;
			}
		}
		// A played voice counts toward IsRouteChange only while the route D multi-tap mode is on
		// in ScenarioManager.
		if ( ScenarioManager.Instance.m_isStartMultipleTapRouteD )
		{
			// D専用.
			m_voicePlayCount++;
		}
	}

	// 経過時間を更新.
	private void UpdateFrame()
	{
		// 連続タップしてない.
		if ( m_tapCount <= 0 )
		{
			return;
		}

		// The timer runs only while a tap is pending. With the default of 0.2 s at 60 fps (about
		// 0.0167 s per frame), a lone tap is forgotten after 12 frames.
		m_tapTime += Time.deltaTime;

		// 連続タップ終了規定時間を超えた時.
		// タップ記録を消去.
		if ( m_tapTime >= m_continuityTapTime )
		{
			m_tapTime = 0f;
			m_tapCount = 0;
		}
	}

	// ルート変更. RouteE.
	public bool IsRouteChange()
	{
		// With CHANGE_ROUTE_COUNT at 5, the fifth counted voice makes this true. It stays true
		// until StartUpdate resets the count.
		return ( m_voicePlayCount >= CHANGE_ROUTE_COUNT );
	}
}
