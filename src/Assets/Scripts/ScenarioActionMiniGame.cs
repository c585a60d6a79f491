/*
 * Runs a timing mini-game: after the panel fades in, each target in m_listTargetObject slides in
 * turn and the player taps to stop it near its start point. A hit plays the target's sound,
 * reveals its matching m_listGroup entry and advances; a miss costs one life icon and sends every
 * target back to the first. The game ends when all targets are hit or lives run out, then
 * m_isSuccessed records whether any life is left and the panel fades out. Callers start it with
 * StartGame and poll m_isGameEnd and m_isSuccessed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ミニゲーム
/// </summary>
public class ScenarioActionMiniGame : MonoBehaviour
{
	/// <summary>
	/// ターゲット情報
	/// </summary>
	[System.Serializable]
	public class ScenarioTargetInfo
	{
		public CanvasGroup	m_targetCanvasGroup;
		public float	    m_moveSpeed;	//動く速度
		public float		m_moveRange;	//動く量
		public float		m_enableRange;	//セーフゾーン
		public AudioClip	m_audioClip;	//タップ時に鳴らす音
	}

	private const string	ANIMATION_NAME = "AnimationScenarioMiniGame";
	public const float		FADE_TIME = 1.0f;

	public List<ScenarioTargetInfo>	m_listTargetObject = new List<ScenarioTargetInfo>();

	public AudioClip	m_failedSe;	//失敗した時に鳴らすSE
	public AudioClip	m_moveSe;	//動いている時に鳴らすSE
	public Animation	m_animationMoveTween;
	public CommonAudioSource	m_audio;
	public CanvasGroup	m_canvasGroup;

	/// <summary>
	/// Multiplied by m_moveRange to give the target's offset; set to -1 at each target's start and
	/// not written by any other line in this class, so its later values come from outside it.
	/// </summary>
	public float m_movePoint;		//アニメーション位置移動の割合
	public float m_playSe;
	private float					m_miniGameAlpha;
	private float					m_targetAlpha;
	private int						m_nowTargetIndex;
	private bool					m_isTap;
	/// <summary>
	/// Start positions captured in StartGame, indexed like m_listTargetObject; used as the centre
	/// for movement, hit checks and resets.
	/// </summary>
	private List<Vector3>			m_listTargetFirstPosition = new List<Vector3>();

	public List<ScenarioLifePoint>	m_listLife = new List<ScenarioLifePoint>();
	public List<CanvasGroup>		m_listGroup = new List<CanvasGroup>();

	/// <summary>
	/// Lives left; starts at 3 and is only decreased, in MinusLifePoint.
	/// </summary>
	private int m_lifePoint = 3;

	public bool m_isGameEnd
	{
		get; private set;
	}
	public bool m_isSuccessed
	{
		get; private set;
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static ScenarioActionMiniGame Create()
	{
		var miniGame = Instantiate(Resources.Load<ScenarioActionMiniGame>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.ScenarioMiniGame)), GameObject.Find("Canvas").transform);
		miniGame.gameObject.SetActive(true);
		return miniGame;
	}

	public void StartGame()
	{
		m_isTap = false;
		m_isGameEnd = false;
		m_nowTargetIndex = 0;
		m_isSuccessed = false;

		foreach(var obj in m_listTargetObject)
		{
			m_listTargetFirstPosition.Add(obj.m_targetCanvasGroup.transform.localPosition);
		}

		StartCoroutine(UpdateGame());
	}

	private IEnumerator UpdateGame()
	{
		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, FADE_TIME, ref m_miniGameAlpha))
		{
			m_canvasGroup.alpha = m_miniGameAlpha;
			yield return 0;
		}

		m_canvasGroup.alpha = m_miniGameAlpha = 1.0f;
	
		while(!m_isGameEnd)
		{
			// Each MoveTarget call handles one target attempt and may set m_isGameEnd.
			yield return StartCoroutine(MoveTarget());
		}

		// Reaching here with lives left means every target was hit.
		m_isSuccessed = m_lifePoint > 0;

		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, FADE_TIME, ref m_miniGameAlpha))
		{
			m_canvasGroup.alpha = m_miniGameAlpha;
			yield return 0;
		}

		m_canvasGroup.alpha = m_miniGameAlpha = 0.0f;

		yield return 0;
	}

	private IEnumerator MoveTarget()
	{
		var target = m_listTargetObject[m_nowTargetIndex];

		//animationの再生速度
		m_animationMoveTween[ANIMATION_NAME].speed = target.m_moveSpeed;
		m_animationMoveTween[ANIMATION_NAME].normalizedTime = 0;
		m_animationMoveTween.Play();

		// Start at the far negative end, e.g. with m_moveRange 100 the target begins 100 units
		// left of its start point, or below it for index 4.
		m_movePoint = -1.0f;
		CaluculationTargetPosition();

		IEnumerator fadeIn = TargetFadeIn();
		StartCoroutine(fadeIn);

		m_audio.Stop();

		while (!m_isTap)
		{
			// m_playSe is only read here; a positive value keeps the move sound restarting
			// whenever it stops.
			if(m_playSe > 0.0f)
			{
				if(!m_audio.IsPlaying)
				{
					m_audio.Stop();
					m_audio.SetClip(m_moveSe);
					m_audio.Play();
				}
			}

			CheckTap();
			CaluculationTargetPosition();
			yield return 0;
		}

		m_animationMoveTween.Stop();
		// TargetFadeIn also writes m_targetAlpha, so it must stop before the success fade below
		// reuses that field.
		StopCoroutine(fadeIn);
		m_isTap = false;

		//レベルを満たしているか判定
		var isSuccess = CheckNextLevel();
		m_audio.Stop();
		m_audio.SetClip(isSuccess ? m_listTargetObject[m_nowTargetIndex].m_audioClip : m_failedSe);
		m_audio.Play();

		if (isSuccess)
		{
			//透明度を初期化
			target.m_targetCanvasGroup.alpha = 0.0f;
			m_targetAlpha = 0.0f;
			while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, 0.5f, ref m_targetAlpha))
			{
				m_listGroup[m_nowTargetIndex].alpha = m_targetAlpha;
				yield return 0;
			}
			m_listGroup[m_nowTargetIndex].alpha = 1;

			// Waits for the hit sound to finish before moving on to the next target.
			while (m_audio.IsPlaying)
			{
				yield return 0;
			}
		}
		else
		{
			yield return StartCoroutine(MinusLifePoint());
			// A miss restarts from the first target with all targets hidden.
			ResetPosition();

			//ライフ0ならゲームオーバー
			if (m_lifePoint <= 0)
			{
				m_isGameEnd = true;
			}
			yield break;
		}

		m_nowTargetIndex++;
		// E.g. with five targets, hitting index 4 makes the index 5 and ends the game.
		m_isGameEnd = m_nowTargetIndex >= m_listTargetObject.Count;

		yield return 0;
	}

	/// <summary>
	/// 次のターゲットを透明度0~1でフェードインさせる
	/// </summary>
	private IEnumerator TargetFadeIn()
	{
		m_targetAlpha = 0.0f;
		var target = m_listTargetObject[m_nowTargetIndex];

		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, 0.5f, ref m_targetAlpha))
		{
			target.m_targetCanvasGroup.alpha = m_targetAlpha;
			yield return 0;
		}
	}

	/// <summary>
	/// ターゲットの位置を計算
	/// </summary>
	private void CaluculationTargetPosition()
	{
		var target = m_listTargetObject[m_nowTargetIndex];
		var nowPosition	= target.m_targetCanvasGroup.transform.localPosition;
		var movePoint	= target.m_moveRange * m_movePoint;

		switch(m_nowTargetIndex)
		{
			// The target at index 4 moves vertically; all others move horizontally, keeping their
			// other coordinates.
			case 4:
				target.m_targetCanvasGroup.transform.localPosition = new Vector3(nowPosition.x, m_listTargetFirstPosition[m_nowTargetIndex].y + movePoint, nowPosition.z);
				break;

			default:
				target.m_targetCanvasGroup.transform.localPosition = new Vector3(m_listTargetFirstPosition[m_nowTargetIndex].x + movePoint, nowPosition.y, nowPosition.z);
				break;
		}
	}

	/// <summary>
	/// タップしたか
	/// </summary>
	private void CheckTap()
	{
		//タッチの検知
		if (Input.touchCount > 0)
		{
			// Only the first touch's Began phase counts, so holding a finger does not repeat the
			// tap.
			if(Input.touches[0].phase == TouchPhase.Began)
			{
				m_isTap = true;
			}
		}

	}

	/// <summary>
	/// 次のレベルに行けるか判定
	/// </summary>
	private bool CheckNextLevel()
	{
		var target = m_listTargetObject[m_nowTargetIndex];
		var first = m_listTargetFirstPosition[m_nowTargetIndex];
		var now = target.m_targetCanvasGroup.transform.localPosition;

		switch (m_nowTargetIndex)
		{
			case 4:
				// A hit means the distance from the start point along the move axis is within
				// m_enableRange, e.g. start x 0, stop x 30, range 40 passes.
				return Mathf.Abs(first.y - now.y) <= target.m_enableRange;

			default:
				return Mathf.Abs(first.x - now.x) <= target.m_enableRange;
		}
	}

	/// <summary>
	/// ライフポイント減少
	/// </summary>
	private IEnumerator MinusLifePoint()
	{
		// Icons are used front to back: with 3 icons and 3 lives the first miss takes index 0, the
		// next 1, then 2.
		int lifeIndex = m_listLife.Count - m_lifePoint;
		if(lifeIndex < 0)
		{
			yield break; //エラー回避
		}

		m_lifePoint--;

		//フラッシュ
		m_listLife[lifeIndex].m_flash.StartFlash();
		while (m_listLife[lifeIndex].m_flash.m_isFlashEnd == false)
		{
			m_listLife[lifeIndex].m_imageLife.color = new Color(m_listLife[lifeIndex].m_imageLife.color.r, m_listLife[lifeIndex].m_imageLife.color.g, m_listLife[lifeIndex].m_imageLife.color.b, m_listLife[lifeIndex].m_flash.m_flashAlpha);
			yield return 0;
		}

		//透明度を戻す
		m_listLife[lifeIndex].m_alpha = 1.0f;

		// After the flash the icon fades out over its own m_fadeTime and is then deactivated.
		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, m_listLife[lifeIndex].m_fadeTime, ref m_listLife[lifeIndex].m_alpha))
		{
			m_listLife[lifeIndex].m_imageLife.color = new Color(m_listLife[lifeIndex].m_imageLife.color.r, m_listLife[lifeIndex].m_imageLife.color.g, m_listLife[lifeIndex].m_imageLife.color.b, m_listLife[lifeIndex].m_alpha);
			yield return 0;
		}

		m_listLife[lifeIndex].gameObject.SetActive(false);

		yield return 0;
	}

	/// <summary>
	/// 初期位置に戻す
	/// </summary>
	private void ResetPosition()
	{
		int index = 0;
		// Loops over the saved positions, so m_listGroup needs at least as many entries.
		foreach (var pos in m_listTargetFirstPosition)
		{
			m_listTargetObject[index].m_targetCanvasGroup.alpha = 0;
			m_listTargetObject[index].m_targetCanvasGroup.transform.localPosition = pos;
			m_listGroup[index].alpha = 0;
			++index;
		}

		m_nowTargetIndex = 0;
	}
}
