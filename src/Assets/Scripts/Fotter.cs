/*
 * Runs the four-button footer: each slot gets an action, an enabled state, an icon and a localized
 * label, and the whole footer can fade or stop taking taps. Slots are addressed by list index, so
 * m_listButton must be ordered Back, Rewind, Skip, Center to match EnumFotterButtonType and the
 * action order in SetEvent. Each slot keeps its EnumUIType so labels can be rebuilt when the
 * language changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// フッター（戻る、巻き戻し、スキップ、しおりの4ボタン）
/// </summary>
public class Fotter : BaseSingleton<Fotter>
{
	/// <summary>
	/// ボタンの見た目
	/// </summary>
	public enum EnumUIType
	{
		Back,
		Rewind,
		Skip,
		BookmarkOn,
		BookmarkOff,
		Play,
		Edit,
		Tweet,
		SortRegister,
		SortLength,
		SortName,
		SortIndex,
	}

	/// <summary>
	/// ボタンの位置
	/// </summary>
	public enum EnumFotterButtonType
	{
		Back,
		Rewind,
		Skip,
		Center,
	}

	/// <summary>
	/// ボタン
	/// </summary>
	[System.Serializable]
	public class FotterButton
	{
		public UtilityScaleButton m_button;
		public Image m_imageIcon;
		public Text m_textLabel;
		public CanvasGroup m_group;
		/// <summary>
		/// Set by SetImage and read by UpdateFotterTextLocalize to rebuild the label.
		/// </summary>
		[HideInInspector]
		public EnumUIType m_type;
	}

	/// <summary> ボタンが無効の時の透明度 </summary>
	private const float DISABLE_ALPHA = 0.3f;

	public MasterDataLocalizeText m_masterData;
	public CanvasGroup m_group;
	public CommonAudioSource m_audioSource;
	public List<FotterButton> m_listButton = new List<FotterButton>();
	public float m_buttonFadeTime = 0.2f;

	private float m_alpha;

	private void Awake()
	{
		// Default looks; the Center slot starts with the bookmark-off icon.
		SetImage(EnumFotterButtonType.Back, EnumUIType.Back);
		SetImage(EnumFotterButtonType.Rewind, EnumUIType.Rewind);
		SetImage(EnumFotterButtonType.Skip, EnumUIType.Skip);
		SetImage(EnumFotterButtonType.Center, EnumUIType.BookmarkOff);
	}

	/// <summary>
	/// ボタンのイベント設定（null のボタンは無効）
	/// </summary>
	/// <param name="isImmediate_">見た目をすぐ変えるか（false ならフェード）</param>
	public void SetEvent(UnityAction back_, UnityAction rewind_, UnityAction skip_, UnityAction bookmark_, bool isImmediate_)
	{
		// Actions are matched to buttons by position in this array.
		UnityAction[] actions = { back_, rewind_, skip_, bookmark_ };
		for (int i = 0; i < m_listButton.Count; i++)
		{
			FotterButton button = m_listButton[i];
			// A null action removes all listeners, makes the button non-interactable and dims it
			// to DISABLE_ALPHA.
			if (actions[i] != null)
			{
				button.m_button.ResetTapEvent(actions[i]);
			}
			else
			{
				button.m_button.onClick.RemoveAllListeners();
			}
			button.m_button.interactable = (actions[i] != null);

			float alpha = (actions[i] != null) ? UtilityFade.ALPHA_MAX : DISABLE_ALPHA;
			// Coroutines cannot start on an inactive object, so an inactive footer sets the alpha
			// at once.
			if (isImmediate_ || !gameObject.activeInHierarchy)
			{
				button.m_group.alpha = alpha;
			}
			else
			{
				StartCoroutine(UpdateButtonAlpha(button.m_group, alpha));
			}
		}
	}

	/// <summary>
	/// Lerps from the current alpha to the target over m_buttonFadeTime. Lerp clamps once frame
	/// passes the fade time, and the final assignment lands exactly on the target; a fade time of 0
	/// skips the loop.
	/// </summary>
	private IEnumerator UpdateButtonAlpha(CanvasGroup group_, float alpha_)
	{
		float start = group_.alpha;
		float frame = 0f;
		while (frame < m_buttonFadeTime)
		{
			frame += Time.deltaTime;
			group_.alpha = Mathf.Lerp(start, alpha_, frame / m_buttonFadeTime);
			yield return 0;
		}
		group_.alpha = alpha_;
	}

	/// <summary>
	/// ボタンにイベントを追加（ボタンは有効になる）
	/// </summary>
	public void AddEvent(int index_, UnityAction action_)
	{
		// Adds to the existing listeners instead of replacing them, and enables the slot at once
		// without a fade.
		m_listButton[index_].m_button.onClick.AddListener(action_);
		m_listButton[index_].m_button.interactable = true;
		m_listButton[index_].m_group.alpha = UtilityFade.ALPHA_MAX;
	}

	/// <summary>
	/// ボタンの見た目（アイコンとラベル）
	/// </summary>
	public void SetImage(EnumFotterButtonType buttonType_, EnumUIType type_)
	{
		SetImage((int)buttonType_, type_);
	}

	/// <summary>
	/// ボタンの見た目（アイコンとラベル）
	/// </summary>
	public void SetImage(int index_, EnumUIType type_)
	{
		FotterButton button = m_listButton[index_];
		button.m_type = type_;
		// Both names come from the enum value: BookmarkOn loads Textures/Texture_FotterBookmarkOn
		// and uses the label key FOTTER_BOOKMARKON.
		button.m_imageIcon.sprite = Resources.Load<Sprite>("Textures/Texture_Fotter" + type_.ToString());
		button.m_textLabel.text = m_masterData.GetLungaugeText(GetLabel(type_), LocalSaveData.GetNowLanguage());
	}

	private string GetLabel(EnumUIType type_)
	{
		return "FOTTER_" + type_.ToString().ToUpper();
	}

	/// <summary>
	/// ラベルを言語に合わせる
	/// </summary>
	public void UpdateFotterTextLocalize(ScenarioManager.LanguageType language_)
	{
		foreach (FotterButton button in m_listButton)
		{
			button.m_textLabel.text = m_masterData.GetLungaugeText(GetLabel(button.m_type), language_);
		}
	}

	/// <summary>
	/// タップの有効無効
	/// </summary>
	public void SetEnable(bool isEnable_)
	{
		// Turning off blocksRaycasts as well lets taps pass through the footer.
		m_group.interactable = isEnable_;
		m_group.blocksRaycasts = isEnable_;
	}

	/// <summary>
	/// 透明度
	/// </summary>
	public void SetAlpha(float alpha_)
	{
		m_group.alpha = alpha_;
	}

	/// <summary>
	/// フェード
	/// </summary>
	public IEnumerator Fade(UtilityFade.FadeType fadeType_, float fadeTime_)
	{
		// Starts from the current group alpha, so a fade begun partway continues from there. The
		// end value is set after the loop because UpdateAlpha returning true skips the assignment
		// inside it.
		m_alpha = m_group.alpha;
		while (!UtilityFade.UpdateAlpha(fadeType_, fadeTime_, ref m_alpha))
		{
			m_group.alpha = m_alpha;
			yield return 0;
		}
		m_group.alpha = (fadeType_ == UtilityFade.FadeType.FADE_IN) ? UtilityFade.ALPHA_MAX : UtilityFade.ALPHA_MIN;
	}
}
