/*
 * Animates one pulsing circle image that grows and fades over each pulse, then either loops or
 * deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 脈打つ円
/// </summary>
public class EffectCircle : MonoBehaviour
{
	/// <summary>
	/// 円の種類
	/// </summary>
	public enum Type
	{
		Normal,
		Select,
		ResultRight,
		ResultLeft,
	}

	/// <summary> 広がる大きさ </summary>
	private const float SCALE_VALUE = 0.5f;

	public Type m_type;
	public Image m_image;
	public float m_pulseTime = 1.0f;	//1回の脈動の時間
	public bool m_isLoop = true;		//繰り返すか

	private float m_frame;

	/// <summary>
	/// 表示開始
	/// </summary>
	public void Play()
	{
		m_frame = 0.0f;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 表示終了
	/// </summary>
	public void Stop()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		// m_frame is pulse progress from 0 to 1, and wrapping keeps the overshoot so loop timing
		// stays steady. At progress 0.5 the scale is 1.25 and alpha 0.5.
		m_frame += Time.deltaTime / m_pulseTime;
		if (m_frame >= 1.0f)
		{
			// A non-looping circle deactivates, which also stops Update from running.
			if (!m_isLoop)
			{
				Stop();
				return;
			}
			m_frame -= 1.0f;
		}

		//広がりながら消える
		float scale = 1.0f + SCALE_VALUE * m_frame;
		transform.localScale = new Vector3(scale, scale, 1.0f);
		m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1.0f - m_frame);
	}
}
