/*
 * Builds static tables of per-language subtitle text and voice file names keyed by an integer id.
 * LoadScenarioFile fills them from a scenario text resource, and LoadSystemVoice fills them from
 * launch-voice master data. GetText and GetVoiceFilename search the scenario tables first and then
 * the system tables, so a scenario id hides any system entry with the same number. The tables are
 * static and shared by every caller, and only LoadSystemVoice clears anything, and only its own
 * two tables.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuBookmarkTextLoad
{
	/// <summary>
	/// テキストデータ
	/// </summary>
	private static Dictionary< int, Dictionary< ScenarioManager.LanguageType, string > > m_dictionaryText = new Dictionary< int, Dictionary< ScenarioManager.LanguageType, string > >() ;

	/// <summary>
	/// ボイスファイル名
	/// </summary>
	private static Dictionary< int, string > m_dictionaryVoiceFilename = new Dictionary< int, string >();

	/// <summary>
	/// システムボイステキストデータ
	/// </summary>
	private static Dictionary< int, Dictionary< ScenarioManager.LanguageType, string > > m_dicSystemVoiceText = new Dictionary< int, Dictionary< ScenarioManager.LanguageType, string > >() ;

	/// <summary>
	/// システムボイスファイル名
	/// </summary>
	private static Dictionary< int, string > m_dicSystemVoiceFilename = new Dictionary< int, string >();

	/// <summary>
	/// ScenarioFile.txtの読み込み
	/// </summary>
	public static void LoadScenarioFile( string filename_ )
	{
		//資料の読み込み
		TextAsset textAssetScenario = Resources.Load( "Texts/" + filename_, typeof(TextAsset) ) as TextAsset;
		string[] readText = textAssetScenario.text.Split( '\n' );

		//読み込んだ行
		int loadCount = 1;

		//シナリオファイルから読み込んだ行数
		int fileScenarioLineIndex = 0;

		foreach (string loadText in readText) {

			//読み込んだ行数の加算数
			fileScenarioLineIndex++;

			//比較文の作成
			string str = loadText;

			//----------行の文章から不要な文字列の削除----------//
			// コメント削除
			if (str.Contains ("//"))
				str = str.Substring (0, str.IndexOf ("//"));
			// 改行、タブ削除
			if (str.Contains ("\t"))
				str = str.Replace ("\t", string.Empty);
			// Splitting on '\n' leaves a \r at the end of each line of a CRLF file; removing it
			// keeps it out of the stored text.
			if (str.Contains ("\r") || str.Contains (System.Environment.NewLine))
			{
				str = str.Replace ("\r", string.Empty);
				str = str.Replace (System.Environment.NewLine, string.Empty);
			}
			//-------------------------------------------//


			//空欄の所は、処理せず飛ばす
			if( string.IsNullOrEmpty( str ) ||
				str.StartsWith( "variable::" ) )
			{
				continue;
			}

			// Only these two commands store data, but every line that survives the skip still
			// advances loadCount below.
			if( str.Contains( ">>PlayVoice(" ) )
			{
				//ボイスとテキストの読み込み
				LoadCommandVoiceText( str, ">>PlayVoice(", loadCount, fileScenarioLineIndex );
			}
			else if( str.Contains( ">>PlayActionYesNo(" ) )
			{
				//ボイスとテキストの読み込み
				LoadCommandVoiceText( str, ">>PlayActionYesNo(", loadCount, fileScenarioLineIndex );
			}
			loadCount++;
		}
	}

	/// <summary>
	/// ボイスとテキストの読み込み
	/// </summary>
	private static void LoadCommandVoiceText( string commandText_, string commandName_, int lineIndex_, int fileLineIndex_ )
	{
		//辞書に無かった場合のみ
		if( !m_dictionaryText.ContainsKey( lineIndex_ ) )
		{
			//取り出したい文字列を抜く２
			string[] splitLanguage = commandText_.Split( new string[]{ "\",\"", "\"" }, System.StringSplitOptions.None );

			//テキストがちゃんと分割されているか
			if( splitLanguage.Length < 5 )
			{
				// Because "," is listed before a lone quote, it wins where both match. A line like
				// >>PlayVoice(v01,"A","B","C","D") therefore splits into >>PlayVoice(v01, then A,
				// B, C, D, then ). Fewer than five pieces means the four texts are missing, and
				// nothing is stored for this id. An id already present is skipped entirely, so
				// loading another file keeps the earlier entries.
				Debug.LogError( "【スクリプトエラー】テキストの取得に失敗：ScenarioScript.txt " + fileLineIndex_ + "行目" );
				return;
			}

			//言語毎のテキストを入れる辞書
			Dictionary< ScenarioManager.LanguageType, string > dictionaryLanguage = new Dictionary< ScenarioManager.LanguageType, string >() ;

			// Pieces 1 to 4 are taken as Japanese, English, Traditional and Simplification in that
			// order; any other enum value gets no entry.
			foreach( ScenarioManager.LanguageType languageType in System.Enum.GetValues( typeof( ScenarioManager.LanguageType ) ) )
			{
				switch( languageType )
				{
				case ScenarioManager.LanguageType.Japanese:
					dictionaryLanguage.Add( languageType, splitLanguage[ 1 ] ) ;
					break;
				case ScenarioManager.LanguageType.English:
					dictionaryLanguage.Add( languageType, splitLanguage[ 2 ] ) ;
					break;
				case ScenarioManager.LanguageType.Traditional:
					dictionaryLanguage.Add( languageType, splitLanguage[ 3 ] ) ;
					break;
				case ScenarioManager.LanguageType.Simplification:
					dictionaryLanguage.Add( languageType, splitLanguage[ 4 ] ) ;
					break;
				}
			}

			//辞書型に保存
			m_dictionaryText.Add( lineIndex_, dictionaryLanguage ) ;

			//取り出したい文字列を抜く
			string[] split = splitLanguage[ 0 ].Split( new string[]{ commandName_, ","  }, System.StringSplitOptions.None );
			// Piece 0, for example >>PlayVoice(v01, splits on the command name and the comma into
			// an empty string, v01 and an empty string, so index 1 holds the voice file name.
			string filename = split[ 1 ];
			//空白かどうか
			if( string.IsNullOrEmpty( filename ) )
			{
				// An empty name is only logged; it is still stored for this id.
				Debug.LogError( "【スクリプトエラー】ボイスファイル名の取得に失敗：ScenarioScript.txt " + fileLineIndex_ + "行目" );
			}

			//辞書型に保存
			m_dictionaryVoiceFilename.Add( lineIndex_, filename );
		}
	}

	/// <summary>
	/// システムボイスの読み込み
	/// </summary>
	public static void LoadSystemVoice()
	{
		// Clearing first allows a reload; a repeated id within the master data would make Add
		// throw.
		m_dicSystemVoiceText.Clear();
		m_dicSystemVoiceFilename.Clear();

		MasterDataLaunchVoice masterData = MasterDataLaunchVoice.LoadMasterData();

		foreach( MasterDataLaunchVoiceInfo info in masterData.m_listLaunchVoice )
		{
			Dictionary< ScenarioManager.LanguageType, string > dicLanguage = new Dictionary<ScenarioManager.LanguageType, string>() ;
			dicLanguage.Add( ScenarioManager.LanguageType.Japanese, info.m_text ) ;
			dicLanguage.Add( ScenarioManager.LanguageType.English, info.m_textEnglish ) ;
			dicLanguage.Add( ScenarioManager.LanguageType.Traditional, info.m_textTraditional ) ;
			dicLanguage.Add( ScenarioManager.LanguageType.Simplification, info.m_textSimplification ) ;

			m_dicSystemVoiceText.Add( info.m_id, dicLanguage ) ;
			// The file name is keyed at id+1 while its text is keyed at id: for id 5, GetText(5)
			// gives the text and GetVoiceFilename(6) gives the file.
			m_dicSystemVoiceFilename.Add( info.m_id+1, info.m_filename ) ;
		}
	}
	
	/// <summary>
	/// テキストを取得
	/// </summary>
    public static string GetText( int lineIndex_ )
    {
		// Whichever table holds the id is copied and then indexed by the current language, which
		// must be one of its keys. An unknown id logs an error and yields an empty string.
		Dictionary< ScenarioManager.LanguageType, string > dictionaryLangauge = new Dictionary< ScenarioManager.LanguageType, string >() ;

		//シナリオボイスの処理
		if( m_dictionaryText.ContainsKey( lineIndex_ ) )
		{
			dictionaryLangauge = new Dictionary< ScenarioManager.LanguageType, string >( m_dictionaryText[ lineIndex_ ] ) ;
		}
		//システムボイスの処理
		else if( m_dicSystemVoiceText.ContainsKey( lineIndex_ ) )
		{
			dictionaryLangauge = new Dictionary<ScenarioManager.LanguageType, string>( m_dicSystemVoiceText[ lineIndex_ ] ) ;
		}
		else
		{
			Debug.LogError( "シナリオテキストの取得に失敗(データID)：" + lineIndex_ );
			return string.Empty;
		}

		return dictionaryLangauge[ LocalSaveData.GetNowLanguage() ];
    }

	/// <summary>
	/// ボイスファイル名の取得
	/// </summary>
    public static string GetVoiceFilename( int lineIndex_ )
    {
		//シナリオボイスの処理
		if( m_dictionaryVoiceFilename.ContainsKey( lineIndex_ ) )
		{
			return m_dictionaryVoiceFilename[ lineIndex_ ];
		}
		//システムボイスの処理
		else if( m_dicSystemVoiceFilename.ContainsKey( lineIndex_ ) )
		{
			return m_dicSystemVoiceFilename[ lineIndex_ ] ;
		}
		else
		{
			Debug.LogError( "ボイスファイル名の取得に失敗(データID)：" + lineIndex_ );
			return string.Empty;
		}
    }

	/// <summary>
	/// ボイスの数
	/// </summary>
	public static int GetVoiceCount
	{
		// Counts scenario voice entries only; system voices are not included.
		get{ return m_dictionaryVoiceFilename.Count; }
	}
}
