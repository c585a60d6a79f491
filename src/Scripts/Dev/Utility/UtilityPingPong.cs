using UnityEngine;

/// <summary>
/// pingpongユーティリティークラス
/// </summary>
public class UtilityPingPong : MonoBehaviour
{
	/// <summary> pingpong値最大 </summary>
	public float m_valueMax = 0.0f;
	/// <summary> pingpong値最小 </summary>
	public float m_valueMin = 0.0f;
	/// <summary> 時間 </summary>
	public float m_time = 0.0f;

	/// <summary> pingpong値 </summary>
	public float m_valueNow { get; private set; }

	bool m_isPlaying = false;
	float m_calculationParam = 0.0f;
	System.Collections.IEnumerator m_update = null;

	/// <summary> pingpong開始 </summary>
	public void StartPingPong()
	{
		//プレイ中にする
		m_isPlaying = true;
		//初期化
		m_valueNow = m_valueMin;
		// Each run starts at the minimum and moves upward.
		m_calculationParam = 1.0f;

		//前のアップデートを止めてから開始
		if (m_update != null)
		{
			// The previous coroutine is stopped so two loops never advance m_valueNow together.
			StopCoroutine(m_update);
		}
		m_update = UpdateValue();
		StartCoroutine(m_update);
	}

	/// <summary>
	/// 終了
	/// </summary>
	public void EndPingPong()
	{
		//プレイ中終了
		m_isPlaying = false;
	}

	/// <summary>
	/// pingpong値アップデート
	/// </summary>
	/// <returns></returns>
	public System.Collections.IEnumerator UpdateValue()
	{
		// The value moves m_time units per second. With min 0, max 1 and m_time 2, each leg takes
		// 0.5 seconds. After EndPingPong the loop exits on its next frame and the value stays
		// where it is.
		while (m_isPlaying)
		{
			//値を足して時間式を計算する
			m_valueNow += m_calculationParam * (Time.deltaTime * m_time);

			//上限値なら加算値マイナスにする
			if (m_valueNow > m_valueMax)
			{
				// An overshoot is clamped to the bound and the direction reverses.
				m_valueNow = m_valueNow > m_valueMax ? m_valueMax : m_valueNow;
				m_calculationParam = -1.0f;
			}
			//下限値なら加算値プラスにする
			else if (m_valueNow < m_valueMin)
			{
				m_valueNow = m_valueNow < m_valueMin ? m_valueMin : m_valueNow;
				m_calculationParam = 1.0f;
			}
			yield return 0;
		}
	}
}
