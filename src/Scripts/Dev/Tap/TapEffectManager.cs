/*
 * Each frame this turns the first touch into a world position, compares it with the previous
 * frame's position, and decides whether the finger is still or moving. From that it reuses pooled
 * TapEffect rings, which spawn on an interval timer (m_frame) and follow the finger. It also plays
 * a sound on release after a long press that stayed near its start point. A swipe sound fades in
 * while the finger moves and out when it stops. In the Game scene, a still finger shows a ring
 * only after SetCircleView has set m_isInGameCircle, and UpdateInGameEffect clears that flag once
 * it has used it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// タップ時に表示するエフェクトの管理クラス
/// </summary>
public class TapEffectManager : BaseSingleton<TapEffectManager>
{
	#region 定義
	// 長押しSE鳴らす距離
	private const float SE_PLAY_DISTANCE = 4.0f;
	// 長押しSE鳴らす時間
	private const float SE_PLAY_LONGTAP_TIME = 0.5f;
	// スワイプSEの音量を上げる倍率
	private const float SE_SWIP_VOLUME_SPEED = 3.0f;
	#endregion

	/// <summary> エフェクト最大距離 </summary>
	public float m_maxRadiusSize;
    /// <summary> ステイエフェクト最大距離 </summary>
    public float m_stopRadiusSize;
    /// <summary> ステイエフェクトスピード </summary>
    public float m_stopEffectSpeed;
    /// <summary> 再生間隔 </summary>
    public float m_intervalTime;
    /// <summary> ステイエフェクト再生間隔 </summary>
    public float m_stopIntervalTime;

    /// <summary> 再生オブジェクトの参照用リスト </summary>
    public List<TapEffect> m_listCircleEffect = new List<TapEffect>();
    /// <summary> 再生スピード </summary>
    public float m_effectSpeed = 1.0f;
    /// <summary> 再生時間 </summary>
    public float m_effectMoveTime = 0.1f;
    /// <summary> 移動してステイに切り替える基準値 </summary>
    public float m_moveCheckDistance = 5.0f;

    /// <summary> カウント </summary>
    private float m_frame = 0.0f;
    /// <summary> 長押しの状態に切り替える時間 </summary>
    private float m_longTapFrame = 0.0f;
	/// <summary> ゲームサークルが居るかどうか </summary>
	private bool m_isInGameCircle = false;

    /// <summary> ワールド上の現在タップした場所を保存する </summary>
    private Vector3 m_nowTapPosition = Vector3.zero;
    /// <summary> ワールド上の前回のフレームのタップした場所を保存する </summary>
    private Vector3 m_beforeTapPosition = Vector3.zero;
    /// <summary> ワールド上の現在タップを始めた位置を保存する 長押しSE切り替えに使う</summary>
    private Vector3 m_TapStartPosition = Vector3.zero;
    /// <summary> ワールド上の現在タップを終了した位置を保存する 長押しSE切り替えに使う</summary>
    private Vector3 m_TapEndPosition = Vector3.zero;

	/// <summary> スワイプの音量 </summary>
	private float m_swipVolume = 0.0f;

	/// <summary> Start </summary>
	void Start()
    {
        //フレーム初期化
        m_frame = 0.0f;

        //初期設定を渡して初期化
		foreach (var effect in m_listCircleEffect)
        {
            // Every pooled ring starts with the moving-tap size and speed. UpdateEffect and
            // UpdateInGameEffect re-initialize a ring with stop or move values each time they
            // reuse it.
            effect.Initialize(m_maxRadiusSize, m_effectSpeed, m_effectMoveTime);
        }
    }

    /// <summary> Update </summary>
    void Update()
    {
        // Touch handling runs first so that UpdateSwipSeVolume measures the distance between the
        // two positions this frame has just stored.
        UpdateMobile();
		UpdateSwipSeVolume();
	}

    /// <summary> エフェクトをプレイエディターで更新する </summary>
    void UpdateEditor()
    {
        //現在のタップ位置を保存する
        m_beforeTapPosition = m_nowTapPosition;
        // The old position is shifted back before the new one is stored, so the distance covers
        // one frame of motion. With m_moveCheckDistance 5, a move of 3 units gives isStop true.
        m_nowTapPosition = UtilityConvertPosition.GetScreenToWorldPosition(Input.mousePosition);

        //前回のタップ場所と今回の距離
        float distance = Vector3.Distance(m_beforeTapPosition, m_nowTapPosition);
        //距離がチェック値以下ならステイ
        bool isStop = distance <= m_moveCheckDistance;

        // Resetting m_frame on press means no ring appears until a full interval has built up
        // through UpdateEffect calls.
        if (Input.GetMouseButtonDown(0))
        {
            //タップを始めた場所を保存
            m_TapStartPosition = m_nowTapPosition;

            //フレーム初期化
            m_frame = 0.0f;
        }

        // The long-press sound needs both conditions. For example, holding 0.6 s and ending 2
        // units from the start plays it, while ending 5 units away does not.
        if (Input.GetMouseButtonUp(0))
        {
            //タップを終了した場所を保存
            m_TapEndPosition = m_nowTapPosition;

            //始めと終わりの距離
            float moveDistance = Vector3.Distance(m_TapStartPosition, m_TapEndPosition);
            //移動した距離が4未満で、ロングタップの時間が0.5秒以上だったら
            if (moveDistance < SE_PLAY_DISTANCE && m_longTapFrame >= SE_PLAY_LONGTAP_TIME)
            {
                //終了しました
                BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.TapLongAfter, false);
				BaseSingleton<SoundManager>.Instance.SetSeVolume(DefineSeName.SeID.TapLongAfter, 0.5f);
            }

            //長押し判定用のフレーム0
            m_longTapFrame = 0.0f;

            // A press released with little accumulated time gets one ring at release. Setting
            // m_frame to m_stopIntervalTime lets UpdateEffect's interval check pass when isStop is
            // true.
            if (m_frame <= 0.2f)
            {
                m_frame = m_stopIntervalTime;
                //エフェクト更新
                UpdateEffect(m_nowTapPosition, isStop);
            }
        }

        if (Input.GetMouseButton(0))
        {
            //ゲームシーンならエフェクトの見た目が変わる
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game" && BaseSingleton<EffectHeartbeatManager>.Instance != null && !BaseSingleton<EffectHeartbeatManager>.Instance.m_isDead)
            {
                // A still finger shows a ring here only once SetCircleView has set
                // m_isInGameCircle. A moving finger still gets normal rings.
                if (isStop)
                {
                    if (m_isInGameCircle)
                    {
                        UpdateInGameEffect();
                    }
                }
                else
                {
                    //エフェクト更新
                    UpdateEffect(m_nowTapPosition, isStop);
                }
            }
            else
            {
                //エフェクト更新
                UpdateEffect(m_nowTapPosition, isStop);
            }

            // Long-press time builds up only while the button is held, and it is reset on release.
            m_longTapFrame += Time.deltaTime;
        }
    }

    /// <summary> エフェクトをスマホ用に更新する </summary>
    void UpdateMobile()
    {
        // Only the first touch is read, so a second finger does not move or spawn rings.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];

            //現在のタップ位置を保存する
            m_beforeTapPosition = m_nowTapPosition;
            // On the Began frame, the previous position is where the last touch ended. The
            // distance and isStop for that frame therefore compare against the earlier gesture.
            m_nowTapPosition = UtilityConvertPosition.GetScreenToWorldPosition(touch.position);

            //前回のタップ場所と今回の距離
            float distance = Vector3.Distance(m_beforeTapPosition, m_nowTapPosition);
            //距離がチェック値以下ならステイ
            bool isStop = distance <= m_moveCheckDistance;

            //タップしたとき
            switch (touch.phase)
            {
                // m_frame starts at half the stop interval, so the first ring comes sooner than
                // after a full interval. With m_stopIntervalTime 0.4 and isStop true, no ring
                // spawns now, and one appears after about 0.2 s more of UpdateEffect calls.
                case TouchPhase.Began:
                    //タップを始めた場所を保存
                    m_TapStartPosition = m_nowTapPosition;

                    //フレーム初期化
                    m_frame = m_stopIntervalTime / 2.0f;

                    //エフェクト更新
                    UpdateEffect(m_nowTapPosition, isStop);
                    break;
                // Ended and Canceled are handled the same way, so a system-cancelled touch can
                // still trigger the long-press sound.
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
					//タップを終了した場所を保存
					m_TapEndPosition = m_nowTapPosition;

					//始めと終わりの距離
					float moveDistance = Vector3.Distance(m_TapStartPosition, m_TapEndPosition);
					//移動した距離が4未満で、ロングタップの時間が0.5秒以上だったら
					if (moveDistance < SE_PLAY_DISTANCE && m_longTapFrame >= SE_PLAY_LONGTAP_TIME)
					{
						//終了しました
						BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.TapLongAfter, false);
						// This scales every TapLongAfter source to half of the saved sound volume,
						// including the one PlaySe has just started.
						BaseSingleton<SoundManager>.Instance.SetSeVolume(DefineSeName.SeID.TapLongAfter, 0.5f);
					}

					//長押し判定用のフレーム0
					m_longTapFrame = 0.0f;

					// This gives a quick tap one ring when it ends, since little m_frame time has
					// built up since Began set it.
					if (m_frame <= 0.2f)
                    {
                        m_frame = m_stopIntervalTime;
                        //エフェクト更新
                        UpdateEffect(m_nowTapPosition, isStop);
                    }
                    break;
                // Movement does not block the long-press timer. Only the distance between the
                // start and end points decides whether the long-press sound plays.
                case TouchPhase.Moved:
                    //エフェクト更新
                    UpdateEffect(m_nowTapPosition, isStop);
					m_longTapFrame += Time.deltaTime;
					break;
                // In the Game scene a still finger spawns a ring only after SetCircleView. In
                // other scenes it feeds UpdateEffect, where the distance is usually 0 and isStop
                // is true.
                case TouchPhase.Stationary:   
                    //ゲームシーンならエフェクトの見た目が変わる
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game")
					{
                        if (m_isInGameCircle)
						{
							UpdateInGameEffect();
						}
					}
					else
                    {
                        //エフェクト更新
                        UpdateEffect(m_nowTapPosition, isStop);
                    }
					m_longTapFrame += Time.deltaTime;
					break;
                default:
                    break;
            }
        }
    }

	/// <summary> スワイプのSE更新処理 </summary>
	void UpdateSwipSeVolume()
	{
		//前回のタップ場所と今回の距離
		float distance = Vector3.Distance(m_beforeTapPosition, m_nowTapPosition);
		//距離がチェック値以上なら
		if (distance >= m_moveCheckDistance && Input.touchCount > 0)
		{
            // PlaySe with isMultiPlay false stops and restarts the first source. The check keeps
            // the swipe sound from restarting every frame.
            if (!BaseSingleton<SoundManager>.Instance.IsNowSePlaying(DefineSeName.SeID.TapLongSwip))
            {
				//再生
				BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.TapLongSwip, false);
            }

			//最大値じゃなかったら音を大きくしていく
			if (m_swipVolume < 1.0f)
			{
				//音を大きくする
				m_swipVolume += Time.deltaTime * SE_SWIP_VOLUME_SPEED;

				// With SE_SWIP_VOLUME_SPEED 3 at 60 fps, the volume rises about 0.05 per frame and
				// reaches the 1.0 cap in about 0.33 s.
				if (m_swipVolume >= 1.0f)
				{
					m_swipVolume = 1.0f;
				}
			}

			//ボリューム設定
			BaseSingleton<SoundManager>.Instance.SetSeVolume(DefineSeName.SeID.TapLongSwip, m_swipVolume);
		}
		else
		{
			//ボリュームが残っていたら
            if(m_swipVolume > 0.0f)
            {
				//小さくする
				m_swipVolume -= Time.deltaTime * SE_SWIP_VOLUME_SPEED;
				// The volume fades at the same rate as it rose and is clamped so it never goes
				// below zero.
				if (m_swipVolume <= 0.0f)
				{
					m_swipVolume = 0.0f;
				}
				//ボリューム設定
				BaseSingleton<SoundManager>.Instance.SetSeVolume(DefineSeName.SeID.TapLongSwip, m_swipVolume);
			}
            else
            {
                // The sound is stopped only after the volume has reached zero, so it fades out
                // instead of cutting off.
                if (BaseSingleton<SoundManager>.Instance.IsNowSePlaying(DefineSeName.SeID.TapLongSwip))
                {
					//止める
					BaseSingleton<SoundManager>.Instance.StopSe(DefineSeName.SeID.TapLongSwip);
				}
            }
		}
	}

	/// <summary>
	/// エフェクト更新
	/// </summary>
	/// <param name="newPosition_"></param>
	/// <param name="isStopEffect_"></param>
	public void UpdateEffect(Vector3 newPosition_, bool isStopEffect_)
    {
		// At most one ring spawns per call. After a spawn m_frame returns to 0, so the remaining
		// idle rings fail the interval check until time builds up again.
		foreach (var effect in m_listCircleEffect)
        {
            if(effect.m_isUpdate)
            {
                // A running ring follows the finger, but TapEffect.SetPosition ignores the move
                // once its own frame count reaches m_effectMoveTime.
                effect.SetPosition(newPosition_);
                continue;
            }

            //経過時間が調度いい間隔になったら出す
            float currnetIntervalTime = isStopEffect_ ? m_stopIntervalTime : m_intervalTime;
            // Still and moving fingers use separate intervals, sizes and speeds, chosen from
            // isStopEffect_.
            if (m_frame >= currnetIntervalTime)
            {
                //カレントのサイズ
                float currentRadiusSize = isStopEffect_ ? m_stopRadiusSize : m_maxRadiusSize;
                //カレントのスピード
                float currentEffectSpeed = isStopEffect_ ? m_stopEffectSpeed : m_effectSpeed;
                //初期化して
                effect.Initialize(currentRadiusSize, currentEffectSpeed, m_effectMoveTime);
                //新しいposition
                effect.SetPosition(newPosition_);
                //アップデート開始
                effect.StartUpdate();
                //フレーム初期化
                m_frame = 0.0f;
            }
        }

        //加算
        m_frame += Time.deltaTime;
	}

	/// <summary>
	/// ゲーム内でのエフェクト更新
	/// </summary>
	void UpdateInGameEffect()
	{
		//前回のタップ場所と今回の距離
		float distance = Vector3.Distance(m_beforeTapPosition, m_nowTapPosition);
		//少しでも移動していたら終了
		if (distance > 0.0f)
		{
            // Any movement since the last frame returns early without clearing m_isInGameCircle,
            // so the armed ring waits for a still frame.
            return;
		}


		//エフェクトプール
		foreach (var effect in m_listCircleEffect)
		{
			//更新していない場合
			if (!effect.m_isUpdate)
			{
				//初期化して
				effect.Initialize(m_stopRadiusSize, m_stopEffectSpeed, m_effectMoveTime);
				//新しいposition
				effect.SetPosition(m_nowTapPosition);
				//アップデート開始
				effect.StartUpdate();
				//ブレーク
				break;
			}
		}

		//ゲームサークルの判定を消す
		m_isInGameCircle = false;
	}

	/// <summary>
	/// 特殊なサークルが出ている状態
	/// </summary>
	public void SetCircleView()
	{
		// This arms a single stationary ring in the Game scene, which UpdateInGameEffect uses and
		// then disarms.
		m_isInGameCircle = true;
	}
}
