/*
 * Shows the current scenario line as a grid of per-character ScenarioText objects, with visibility
 * controlled by touch. A coroutine started in Start polls ScenarioManager every frame. When
 * m_scenarioIndex changes, the grid fades out; once its CanvasGroup reaches zero alpha,
 * SetRandomView rebuilds the characters for the new line and the grid fades back in. Holding a
 * touch fades the grid in quickly and picks the display language from the touch's third of a strip
 * along the top of the screen. Releasing fades it out along m_fadeOutCurve. Characters are
 * revealed one by one, paced to the time set by SetTextVoiceTime, and TextViewEnd stops the loop
 * and fades the grid out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioTextGrid : MonoBehaviour
{
	private struct TextData
	{
		public int m_cellSizeX;

		public int m_cellSizeY;

		public int m_fontSize;

		public TextData(int cellSizeX_, int cellSizeY_, int fontSize_)
		{
			m_cellSizeX = cellSizeX_;
			m_cellSizeY = cellSizeY_;
			m_fontSize = fontSize_;
		}
	}

	/// <summary>
	/// Maps a character-count limit to a cell size and font size: shorter lines get larger cells
	/// and fonts.
	/// </summary>
	private readonly Dictionary<int, TextData> m_dictionaryGridInfo = new Dictionary<int, TextData>
	{
		{
			150,
			new TextData(80, 100, 80)
		},
		{
			120,
			new TextData(90, 110, 84)
		},
		{
			100,
			new TextData(90, 120, 88)
		},
		{
			90,
			new TextData(100, 140, 92)
		},
		{
			80,
			new TextData(100, 150, 96)
		},
		{
			70,
			new TextData(110, 160, 100)
		},
		{
			60,
			new TextData(110, 170, 100)
		},
		{
			50,
			new TextData(130, 190, 150)
		},
		{
			40,
			new TextData(150, 220, 160)
		},
		{
			30,
			new TextData(160, 230, 170)
		}
	};

	public float m_textFadeParamater = 0.8f;

	public RectTransform m_gridRect;

	public GridLayoutGroup m_gridLayoutGroup;

	public CanvasGroup m_canvasGroup;

	public float m_localizeSpaceHeight;

	public float m_fadeTime = 0.12f;

	public AnimationCurve m_fadeOutCurve;

	public float m_fadeOutTapEndTime = 5f;

	private readonly List<ScenarioText> m_listTextObject = new List<ScenarioText>();

	private int m_nowTextId = -1;

	private bool m_isTapNow;

	private float m_textTapAlpha;

	private float m_textChangeAlpha;

	private float m_textFadeOutAlpha;

	private bool m_isTextViewEnd;

	private bool m_isNextText;

	private ScenarioManager.LanguageType m_mainLangauge = ScenarioManager.LanguageType.Japanese;

	private ScenarioManager.LanguageType m_beforeLangauge = ScenarioManager.LanguageType.Japanese;

	private ScenarioManager.LanguageType m_nowLangauge = ScenarioManager.LanguageType.Japanese;

	private List<ScenarioManager.LanguageType> listChangeLangauge = new List<ScenarioManager.LanguageType>();

	private float m_voicePlayTime;

	private float m_voicePlayFrame;

	private int m_voiceTextCount;

	private int m_voiceTextViewCount;

	private void Start()
	{
		m_isNextText = false;
		m_isTapNow = false;
		m_textTapAlpha = 0f;
		m_textChangeAlpha = 1f;
		m_isTextViewEnd = false;
		foreach (Transform child in m_gridLayoutGroup.transform)
		{
			ScenarioText scenarioText = child.GetComponent<ScenarioText>();
			scenarioText.gameObject.SetActive(false);
			m_listTextObject.Add(scenarioText);
		}
		// Enum.Parse throws if the saved language string matches no LanguageType name.
		m_nowLangauge = (ScenarioManager.LanguageType)Enum.Parse(typeof(ScenarioManager.LanguageType), LocalSaveData.m_data.m_langauge);
		listChangeLangauge.Clear();
		// Collects every language except the saved one, in enum order. The three tap zones in
		// UpdateLocalizeText read entries 0–2.
		foreach (ScenarioManager.LanguageType language in Enum.GetValues(typeof(ScenarioManager.LanguageType)))
		{
			if (m_nowLangauge != language)
			{
				listChangeLangauge.Add(language);
			}
		}
		// The saved language is the main one; any touch outside the language strip falls back to
		// it.
		m_beforeLangauge = m_mainLangauge = m_nowLangauge;
		SetGridSideSpace(25f);
		StartCoroutine(UpdateTextView());
	}

	private IEnumerator UpdateTextView()
	{
		while (!m_isTextViewEnd)
		{
			UpdateCheckTap();
			// A new scenario index restarts the voice timer and the character reveal.
			if (m_nowTextId != BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex)
			{
				m_isNextText = true;
				m_nowTextId = BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex;
				m_voicePlayFrame = 0f;
				m_voiceTextViewCount = 0;
			}
			if (m_isTapNow)
			{
				// A tap in the language strip can switch the language and set m_isNextText, which
				// makes the grid fade out and be rebuilt in that language.
				UpdateLocalizeText();
				UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, m_fadeTime, ref m_textTapAlpha);
			}
			else
			{
				UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, m_fadeOutTapEndTime, ref m_textTapAlpha);
				// As the tap alpha falls from 1 toward 0, the curve is sampled from 0 toward 1.
				m_textFadeOutAlpha = m_fadeOutCurve.Evaluate(1f - m_textTapAlpha);
			}
			if (m_isNextText)
			{
				UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, m_fadeTime, ref m_textChangeAlpha);
				if (m_textChangeAlpha <= 0f)
				{
					m_isNextText = false;
				}
			}
			else
			{
				// The grid is only rebuilt once it is fully invisible, so the old characters are
				// never swapped while they can be seen.
				if (m_canvasGroup.alpha <= 0f)
				{
					if (BaseSingleton<ScenarioManager>.Instance.m_dictionaryText.ContainsKey(BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex))
					{
						SetRandomView();
					}
					else
					{
						// If the index has no text yet, the loop waits here with tapping forced
						// off until text exists.
						while (!BaseSingleton<ScenarioManager>.Instance.m_dictionaryText.ContainsKey(BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex))
						{
							m_isTapNow = false;
							yield return 0;
						}
					}
				}
				UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, m_fadeTime, ref m_textChangeAlpha);
			}
			// The tap or release fade is multiplied by the line-change fade, so either one can
			// hide the grid.
			m_canvasGroup.alpha = (m_isTapNow ? (m_textTapAlpha * m_textChangeAlpha) : (m_textFadeOutAlpha * m_textChangeAlpha));
			// Seconds per character equal the voice time divided by the character count. For
			// example, 3 seconds over 30 characters is 0.1 seconds each, so after 0.45 seconds
			// FloorToInt(4.5) reveals 4 characters.
			m_voiceTextViewCount = Mathf.FloorToInt(m_voicePlayFrame / (m_voicePlayTime / m_voiceTextCount));
			for (int i = 0; i < m_voiceTextViewCount; i++)
			{
				if (i < m_listTextObject.Count)
				{
					// Characters already revealed are faded again each frame, which lets each fade
					// run to completion.
					m_listTextObject[i].FadeIn();
				}
			}
			m_voicePlayFrame += Time.deltaTime;
			yield return 0;
		}
		yield return 0;
	}

	private void SetRandomView()
	{
		Dictionary<ScenarioManager.LanguageType, string> dictionaryText = BaseSingleton<ScenarioManager>.Instance.m_dictionaryText[BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex];
		string text = dictionaryText[m_nowLangauge];
		KeyValuePair<int, TextData> gridInfo = default(KeyValuePair<int, TextData>);
		// With entries visited in their listed order, the last match is the smallest limit above
		// the length. A 45-character line matches 150 down to 50 and ends on 50, giving 130×190
		// cells at font size 150. A line of 150 or more characters matches nothing and keeps the
		// default zero sizes.
		foreach (KeyValuePair<int, TextData> item in m_dictionaryGridInfo)
		{
			if (text.Length < item.Key)
			{
				gridInfo = item;
			}
		}
		m_voiceTextCount = text.Length;
		m_voiceTextViewCount = Mathf.FloorToInt(m_voicePlayFrame / (m_voicePlayTime / m_voiceTextCount));
		// The pool only grows. Surplus objects are deactivated below, not destroyed.
		int addCount = text.Length - m_listTextObject.Count;
		if (addCount > 0)
		{
			for (int i = 0; i < addCount; i++)
			{
				ScenarioText scenarioText = ScenarioText.CreateInstance(m_gridLayoutGroup.transform);
				m_listTextObject.Add(scenarioText);
			}
		}
		m_gridLayoutGroup.cellSize = new Vector2(gridInfo.Value.m_cellSizeX, gridInfo.Value.m_cellSizeY);
		for (int j = 0; j < m_listTextObject.Count; j++)
		{
			if (j < text.Length)
			{
				m_listTextObject[j].SetText(text[j].ToString(), gridInfo.Value.m_fontSize);
				m_listTextObject[j].Setting();
				m_listTextObject[j].gameObject.SetActive(true);
			}
			else
			{
				m_listTextObject[j].gameObject.SetActive(false);
			}
			// Every character restarts hidden, so the reveal for the new line begins from nothing.
			m_listTextObject[j].ResetAlpha();
		}
	}

	private void UpdateCheckTap()
	{
		// Only the first touch counts. With no touches, the previous tap state is kept.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			switch (touch.phase)
			{
			case TouchPhase.Began:
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				if (!m_isTextViewEnd)
				{
					m_isTapNow = true;
				}
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				m_isTapNow = false;
				break;
			}
		}
	}

	private void UpdateLocalizeText()
	{
		Vector2 localizeSpace = new Vector2(UtilityScreenSize.GetWidth(), m_localizeSpaceHeight);
		// Integer division splits the width into thirds. A width of 1080 gives 360, and a touch
		// exactly on a boundary goes to the left zone because that zone is checked first.
		int areaWidth = (int)localizeSpace.x / 3;
		// Without a touch the position stays (0,0), which normally lies outside the top strip and
		// so selects the main language.
		Vector2 touchPosition = default(Vector2);
		if (Input.touchCount > 0)
		{
			touchPosition = Input.touches[0].position;
		}
		m_beforeLangauge = m_nowLangauge;
		m_nowLangauge = m_mainLangauge;
		if (touchPosition.y >= UtilityScreenSize.GetHeight() - localizeSpace.y)
		{
			if (0f <= touchPosition.x && touchPosition.x <= areaWidth)
			{
				m_nowLangauge = listChangeLangauge[0];
			}
			else if (areaWidth <= touchPosition.x && touchPosition.x <= areaWidth * 2)
			{
				m_nowLangauge = listChangeLangauge[1];
			}
			else if (areaWidth * 2 <= touchPosition.x && touchPosition.x <= UtilityScreenSize.GetWidth())
			{
				m_nowLangauge = listChangeLangauge[2];
			}
		}
		if (m_nowLangauge != m_beforeLangauge)
		{
			m_isNextText = true;
		}
	}

	public void TextViewEnd()
	{
		// Clearing the flag ends the UpdateTextView loop on its next check, so the two coroutines
		// don't both drive the alpha for long.
		m_isTextViewEnd = true;
		m_isTapNow = false;
		StartCoroutine(TextViewFadeEnd());
	}

	private IEnumerator TextViewFadeEnd()
	{
		// The fade starts from whatever alpha is showing, not from 1.
		float alpha = m_canvasGroup.alpha;
		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, m_fadeTime, ref alpha))
		{
			m_canvasGroup.alpha = alpha;
			yield return 0;
		}
		m_canvasGroup.alpha = alpha;
		yield return 0;
	}

	public void SetGridSideSpace(float space_)
	{
		// Insets the grid's left and right edges by space_ and keeps its vertical offsets
		// unchanged.
		m_gridRect.offsetMin = new Vector2(space_, m_gridRect.offsetMin.y);
		m_gridRect.offsetMax = new Vector2(-space_, m_gridRect.offsetMax.y);
	}

	public void SetTextVoiceTime(float voicePlayTime_)
	{
		// Example: a 3 second voice with a parameter of 0.8 gives 2.2 seconds, so the text
		// finishes early. A voice no longer than 0.8 seconds is used unchanged.
		m_voicePlayTime = ((voicePlayTime_ > m_textFadeParamater) ? (voicePlayTime_ - m_textFadeParamater) : voicePlayTime_);
	}
}
