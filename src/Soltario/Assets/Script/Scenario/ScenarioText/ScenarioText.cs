/*
 * Animates one character drawn twice, as a main and a shadow Text, giving it a random resting
 * scale and Z tilt plus a slow wobble, and fades it in through a CanvasGroup. CreateInstance
 * records each Text's starting rotation and scale, and SetSize and SetAngle add every later offset
 * to those bases. Setting rolls new random values and restarts the wobble. Update then alternates
 * moving phases of 1–3 seconds with single frames where the wobble position jumps ahead.
 * ResetAlpha hides the character, and repeated FadeIn calls raise it back to full alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenarioText : MonoBehaviour
{
	private struct MoveFrameInfo
	{
		public float m_frame;

		public float m_time;
	}

	private struct TextInfo
	{
		public Vector3 m_firstAngle;

		public Vector3 m_firstScale;

		public float m_randomSize;

		public float m_randomAngle;
	}

	private const float FADE_IN_TIME = 0.2f;

	public Text m_textMain;

	public Text m_textShadow;

	public CanvasGroup m_groupText;

	private TextInfo m_textMainInfo;

	private TextInfo m_textShadowInfo;

	private float m_updateSize;

	private float m_updateAngle;

	private float m_updateTime;

	/// <summary>
	/// Wobble position used as the Lerp factor, wrapped into the range 0 to below 1.
	/// </summary>
	private float m_frame;

	private MoveFrameInfo m_moveInfo;

	/// <summary>
	/// Direction of the wobble step, flipped between +1 and -1.
	/// </summary>
	private float m_caluculationValue = 1f;

	private bool m_isMove = true;

	private float m_alpha = 1f;

	public static ScenarioText CreateInstance(Transform parent_)
	{
		ScenarioText scenarioText = Object.Instantiate(Resources.Load<ScenarioText>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.ScenarioText)), parent_);
		scenarioText.m_textMainInfo.m_firstAngle = scenarioText.m_textMain.transform.localRotation.eulerAngles;
		scenarioText.m_textMainInfo.m_firstScale = scenarioText.m_textMain.transform.localScale;
		scenarioText.m_textShadowInfo.m_firstAngle = scenarioText.m_textShadow.transform.localRotation.eulerAngles;
		scenarioText.m_textShadowInfo.m_firstScale = scenarioText.m_textShadow.transform.localScale;
		return scenarioText;
	}

	public void Setting()
	{
		m_frame = 0f;
		m_caluculationValue = 1f;
		m_updateTime = Random.Range(1f, 3f);
		ResetFrameInfo(ref m_moveInfo);
		// Integer Random.Range excludes its maximum, so this picks from 1–99 and starts in the
		// moving phase in 50 of 99 cases.
		m_isMove = Random.Range(1, 100) <= 50;
		SetRandomSize();
		SetRandomAngle();
	}

	private void Update()
	{
		// The offset swings between -m_updateSize and +m_updateSize. For example, with
		// m_updateSize 0.1 and m_frame 0.25 the offset is -0.05.
		float sizeOffset = Mathf.Lerp(-m_updateSize, m_updateSize, m_frame);
		if (m_isMove)
		{
			SetSize(m_textMainInfo.m_randomSize + sizeOffset, m_textShadowInfo.m_randomSize + sizeOffset);
		}
		float angleOffset = Mathf.Lerp(-m_updateAngle, m_updateAngle, m_frame);
		if (m_isMove)
		{
			SetAngle(m_textMainInfo.m_randomAngle + angleOffset, m_textShadowInfo.m_randomAngle + angleOffset);
		}
		UpdateFrame();
		if (m_isMove)
		{
			m_moveInfo.m_frame += Time.deltaTime * 1f;
			if (m_moveInfo.m_frame >= m_moveInfo.m_time)
			{
				ResetFrameInfo(ref m_moveInfo);
				m_isMove = false;
			}
		}
		else
		{
			// A still frame applies no scale or angle. The wobble position jumps ahead by 30–49
			// extra steps, so the next moving frame snaps to a new pose.
			UpdateFrame(Random.Range(30, 50));
			m_isMove = true;
		}
	}

	private void UpdateFrame(int count_ = 1)
	{
		// Example: with m_updateTime 2 and a deltaTime of 0.02, one step adds 0.01. The modulo
		// then wraps a total such as 1.3 back to 0.3.
		m_frame += Time.deltaTime / m_updateTime * m_caluculationValue * count_;
		m_frame %= 1f;
		if (m_frame >= 1f)
		{
			m_frame = 1f;
			m_caluculationValue = -m_caluculationValue;
		}
		else if (m_frame <= 0f)
		{
			m_frame = 0f;
			m_caluculationValue = -m_caluculationValue;
		}
	}

	public void SetText(string text_, int fontSize_)
	{
		m_textMain.text = text_;
		m_textMain.fontSize = fontSize_;
		m_textShadow.text = text_;
		m_textShadow.fontSize = fontSize_;
	}

	private void SetSize(float mainSize_, float shadowSize_)
	{
		// The same amount is added to all three axes. A first scale of (1,1,1) with a size of -0.2
		// becomes (0.8,0.8,0.8).
		m_textMain.transform.localScale = new Vector3(m_textMainInfo.m_firstScale.x + mainSize_, m_textMainInfo.m_firstScale.y + mainSize_, m_textMainInfo.m_firstScale.z + mainSize_);
		m_textShadow.transform.localScale = new Vector3(m_textShadowInfo.m_firstScale.x + shadowSize_, m_textShadowInfo.m_firstScale.y + shadowSize_, m_textShadowInfo.m_firstScale.z + shadowSize_);
	}

	private void SetRandomSize()
	{
		m_updateSize = Random.Range(0f, 0.2f);
		// Main and shadow get separate random offsets, so the two layers differ slightly in size.
		m_textMainInfo.m_randomSize = Random.Range(-0.3f, 0.3f);
		m_textShadowInfo.m_randomSize = Random.Range(-0.3f, 0.3f);
		SetSize(m_textMainInfo.m_randomSize, m_textShadowInfo.m_randomSize);
	}

	private void SetAngle(float mainAngle_, float shadowAngle_)
	{
		m_textMain.transform.localRotation = Quaternion.Euler(m_textMainInfo.m_firstAngle.x, m_textMainInfo.m_firstAngle.y, m_textMainInfo.m_firstAngle.z + mainAngle_);
		m_textShadow.transform.localRotation = Quaternion.Euler(m_textShadowInfo.m_firstAngle.x, m_textShadowInfo.m_firstAngle.y, m_textShadowInfo.m_firstAngle.z + shadowAngle_);
	}

	private void SetRandomAngle()
	{
		m_updateAngle = Random.Range(0f, 10f);
		m_textMainInfo.m_randomAngle = Random.Range(-20f, 20f);
		// The shadow's angle is built on the main angle, so it stays within 20 degrees of it but
		// can reach 40 degrees from the base.
		m_textShadowInfo.m_randomAngle = m_textMainInfo.m_randomAngle + Random.Range(-20f, 20f);
		SetAngle(m_textMainInfo.m_randomAngle, m_textShadowInfo.m_randomAngle);
	}

	private void ResetFrameInfo(ref MoveFrameInfo frameInfo_)
	{
		frameInfo_.m_frame = 0f;
		// Sets the length of the next moving phase, 1–3 seconds, counted in Update.
		frameInfo_.m_time = Random.Range(1f, 3f);
	}

	public void ResetAlpha()
	{
		m_groupText.alpha = m_alpha = 0f;
	}

	public void FadeIn()
	{
		// UpdateAlpha is only called while still below 1. Once it reports completion, alpha is
		// pinned to exactly 1.
		if (m_alpha < 1f && UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, FADE_IN_TIME, ref m_alpha))
		{
			m_alpha = 1f;
		}
		m_groupText.alpha = m_alpha;
	}
}
