using System.Collections;
using UnityEngine;

/// <summary>
/// フラッシュユーティリティークラス
/// </summary>
public class UtilityFlash : MonoBehaviour
{
	/// <summary> フラッシュ総時間 </summary>
	[SerializeField]
	float m_flashTime = 1.0f;
	/// <summary> フラッシュ切り替え時間 </summary>
	[SerializeField]
	float m_frameSpeed = 0.1f;

	/// <summary> フラッシュアルファ </summary>
	public float m_flashAlpha { get; private set; }
	/// <summary> フラッシュ終了 </summary>
	public bool m_isFlashEnd { get; private set; }

	float m_flashTimeFrame = 0.0f;
	float m_frameSpeedFrame = 0.0f;

	/// <summary> フラッシュ開始 </summary>
	public void StartFlash()
	{
		//初期化
		m_flashTimeFrame = 0.0f;
		m_frameSpeedFrame = 0.0f;
		m_isFlashEnd = false;
		m_flashAlpha = 0;

		//アップデート開始
		StartCoroutine(UpdateFlash());
	}

	/// <summary>
	/// フラッシュアップデート
	/// </summary>
	/// <returns></returns>
	public IEnumerator UpdateFlash()
	{
		// Alpha switches between 0 and 1 every m_frameSpeed seconds for m_flashTime seconds. The
		// defaults of 1.0 and 0.1 give about 10 switches.
		while (m_flashTimeFrame <= m_flashTime)
		{
			m_frameSpeedFrame += Time.deltaTime;
			//設定時間通過したら切り替え
			if (m_frameSpeedFrame >= m_frameSpeed)
			{
				m_flashAlpha = m_flashAlpha == 0.0f ? 1.0f : 0.0f;

				m_frameSpeedFrame = 0.0f;
			}

			m_flashTimeFrame += Time.deltaTime;
			yield return 0;
		}

		// Alpha is not reset, so it keeps whichever state it had last, 0 or 1.
		m_isFlashEnd = true;
		yield return 0;
	}
}
