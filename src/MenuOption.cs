/*
 * Options panel built on MenuListButtonBase, whose Initialization refreshes every localized label
 * for the saved language. The vibration, volume, BGM and language handlers each change one
 * LocalSaveData field, save it and rewrite the matching button label. The help, licence and
 * staff-roll handlers fill the two scroll texts, fade the scroll overlay in while the option
 * buttons fade out, and point the footer's back button at OnTapBackButton. OnTapBackButton fades
 * the overlay out and points back at OnTapBack again, so the first back closes the overlay and the
 * second closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuOption : MenuListButtonBase
{
    //最大音量
    const int MAX_VOLUME = 10;

    //最小音量
    const int MIN_VOLUME = 1;

    //ボタンテキスト用フォーマット
    const string FORMAT_TEXT = "{0} [{1}]";

    //BGM種類の最大
    const int BGM_TYPE_MAX = 4;

	/// <summary>
	/// Supplies each button caption by key and language; labels are formatted as caption [value],
	/// so a voice volume of 7 shows its caption followed by [7].
	/// </summary>
	public MasterDataLocalizeText m_masterDataLocalize;

    //バイブレーション切り替えボタンのオブジェクト
    public Text m_optionVibrate;

    //ボイス音量切り替えボタンのオブジェクト
    public Text m_optionVoiceVolume;

    //効果音音量切り替えボタンのオブジェクト
    public Text m_optionSoundVolume;

    //BGM切り替えボタンのオブジェクト
    public Text m_optionBGM;

    public UnityEngine.UI.ScrollRect m_scrollRect;

    //スクロールテキスト親のルートオブジェクト
	public CanvasGroup m_groupScrollText;

	/// <summary>
	/// Two Text components share a long text: the licence is split between them, while help and
	/// staff roll use only the first and empty the second.
	/// </summary>
	public UnityEngine.UI.Text m_textScroll;
	public UnityEngine.UI.Text m_textScroll2;

	/// <summary>
	/// Faded opposite to the scroll overlay, so the option buttons disappear while a scroll text is
	/// shown.
	/// </summary>
	public CanvasGroup m_menuOptionButton;

    //使用テキストアセット
    public TextAsset m_textAssetLicence;
    public TextAsset m_textAssetStaffAll;

	public List< UtilityLocalizeText > m_listLocalizeText = new List<UtilityLocalizeText>();
	/// <summary>
	/// One help file per language, read by index 0 to 3 in Japanese, English, Traditional,
	/// Simplification order, so at least four entries are needed.
	/// </summary>
	public List< TextAsset > m_listTextAssetHelp = new List<TextAsset>();

    /// <summary>スクロールテキストフェード中の変数</summary>
    const float SCROLL_FADE_TIME = 0.3f ;
	/// <summary>
	/// Alpha of the scroll overlay; the option buttons get 1 minus this value.
	/// </summary>
	private float m_fadeAlpha = 0f;

	/// <summary>
    /// 初期化
    /// </summary>
    public override void Initialization()
    {
		// Reads the language once on open and passes it down, so every label matches the saved
		// settings each time the panel opens.
		UpdateLungaugeButtonText( LocalSaveData.GetNowLanguage() );
    }
	
	// <summary>
	// フェードイン終了時
	// </summary>
    public override void FadeInEnd()
    {
    }

	/// <summary>
    /// ボタンのテキスト更新処理
    /// </summary>
    private void UpdateLungaugeButtonText( ScenarioManager.LanguageType langaugeType_ )
    {
		// The static localized labels update first. The four value labels are rebuilt here because
		// each combines a caption with a live setting.
		foreach( UtilityLocalizeText text in m_listLocalizeText )
		{
			text.SetLungaugeText( langaugeType_ );
		}

		//バイブレーション
		m_optionVibrate.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_VIBRATE", langaugeType_ ), ( LocalSaveData.m_data.m_isVibrationEnable ) ? "ON" : "OFF" );

		//ボイス音量
		m_optionVoiceVolume.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_VOLUME_VOICE", langaugeType_ ), LocalSaveData.m_data.m_voiceVolume );

		//効果音音量
		m_optionSoundVolume.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_VOLUME_OTHER", langaugeType_ ), LocalSaveData.m_data.m_soundVolume );

		//BGM
        switch( LocalSaveData.m_data.m_bgmType )
        {
        // Only BGM types 1 to 3 show their number; 4, and any other value, shows a dash.
        case 1:
        case 2:
        case 3:
			m_optionBGM.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_BGM", langaugeType_ ), LocalSaveData.m_data.m_bgmType );
            break;
        default:
			m_optionBGM.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_BGM", langaugeType_ ), "-" );
            break;
        }
    }

	/// <summary>
    /// バイブレーション切り替え
    /// </summary>
    public void OnTapVibrate()
    {
        //ON OFF切り替え
        LocalSaveData.m_data.m_isVibrationEnable = !LocalSaveData.m_data.m_isVibrationEnable;

        // Each handler saves right after changing its setting, then rewrites only its own label in
        // the current language.
        LocalSaveData.Save();

		//バイブレーション
		m_optionVibrate.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_VIBRATE", LocalSaveData.GetNowLanguage() ), ( LocalSaveData.m_data.m_isVibrationEnable ) ? "ON" : "OFF" );
    }

	/// <summary>
    /// ボイス音量切り替え
    /// </summary>
    public void OnTapVoiceVolume()
    {
        //1-10の間で音量一つずつ上げて1になったら1-10の連続
        LocalSaveData.m_data.m_voiceVolume++;
        // Values wrap from 10 back to 1: 9 becomes 10, while 10 becomes 11 and resets to 1. A
        // stored 0 becomes 1 on the next tap.
        if( LocalSaveData.m_data.m_voiceVolume > MAX_VOLUME )
        {
            LocalSaveData.m_data.m_voiceVolume = MIN_VOLUME;
        }

        LocalSaveData.Save();

		//ボイス音量
		m_optionVoiceVolume.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_VOLUME_VOICE", LocalSaveData.GetNowLanguage() ), LocalSaveData.m_data.m_voiceVolume );
    }

	/// <summary>
    /// 効果音音量切り替え
    /// </summary>
    public void OnTapSoundVolume()
    {
        //1-10の間で音量一つずつ上げて1になったら1-10の連続
        LocalSaveData.m_data.m_soundVolume++;
        if( LocalSaveData.m_data.m_soundVolume > MAX_VOLUME )
        {
            LocalSaveData.m_data.m_soundVolume = MIN_VOLUME;
        }

        LocalSaveData.Save();

		//効果音音量
		m_optionSoundVolume.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_VOLUME_OTHER", LocalSaveData.GetNowLanguage() ), LocalSaveData.m_data.m_soundVolume );
    }

	/// <summary>
    /// BGM切り替え
    /// </summary>
    public void OnTapBGM()
    {
        //1-4の切り替え
        LocalSaveData.m_data.m_bgmType++;
        // Cycles 1 to 4: 3 becomes 4, shown as a dash, and 4 becomes 5, which resets to 1.
        if( LocalSaveData.m_data.m_bgmType > BGM_TYPE_MAX )
        {
            LocalSaveData.m_data.m_bgmType = 1;
        }

        LocalSaveData.Save();
        // Music is requested only after the new type has been stored and saved.
        BaseSingleton<SoundManager>.Instance.PlayBgm();
        
        ScenarioManager.LanguageType langaugeType = LocalSaveData.GetNowLanguage();

        //BGM状態で文字取得
        switch( LocalSaveData.m_data.m_bgmType )
        {
        case 1:
        case 2:
        case 3:
			m_optionBGM.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_BGM", langaugeType ), LocalSaveData.m_data.m_bgmType.ToString() );
            break;
        default:
			m_optionBGM.text = string.Format( FORMAT_TEXT, m_masterDataLocalize.GetLungaugeText( "OPTION_BGM", langaugeType ), "-" );
            break;
        }
    }
    
    /// <summary>
    /// Cycles Japanese, English, Traditional, Simplification and back to Japanese, storing the enum
    /// name as a string. The footer and this panel's labels receive the new value directly rather
    /// than reading it back.
    /// </summary>
    public void OnTapLungauge()
    {
		ScenarioManager.LanguageType langaugeType = LocalSaveData.GetNowLanguage() ;

		//4言語を切り替える
		switch( langaugeType )
		{
		case ScenarioManager.LanguageType.Japanese:
			LocalSaveData.m_data.m_langauge = ScenarioManager.LanguageType.English.ToString() ;
			langaugeType = ScenarioManager.LanguageType.English ;
			break;
		case ScenarioManager.LanguageType.English:
			LocalSaveData.m_data.m_langauge = ScenarioManager.LanguageType.Traditional.ToString() ;
			langaugeType = ScenarioManager.LanguageType.Traditional ;
			break;
		case ScenarioManager.LanguageType.Traditional:
			LocalSaveData.m_data.m_langauge = ScenarioManager.LanguageType.Simplification.ToString() ;
			langaugeType = ScenarioManager.LanguageType.Simplification ;
			break;
		case ScenarioManager.LanguageType.Simplification:
			LocalSaveData.m_data.m_langauge = ScenarioManager.LanguageType.Japanese.ToString() ;
			langaugeType = ScenarioManager.LanguageType.Japanese ;
			break;
		}

		//保存と設定
        LocalSaveData.Save();
		BaseSingleton<Fotter>.Instance.UpdateFotterTextLocalize( langaugeType ) ;
		UpdateLungaugeButtonText( langaugeType ) ;
    }

    //ヘルプを表示
    public void OnTapHelp()
    {

		// Picks the help file for the current language; the second Text is emptied so only the
		// first shows.
		switch( LocalSaveData.GetNowLanguage() )
		{
		case ScenarioManager.LanguageType.Japanese:
			SetScrollText( ref m_textScroll, m_listTextAssetHelp[ 0 ].text, BaseSingleton<MenuManager>.Instance.m_masterData.FONT_SIZE_HELP, TextAnchor.UpperLeft ) ;
			m_textScroll.text = m_listTextAssetHelp[ 0 ].text ;
			break;
		case ScenarioManager.LanguageType.English:
			SetScrollText( ref m_textScroll, m_listTextAssetHelp[ 1 ].text, BaseSingleton<MenuManager>.Instance.m_masterData.FONT_SIZE_HELP, TextAnchor.UpperLeft ) ;
			m_textScroll.text = m_listTextAssetHelp[ 1 ].text ;
			break;
		case ScenarioManager.LanguageType.Traditional:
			SetScrollText( ref m_textScroll, m_listTextAssetHelp[ 2 ].text, BaseSingleton<MenuManager>.Instance.m_masterData.FONT_SIZE_HELP, TextAnchor.UpperLeft ) ;
			m_textScroll.text = m_listTextAssetHelp[ 2 ].text ;
			break;
		case ScenarioManager.LanguageType.Simplification:
			SetScrollText( ref m_textScroll, m_listTextAssetHelp[ 3 ].text, BaseSingleton<MenuManager>.Instance.m_masterData.FONT_SIZE_HELP, TextAnchor.UpperLeft ) ;
			m_textScroll.text = m_listTextAssetHelp[ 3 ].text ;
			break;
		}

		SetScrollText( ref m_textScroll2, string.Empty, BaseSingleton<MenuManager>.Instance.m_masterData.FONT_SIZE_HELP, TextAnchor.UpperLeft ) ;

        BaseSingleton<SceneManager>.Instance.StartNoiceTransition(false);

        //SE再生
        BaseSingleton<SoundManager>.Instance.PlaySe( DefineSeName.SeID.Decision, true ) ;

        // Fade disables the footer until it finishes; the back binding set next takes effect once
        // the footer is enabled again.
        StartCoroutine( Fade( UtilityFade.FadeType.FADE_IN ) );

		//戻るボタンを後で戻す
		BaseSingleton<Fotter>.Instance.SetEvent( OnTapBackButton, null, null, null, true );
    }

    //ライセンスを表示
    public void OnTapLicence()
    {
		string[] split = m_textAssetLicence.text.Split( '\n' ) ;

		int splitCount = split.Length ;
		string firstHalf = string.Empty ;
		string secondHalf = string.Empty ;

		for( int i = 0; i < splitCount; i++ )
		{
			if( i < splitCount / 2 )
			{
				firstHalf += split[ i ] + "\n" ;
			}
			else
			{
				secondHalf += split[ i ] + "\n" ;
			}
		}

		SetScrollText( ref m_textScroll, firstHalf, BaseSingleton<MenuManager>.Instance.m_masterData.FONT_SIZE_LICENCE, TextAnchor.UpperLeft ) ;
		SetScrollText( ref m_textScroll2, secondHalf, BaseSingleton<MenuManager>.Instance.m_masterData.FONT_SIZE_LICENCE, TextAnchor.UpperLeft ) ;

        BaseSingleton<SceneManager>.Instance.StartNoiceTransition( false ) ;

        //SE再生
        BaseSingleton<SoundManager>.Instance.PlaySe( DefineSeName.SeID.Decision, true ) ;

        StartCoroutine( Fade( UtilityFade.FadeType.FADE_IN ) );

		//戻るボタンを後で戻す
		BaseSingleton<Fotter>.Instance.SetEvent( OnTapBackButton, null, null, null, true );
    }


    //スタッフロールを表示
    public void OnTapStaffRoll()
    {
		// The staff roll is centred, unlike help and licence, and uses its own font size.
		SetScrollText( ref m_textScroll, m_textAssetStaffAll.text, BaseSingleton<MenuManager>.Instance.m_masterData.FONT_SIZE_CREDIT, TextAnchor.UpperCenter ) ;
		SetScrollText( ref m_textScroll2, string.Empty, BaseSingleton<MenuManager>.Instance.m_masterData.FONT_SIZE_CREDIT, TextAnchor.UpperCenter ) ;

        BaseSingleton<SceneManager>.Instance.StartNoiceTransition( false ) ;

        //SE再生
        BaseSingleton<SoundManager>.Instance.PlaySe( DefineSeName.SeID.Decision, true ) ;

        StartCoroutine( Fade( UtilityFade.FadeType.FADE_IN ) );

		//戻るボタンを後で戻す
		BaseSingleton<Fotter>.Instance.SetEvent( OnTapBackButton, null, null, null, true );
    }

	/// <summary>
	/// テキストのサイズ、アラインメント、テキスト内容設定
	/// </summary>
	private void SetScrollText( ref UnityEngine.UI.Text scrollText_, string text_, int fontSize_, TextAnchor alignment_ )
	{
		scrollText_.fontSize = fontSize_ ;                    //フォントサイズ
		scrollText_.alignment = alignment_ ;                 //表示位置
		scrollText_.text = text_ ;                //読み込んだファイルのデータを表示
		// Height is set from preferredHeight after the text and font size are assigned, since that
		// value depends on both. The taller rect lets the ScrollRect scroll through the whole
		// text.
		scrollText_.rectTransform.sizeDelta = new Vector2( scrollText_.rectTransform.sizeDelta.x, scrollText_.preferredHeight ) ;       //文章量に応じてサイズ拡張
	}

    //フェードイン・アウト処理
    IEnumerator Fade( UtilityFade.FadeType fadeType_ )
    {
        //フッターを無効化
        BaseSingleton<Fotter>.Instance.SetEnable( false ) ;

        m_groupScrollText.gameObject.SetActive( true ) ;

        if( fadeType_ == UtilityFade.FadeType.FADE_IN )
        {
            // A verticalNormalizedPosition of 1 is the top, so each newly opened text starts at
            // its beginning.
            m_scrollRect.verticalNormalizedPosition = 1.0f;
        }

        //フェード
        m_fadeAlpha = ( fadeType_ == UtilityFade.FadeType.FADE_IN ) ? 0f : 1f ;
        m_groupScrollText.alpha = m_fadeAlpha;
		m_menuOptionButton.alpha = 1f - m_fadeAlpha ;
        while( !UtilityFade.UpdateAlpha( fadeType_, SCROLL_FADE_TIME, ref m_fadeAlpha, 1f, 0f ) )
        {
            m_groupScrollText.alpha = m_fadeAlpha;
			m_menuOptionButton.alpha = 1f - m_fadeAlpha ;
            yield return 0;
        }

        // Snaps to the exact end value after the loop; the overlay is deactivated only on
        // fade-out, once it is fully transparent.
        m_fadeAlpha = ( fadeType_ == UtilityFade.FadeType.FADE_OUT ) ? 0f : 1f ;
        m_groupScrollText.alpha = m_fadeAlpha;
		m_menuOptionButton.alpha = 1f - m_fadeAlpha ;

        if( fadeType_ == UtilityFade.FadeType.FADE_OUT )
        {
            m_groupScrollText.gameObject.SetActive( false ) ;
        }

        BaseSingleton<Fotter>.Instance.SetEnable( true ) ;
    }

    public void OnTapBackButton()
    {
        BaseSingleton<SceneManager>.Instance.StartNoiceTransition( false ) ;

        //SE再生
        BaseSingleton<SoundManager>.Instance.PlaySe( DefineSeName.SeID.Cancel, true ) ;

        StartCoroutine( Fade( UtilityFade.FadeType.FADE_OUT ) );

        // Back now closes the whole panel again through the base class's OnTapBack.
        BaseSingleton<Fotter>.Instance.SetEvent( OnTapBack, null, null, null, true );
    }
}
