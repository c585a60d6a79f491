/*=============================================================================
 * ScenarioManager.cs
 *============================================================================*/
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/*==============================================================================
 *	ScenarioManager
 *===========================================================================*/
public class ScenarioManager : BaseSingleton<ScenarioManager>
{
	//-----------------------------------------------------------------------
	//variable definition region:

	public enum LanguageType
	{
		/// <summary>
		/// The values are spaced by two rather than consecutive, and End comes out as 8. They key
		/// the per-scenario text dictionary.
		/// </summary>
		Japanese	= 1,
		English		= 3,
		Traditional	= 5,
		Simplification = 7,
		End,
	}

    /// <summary>
    /// Seconds allowed for a second skip tap. UpdateSkipFrame clears the tap count once this much
    /// time has passed since taps began.
    /// </summary>
    private const float SKIP_MULTI_TAP_FRAME = 0.3f;

	/// <summary>
	/// Holds every kept script line except variable lines, in file order. Label values in
	/// m_dictionaryLabel are an index in this list plus one, because labelCounter starts at 1.
	/// </summary>
	private List<string>	m_listCommand			= new List<string>();
	public List<string>		m_textList				= new List<string>();

	// シナリオ番号とテキストを保存する辞書.
	public Dictionary<int,Dictionary<LanguageType,string>>	m_dictionaryText	= new Dictionary<int,Dictionary<LanguageType,string>>();
	// フラグを保存する辞書.
	public Dictionary<string,int>							m_dictionaryFlag	= new Dictionary<string,int>();
	// ラベルを保存する辞書.
	public Dictionary<string,int>							m_dictionaryLabel	= new Dictionary<string, int>();
	// YES/NOの分岐結果を保存する辞書.
	private Dictionary<string,string>						m_dictionaryYesNoResult	= new Dictionary<string, string>();
	// フラグの更新記録を保存する辞書.
	public Dictionary<int,List<LocalSaveData.SaveDataScenarioFlagInfo>>	m_dictionaryFlagLog	= new Dictionary<int, List<LocalSaveData.SaveDataScenarioFlagInfo>>();

	// ルートDで使用することが出来る。
	// 多重にタップすると、シナリオにあるVertのセリフが変わる.
	public bool				m_isStartMultipleTapRouteD			{ get; private set; }	

	/// <summary>
	/// First line of the active route. Rewinding is refused at or before this index, and the rewind
	/// button is hidden there.
	/// </summary>
	private int				m_scenarioFirstIndex;
	public int				m_scenarioIndex;

	public ScenarioActionSunMoonFlag.EnumSouMoonFlag	m_selectIconViewFlag;

	public bool				m_isScenarioEnd;
	public bool				m_footerButtonTapNow;

	// シナリオ巻き戻しボタンを押したか.
	public bool				m_isRewind;

	// シナリオスキップをしてるか.
	public bool				m_isSkip;
	// シナリオスキップタップ回数.
	public int				m_skipTapCount;
	// シナリオスキップ時にシナリオを送らない間隔時間.
	public float			m_doubleSkipFrame;
	// しおりポイントを更新するために、indexの更新を検知.
	private int				m_beforeScenarioIndex;

	// ポーズ中か.
	public bool				m_isPause;

	// プレイ時間.
	// 規定時間を超えると、DLポップアップを表示.
	private float			m_playTime;

	// ネット通信のエラー状態.
	private bool			m_isConnectionError;

	// シナリオ本編とプレイアブルの切り替えを行ったか.
	public bool				m_isChangeRouteD;

	//-----------------------------------------------------------------------
	//function definition region:

	// 初期化
	public void Initialization()
	{
		// Must run before LoadScenarioFile: it empties every collection and takes both indices
		// from save data, which LoadScenarioFile may then replace when it finds the route label.
		m_listCommand.Clear();
		m_textList.Clear();
		m_dictionaryText.Clear();
		m_dictionaryFlag.Clear();
		m_dictionaryLabel.Clear();
		m_dictionaryYesNoResult.Clear();
		m_dictionaryFlagLog.Clear();
		m_beforeScenarioIndex = 0;
		m_scenarioFirstIndex = LocalSaveData.m_data.m_nowScenarioIndex;
		m_scenarioIndex = LocalSaveData.m_data.m_nowScenarioIndex;
		m_selectIconViewFlag = ScenarioActionSunMoonFlag.EnumSouMoonFlag.None;
		m_footerButtonTapNow = false;
		m_isScenarioEnd = false;
		m_isRewind = false;
		m_isSkip = false;
		m_skipTapCount = 0;
		m_doubleSkipFrame = 0f;
		m_isPause = false;
		m_playTime = 0f;
		m_isConnectionError = false;

		m_isStartMultipleTapRouteD = false;
		// Voices return to the ABC set here; LoadScenarioFile switches to DEF for routes D, E and
		// F.
		ScenarioGroan.Instance.m_voiceType = ScenarioGroan.GroanVoiceType.TypeABC;
	}

	public void LoadScenarioFile( string filename_ )
	{
		// Loaded from a Resources/Texts path and split on '\n' only, so CRLF files leave a '\r'
		// that is stripped below.
		TextAsset textAsset = Resources.Load( "Texts/" + filename_, typeof( TextAsset ) ) as TextAsset;
		// 改行でテキストを区切ってリストに追加
		string[] list = textAsset.text.Split( '\n' );

		List<LocalSaveData.SaveDataScenarioFlagInfo> listDefaultFlag = new List<LocalSaveData.SaveDataScenarioFlagInfo>();

		int labelCounter = 1;

		// 取り出したテキストを順次処理
		foreach ( string str in list )
		{
			string strLine = str;
			// '//'以下はコメントなのでスルー
			if ( strLine.Contains("//") )
			{
				// Everything after the first // is cut, including any text that follows it on the
				// same line.
				strLine = strLine.Substring( 0, strLine.IndexOf("//") );
			}
			// タブをスルー
			if ( strLine.Contains("\t") )
			{
				strLine = strLine.Replace( "\t", string.Empty );
			}
			// 改行記号を空文字に置換.
			if ( strLine.Contains("\r") || strLine.Contains(System.Environment.NewLine) )
			{
				strLine = strLine.Replace( "\r", string.Empty );
				strLine = strLine.Replace( System.Environment.NewLine, string.Empty );
			}

			// Blank and comment-only lines are dropped before counting, so they never shift
			// command indices or label values.
			if( string.IsNullOrEmpty(strLine) == true )
			{
				continue;
			}

			// フラグ情報
			if ( strLine.StartsWith( "variable::" ) )
			{
				// "variable::hoge=1" という文字列から "=" で区切って "variable::" を除いた "hoge" をKeyに1を代入
				string[] arraySplit = strLine.Split( new string[]{ "variable::", "=" }, System.StringSplitOptions.None );
				// For "variable::hoge=1" the split yields "", "hoge" and "1", so the name is at
				// [1] and the value at [2].
				string name = arraySplit[1];
				int value = int.Parse( arraySplit[2] );
				bool isRegist = false;
				// A value already in save data overrides the file default. The loop visits every
				// saved entry, so a later duplicate name wins.
				foreach ( LocalSaveData.SaveDataScenarioFlagInfo sdsf in LocalSaveData.m_data.m_listScenarioFlag )
				{
					if ( name == sdsf.m_name )
					{
						isRegist = true;
						if ( m_dictionaryFlag.ContainsKey( name ) )
						{
							m_dictionaryFlag[ name ] = sdsf.m_value;
						}
						else
						{
							m_dictionaryFlag.Add( name, sdsf.m_value );
						}
					}
				}
				// Flags seen for the first time are appended to save data with the file default.
				if ( isRegist == false )
				{
					LocalSaveData.SaveDataScenarioFlagInfo info = new LocalSaveData.SaveDataScenarioFlagInfo( name, value );
					LocalSaveData.m_data.m_listScenarioFlag.Add( info );
				}
				if ( m_dictionaryFlag.ContainsKey( name ) == false )
				{
					m_dictionaryFlag.Add( name, value );
				}
				// The file defaults, not the saved values, go into flag log entry 0. Variable
				// lines never reach m_listCommand and never advance labelCounter.
				listDefaultFlag.Add( new LocalSaveData.SaveDataScenarioFlagInfo( name, value ) );
			}
			// ラベル情報.
			else
			{
				// ラベル記録
				if ( strLine.StartsWith( "::" ) )
				{
					// "::NAME" splits into "" and "NAME". The stored value is this line's index
					// plus one.
					string[] split = strLine.Split( new string[]{ "::" }, System.StringSplitOptions.None );
					string labelName = split[1];
					if ( m_dictionaryLabel.ContainsKey( labelName ) )
					{
						// A duplicate label keeps its first position; the later one only logs an
						// error.
						Debug.LogError( "スクリプトエラー：ラベル重複定義：" + labelName );
					}
					else
					{
						m_dictionaryLabel.Add( labelName, labelCounter );
					}

					// 現在読み込んでいるルートのラベルを判別.
					if ( strLine.Contains( "::ROUTE_" ) )
					{
						// "::ROUTE_D" becomes "D" for comparison with the requested route label.
						string routeName = strLine.Replace( "ROUTE_", string.Empty ).Replace( "::", string.Empty );
						if ( SceneManager.Instance.m_routeLabel == routeName )
						{
							// labelCounter is the label's index plus one, so play starts on the
							// line after the label and the first index is one past that. For
							// example, a label at index 9 gives a start of 10 and a first index of
							// 11.
							m_scenarioFirstIndex = labelCounter + 1;
							m_scenarioIndex = labelCounter;

							// ルート変更の判別
							if ( SceneManager.Instance.m_routeLabel.Contains( "D" )
								|| SceneManager.Instance.m_routeLabel.Contains( "E" )
								|| SceneManager.Instance.m_routeLabel.Contains( "F" ) )
							{
								// Routes whose label contains D, E or F mark the route change and
								// switch the groan voices to the DEF set.
								m_isChangeRouteD = true;
								ScenarioGroan.Instance.m_voiceType = ScenarioGroan.GroanVoiceType.TypeDEF;
							}
						}
					}
				}

				m_listCommand.Add( strLine );
				labelCounter++;
			}
		}

		// Entry 0 holds the file defaults. Add throws if key 0 already exists, so Initialization
		// must have cleared the log.
		m_dictionaryFlagLog.Add( 0, listDefaultFlag );

		// ルートDの多重タップ変更.
		for ( int i = m_scenarioFirstIndex; i >= 0; i-- )
		{
			string str = m_listCommand[ i ];
			if ( str.Contains( "StartMultipleTapChangeRouteD" ) )
			{
				m_isStartMultipleTapRouteD = true;
				break;
			}
			else if ( str.Contains( "::ROUTE_" ) )
			{
				break;
			}
		}
	}

	// プレイ時間更新.
	public IEnumerator UpdatePlayTime()
	{
		// Play time accumulates only up to the unlock time and then the coroutine ends.
		// UpdateScenario tests the same threshold.
		while(true)
		{
			// 連続起動規定時間超えたらdeltatimeの更新をしなくする.
			if( m_playTime < ScenarioUnlock.GetUnlockTime() )
			{
				m_playTime += Time.deltaTime;
			}
			else
			{
				yield break;
			}
			yield return 0;
		}
	}

	// Skipタップ規定時間が経過したか確認.
	public IEnumerator UpdateSkipFrame()
	{
		while ( true )
		{
            // The window timer runs only while a skip tap is pending. After 0.3 s, both the count
            // and the timer reset, so two taps must fall inside that span.
            if (m_skipTapCount > 0)
            {
                m_doubleSkipFrame += Time.deltaTime;
            }
            if ( m_doubleSkipFrame >= SKIP_MULTI_TAP_FRAME )
            {
                m_skipTapCount = 0;
                m_doubleSkipFrame = 0f;
            }

            // Ends together with the scenario loop.
            if( m_isScenarioEnd )
            {
            	yield break;
            }
            yield return 0;
        }
    }

	// シナリオ管理.
	public IEnumerator UpdateScenario()
	{
		while ( true )
		{
			// 連続起動DL反映.
			if( m_playTime >= ScenarioUnlock.GetUnlockTime()
				&& m_isConnectionError == false )
			{
				// Once play time reaches the unlock time, the unlock prefab is created under
				// Canvas. m_isConnectionError then latches, so the prefab is created once and
				// OnTapBack will reset the index.
				BaseSingleton<ScenarioUnlock>.CreatePrefabInstance(
					DefinePrefabPath.GetPath( DefinePrefabPath.PrefabID.ScenarioUnlock ),
					false,
					GameObject.Find( "Canvas" ).transform );
				m_isConnectionError = true;
			}
			if( m_isPause )
			{
				// A pause holds the loop here before any command is read.
				while( m_isPause )
				{
					yield return 0;
				}
			}
			// Negative indices are clamped to the first command.
			if ( m_scenarioIndex < 0 )
			{
				m_scenarioIndex = 0;
			}
			string commandText = m_listCommand[ m_scenarioIndex ];
			// コマンド部分と引数を分割
			string[] arraySplit = commandText.Split( new string[]{ ">>", "(" }, System.StringSplitOptions.None );
			// ">>PlayVoice(args)" splits into "", "PlayVoice" and "args)", so the key is [1];
			// label lines use "::" as their key.
			string commandKey = commandText.StartsWith( "::" ) ? "::" : arraySplit[1];
			// Rewind and skip flags are cleared on every step, so only taps made during the
			// current command's coroutine take effect.
			m_isRewind = false;
			m_isSkip = false;

			// しおり状態更新.
			UpdateBookmarkIcon();

			// 音声再生以外の処理はポーズしておく.
			ScenarioGroan.Instance.UpdatePause( true );

			switch ( commandKey )
			{
				case "PlayVoice":
					{
						ScenarioGroan.Instance.UpdatePause( false );

						// The position is saved before the voice plays, so a resumed session
						// restarts at this line.
						LocalSaveData.m_data.m_nowScenarioIndex = m_scenarioIndex;
						LocalSaveData.Save();

						yield return StartCoroutine( ScenarioEvent.PlayVoice( commandText, m_scenarioIndex ) );

						// A rewind tap during the voice moves back through CaluculationRewind;
						// otherwise play moves to the next line.
						if ( m_isRewind )
						{
							CaluculationRewind();
						}
						else
						{
							m_scenarioIndex += 1;
						}

						// Two skip taps within the window jump ahead through CaluculationSkip, and
						// the counter and timer are cleared afterward.
						if ( m_skipTapCount >= 2 )
						{
							CaluculationSkip();
							m_skipTapCount = 0;
							m_doubleSkipFrame = 0f;
						}
						// Clearing this lets the footer accept one more rewind or skip tap.
						m_footerButtonTapNow = false;
					}
					break;
				case "GoToLabel":
					{
						// This loop does not advance the index for GoToLabel, BranchLabel or
						// BranchRoot, unlike most other commands.
						ScenarioEvent.GoToLabel( commandText );
					}
					break;
				case "BranchLabel":
					{
						ScenarioEvent.BranchLabel( commandText.Replace( " ", string.Empty ) );
					}
					break;
				case "BranchRoot":
					{
						ScenarioEvent.BranchRoot( commandText.Replace( " ", string.Empty ) );
					}
					break;
				case "SetFlag":
					{
						ScenarioEvent.SetFlag( commandText );
						m_scenarioIndex++;
					}
					break;
				case "AddFlag":
					{
						ScenarioEvent.AddFlag( commandText );
						m_scenarioIndex++;
					}
					break;
				case "PlayActionYesNo":
					{
						// The skip button is withheld (null) while the yes/no choice is shown.
						Fotter.Instance.SetEvent( OnTapBack, OnTapRewindButton, null, OnTapBookmarkButton, false );
						// The previous command line is passed along, so this command needs an
						// index of at least 1.
						yield return StartCoroutine( ScenarioEvent.PlayActionYesNo( commandText, m_listCommand[ m_scenarioIndex -1 ], m_scenarioIndex ) );
						if ( m_isRewind )
						{
							CaluculationRewind();
						}
						else
						{
							m_scenarioIndex += 1;
						}
						m_footerButtonTapNow = false;
					}
					break;
				case "PlayActionTapWait":
					{
						yield return StartCoroutine( ScenarioEvent.PlayActionTapWait( commandText ) );
						m_scenarioIndex++;
					}
					break;
				case "PlayActionPopup":
					{
						yield return StartCoroutine( ScenarioEvent.PlayActionPopup( commandText ) );
						m_scenarioIndex++;
					}
					break;
				case "PlayActionMiniGame":
					{
						yield return StartCoroutine( ScenarioEvent.PlayActionMiniGame( commandText ) );
						m_scenarioIndex++;
					}
					break;
				case "PlayActionCrackScreen":
					{
						yield return StartCoroutine( ScenarioEvent.PlayActionCrackScreen() );
						m_scenarioIndex++;
					}
					break;
				case "WaitFrame":
					{
						yield return StartCoroutine( ScenarioEvent.WaitFrame( commandText ) );

						if ( m_isRewind )
						{
							CaluculationRewind();
						}
						else
						{
							m_scenarioIndex += 1;
						}

						if ( m_skipTapCount >= 2 )
						{
							CaluculationSkip();
							m_skipTapCount = 0;
							m_doubleSkipFrame = 0f;
						}
						m_footerButtonTapNow = false;
					}
					break;
				case "PlaySoundEffect":
					{
						ScenarioEvent.PlaySoundEffect( commandText );
						m_scenarioIndex++;
					}
					break;
				case "::":
					{
						CommandCaluculationLabel( commandText );
					}
					break;
				case "StartMultipleTapChangeRouteD":
					{
						m_isStartMultipleTapRouteD = true;
						m_scenarioIndex++;
					}
					break;
				case "RouteExit":
					{
						ScenarioGroan.Instance.EndUpdate();
						ScenarioEvent.RouteExit( commandText );
						// The index is reset to 0 and saved. Flags are left as they are so route D
						// can use them.
						m_scenarioIndex = 0;
						LocalSaveData.Save();
						// ルートD用にフラグは消去しない.
						m_isScenarioEnd = true;
					}
					break;
				default:
					{
						// Unknown commands are stepped over.
						m_scenarioIndex++;
					}
					break;
			}

			// フッターボタンの状態更新をさせる.
			UpdateFotterButtonAfter();

			if ( m_isScenarioEnd )
			{
				yield break;
			}
			yield return 0;
		}
	}

	/// <summary>
	/// フッターボタンの状態更新
	/// </summary>
	private void UpdateFotterButtonAfter()
	{
		UnityAction rewindButtonEvent = null;
		// Rewind is offered only past the route's first index, matching the guard in
		// OnTapRewindButton.
		if ( m_scenarioIndex > m_scenarioFirstIndex )
		{
			rewindButtonEvent = OnTapRewindButton;
		}

		UnityAction skipButtonEvent = null;
		// Skip is offered only with the purchase and when a PlayVoice appears within the next nine
		// lines before any RouteExit or the end of the list.
		if ( LocalSaveData.IsProductPurchase( LocalSaveData.ProductNo.Product1 ) )
		{
			for ( int i = 1; i < 10; i++ )
			{
				if ( m_listCommand.Count <= m_scenarioIndex + i )
				{
					break;
				}
				string commandText = m_listCommand[ m_scenarioIndex + i ];
				if( commandText.Contains( ">>RouteExit" ) )
				{
					break;
				}
				if( commandText.Contains( ">>PlayVoice" ) )
				{
					skipButtonEvent = OnTapSkipButton;
					break;
				}
			}
		}

		UnityAction bookmarkEvent = OnTapBookmarkButton;
		// Bookmarking is withheld on tap-wait lines.
		if( m_listCommand[ m_scenarioIndex ].Contains( "PlayActionTapWait" ) )
		{
			bookmarkEvent = null;
		}

		Fotter.Instance.SetEvent( OnTapBack, rewindButtonEvent, skipButtonEvent, bookmarkEvent, false );
	}

	/// <summary>
	/// コマンドの計算
	/// </summary>
	private void CommandCaluculationLabel( string sCommand_ )
	{
		// YES NO計算.
		if ( sCommand_.Contains( "YES" ) || sCommand_.Contains( "NO" ) )
		{
			// "::Q1_YES" and "::Q1_NO" both become the key "::Q1". The label actually reached is
			// stored, so a later rewind from an END label can find the chosen branch.
			string labelKey = sCommand_.Replace( "_YES", string.Empty ).Replace( "_NO", string.Empty );
			if( m_dictionaryYesNoResult.ContainsKey( labelKey ) == false )
			{
				m_dictionaryYesNoResult.Add( labelKey, sCommand_ );
			}
			else
			{
				m_dictionaryYesNoResult[ labelKey ] = sCommand_;
			}
		}
		// ルート判定計算.
		else if ( sCommand_.Contains( "::ROUTE_" ) )
		{
			string routeName = sCommand_.Replace( "ROUTE_", string.Empty ).Replace( "::", string.Empty );
			if ( routeName.Contains( "B" ) )
			{
				// Each route letter sets the first index two lines past this label, which limits
				// rewinding to within the new route, and then starts the noise transition.
				m_scenarioFirstIndex = m_scenarioIndex + 2;
				SceneManager.Instance.StartNoiceTransition( true );
			}
			else if ( routeName.Contains( "C" ) )
			{
				m_scenarioFirstIndex = m_scenarioIndex + 2;
				SceneManager.Instance.StartNoiceTransition( true );
			}
			else if ( routeName.Contains( "D" ) )
			{
				m_scenarioFirstIndex = m_scenarioIndex + 2;
				SceneManager.Instance.StartNoiceTransition( true );
			}
			else if ( routeName.Contains( "E" ) )
			{
				m_scenarioFirstIndex = m_scenarioIndex + 2;
				SceneManager.Instance.StartNoiceTransition( true );
			}
			else if ( routeName.Contains( "F" ) )
			{
				m_scenarioFirstIndex = m_scenarioIndex + 2;
				SceneManager.Instance.StartNoiceTransition( true );
			}
		}

		// The label line is always passed, whatever kind it was.
		m_scenarioIndex++;
	}

	/// <summary>
	/// 巻き戻し計算.
	/// 巻き戻しの内容は、ルートとセリフを戻す。
	/// </summary>
	private void CaluculationRewind()
	{
		// The search starts one line before the current command, so it finds the previous voice or
		// choice rather than the current one. The loop never reaches index 0.
		int rewindIndex = m_scenarioIndex - 1;
		for ( int i = rewindIndex; i > 0; i-- )
		{
			string commandText = m_listCommand[ i ];
			if ( commandText.StartsWith( "::" ) )
			{
				// ルート計算だったら何もしない.
				if ( commandText.Contains( "ROUTE_" ) )
				{
					// Hitting a route label leaves the index unchanged, so the current line runs
					// again.
					return;
				}
				// YES_NOラベル
				if ( commandText.Contains( "YES" ) || commandText.Contains( "NO" ) )
				{
					for ( int j = i; j > 0; j-- )
					{
						// BranchLabelを探す.
						string branchLabelText = m_listCommand[ j ];
						if ( branchLabelText.Contains( ">>BranchLabel(" ) )
						{
							// Play lands one line before the BranchLabel, or two lines before it
							// when a SetSunMoonFlag sits there.
							m_scenarioIndex = j - 1;
							// SunMoonFlagがあるか判定.
							if ( m_listCommand[ j - 2 ].StartsWith( ">>SetSunMoonFlag(" ) )
							{
								m_scenarioIndex = j - 2;
							}
							UpdateBeforeVariable();
							return;
						}
					}
				}
				// IntroACT1_END ENDF1_END
				else if ( commandText.Contains( "END" ) )
				{
					// From an END label, the search goes back for a YES/NO label whose result was
					// recorded. It finds the recorded label line and then scans forward to the
					// first GoToLabel, landing one line before it.
					for ( int j = i; j > 0; j-- )
					{
						string tmpCommandText = m_listCommand[ j ];
						if ( tmpCommandText.Contains( "::" ) && ( tmpCommandText.Contains( "YES" ) || tmpCommandText.Contains( "NO" ) ) )
						{
							string labelKey = tmpCommandText.Replace( "_YES", string.Empty ).Replace( "_NO", string.Empty );
							if( m_dictionaryYesNoResult.ContainsKey( labelKey ) == false )
							{
								continue;
							}
							for ( int k = i; k > 0; k-- )
							{
								// BranchLabelを探す.
								if ( m_listCommand[ k ] == m_dictionaryYesNoResult[ labelKey ] )
								{
									int gotoIndex = k;
									for ( int l = gotoIndex; l < m_listCommand.Count; l++ )
									{
										string str = m_listCommand[ l ];
										if ( str.Contains( "GoToLabel" ) )
										{
											m_scenarioIndex = l - 1;
											UpdateBeforeVariable();
											return;
										}
									}
								}
							}
						}
					}
				}
			}
			else if ( commandText.StartsWith( ">>PlayVoice(" ) || commandText.StartsWith( ">>PlayActionYesNo(" ) )
			{
				// Play lands on the earlier voice or choice line, or on a SetSunMoonFlag directly
				// before it.
				m_scenarioIndex = i;
				// SunMoonFlagがあるか判定.
				if ( m_listCommand[ i - 1 ].StartsWith( ">>SetSunMoonFlag(" ) )
				{
					m_scenarioIndex = i - 1;
				}
				UpdateBeforeVariable();
				return;
			}
		}
	}

	/// <summary>
	/// フラグ更新.
	/// 巻き戻したシナリオ進行では、フラグも戻す必要があるので行う.
	/// BranchLabelなどの計算ですでにフラグが書き換わっているので、更新する.
	/// </summary>
	private void UpdateBeforeVariable()
	{
		bool isRewindFlag = false;
		List<LocalSaveData.SaveDataScenarioFlagInfo> flagList = new List<LocalSaveData.SaveDataScenarioFlagInfo>();
		// Picks the flag log entry with the highest key below the current index. With entries 0
		// and 12, index 15 restores entry 12 and index 10 restores entry 0.
		for ( int i = 0; i < m_scenarioIndex; i++ )
		{
			if( m_dictionaryFlagLog.ContainsKey( i ) )
			{
				isRewindFlag = true;
				flagList = new List<LocalSaveData.SaveDataScenarioFlagInfo>( m_dictionaryFlagLog[ i ] );
			}
		}
		if( isRewindFlag )
		{
			foreach( LocalSaveData.SaveDataScenarioFlagInfo sdsfi in flagList )
			{
				// Only names already in the flag dictionary are restored; other names in the log
				// are ignored.
				if( m_dictionaryFlag.ContainsKey( sdsfi.m_name ) )
				{
					m_dictionaryFlag[ sdsfi.m_name ] = sdsfi.m_value;
				}
			}
		}
	}

	/// <summary>
	/// スキップ計算.
	/// ルート切り替え、YES分岐選択があった場合に計算をとめて、ストップする.
	/// </summary>
	private void CaluculationSkip()
	{
		// Scans forward from the current line without running voices. BranchRoot is evaluated as
		// it would be during play, and when it returns true the scan continues from
		// m_scenarioIndex with that line handled as a label.
		for( int i = m_scenarioIndex; i < m_listCommand.Count; i ++ )
		{
			string commandText = m_listCommand[ i ];
			if ( commandText.Contains( ">>BranchRoot" ) )
			{
				if ( ScenarioEvent.BranchRoot( commandText.Replace( " ", string.Empty ) ) )
				{
					i = m_scenarioIndex;
					CommandCaluculationLabel( m_listCommand[ i ] );
				}
			}
			else if ( commandText.Contains( ">>RouteExit" ) )
			{
				// On reaching RouteExit, play stops on the last PlayVoice before it, and the
				// footer is reset with skip disabled.
				for ( int k = i; k > 0; k-- )
				{
					string tmpCommandText = m_listCommand[ k ];
					if (  tmpCommandText.Contains( ">>PlayVoice" ) )
					{
						m_scenarioIndex = k;
						Fotter.Instance.SetEvent( OnTapBack, OnTapRewindButton, null, OnTapBookmarkButton, true );
						return;
					}
				}
			}
			else if ( commandText.Contains( ">>PlayActionYesNo" ) )
			{
				// A choice is never skipped: play stops on the yes/no line, or on a SetSunMoonFlag
				// just before it.
				m_scenarioIndex = i;
				// SunMoonFlagがあるか判定.
				if ( m_listCommand[ i - 1 ].StartsWith( ">>SetSunMoonFlag(" ) )
				{
					m_scenarioIndex = i - 1;
				}
				return;
			}
		}
	}

	/// <summary>
	/// しおりのフッターアイコン更新.
	/// </summary>
	private void UpdateBookmarkIcon()
	{
		// 無駄なＵＩ更新を避ける.
		if( m_scenarioIndex != m_beforeScenarioIndex )
		{
			// The icon is recomputed only when the index changed since the last step, starting
			// from a remembered index of 0.
			bool isOn = false;
			foreach( LocalSaveData.SaveDataBookmarkInfo sdbi in LocalSaveData.m_data.m_bookmarkInfo )
			{
				if( sdbi.m_index == m_scenarioIndex )
				{
					isOn = true;
					break;
				}
			}
			Fotter.EnumUIType type = ( isOn == true ) ? Fotter.EnumUIType.BookmarkOn : Fotter.EnumUIType.BookmarkOff;
			Fotter.Instance.SetImage( Fotter.EnumFotterButtonType.Center, type );

			m_beforeScenarioIndex = m_scenarioIndex;
		}
	}

	public bool IsScenarioEnd
	{
		get{ return m_isScenarioEnd; }
	}

	/// <summary>
	/// フッターボタンタップ通知
	/// </summary>
	public void OnTapBack()
	{
		// All footer buttons are disabled first, so no further taps arrive while leaving.
		Fotter.Instance.SetEvent( null, null, null, null, true );
		Fotter.Instance.m_audioSource.Stop();
		Fotter.Instance.m_audioSource.SetClip( DefineSeName.SeID.Cancel );
		Fotter.Instance.m_audioSource.Play();

		if ( m_isConnectionError )
		{
			// Once the unlock popup has been shown, the index is reset to 0 before saving and
			// returning to Menu.
			m_scenarioIndex = 0;
		}
		m_isPause = true;
		LocalSaveData.Save();
		SceneManager.Instance.SceneEnd( "Menu" );
	}
	public void OnTapRewindButton()
	{
		// Rewinding is ignored at or before the route's first index.
		if ( m_scenarioIndex <= m_scenarioFirstIndex )
		{
			return;
		}

		Fotter.Instance.m_audioSource.Stop();
		Fotter.Instance.m_audioSource.SetClip( DefineSeName.SeID.Rewind );
		Fotter.Instance.m_audioSource.Play();

		// Only the first tap per command counts. UpdateScenario clears m_footerButtonTapNow after
		// voice, wait and yes/no commands.
		if ( m_footerButtonTapNow == false )
		{
			m_isRewind = true;
			m_footerButtonTapNow = true;
		}

	}
	public void OnTapSkipButton()
	{
		if ( LocalSaveData.IsProductPurchase( LocalSaveData.ProductNo.Product1 ) == false )
		{
			return;
		}

		Fotter.Instance.m_audioSource.Stop();
		Fotter.Instance.m_audioSource.SetClip( DefineSeName.SeID.Skip );
		Fotter.Instance.m_audioSource.Play();

		if ( m_footerButtonTapNow == false )
		{
			m_isSkip = true;
			m_footerButtonTapNow = true;
			// A tap adds to the count only while the window timer is under 0.3 s.
			if ( m_doubleSkipFrame < SKIP_MULTI_TAP_FRAME )
			{
				m_skipTapCount++;
			}
		}
	}
	public void OnTapBookmarkButton()
	{
		bool isBookmark = false;
		int registIndex = 0;
		// registIndex ends on the matching entry's position when a bookmark exists for this index.
		foreach ( LocalSaveData.SaveDataBookmarkInfo bookmarkInfo in LocalSaveData.m_data.m_bookmarkInfo )
		{
			if( bookmarkInfo.m_index == m_scenarioIndex )
			{
				isBookmark = true;
				break;
			}
			registIndex ++;
		}
		if ( isBookmark )
		{
			LocalSaveData.m_data.m_bookmarkInfo.RemoveAt( registIndex );
			LocalSaveData.Save();

			Fotter.Instance.SetImage( Fotter.EnumFotterButtonType.Center, Fotter.EnumUIType.BookmarkOff );

			// SE
			Fotter.Instance.m_audioSource.Stop();
			Fotter.Instance.m_audioSource.SetClip( DefineSeName.SeID.BookmarkDelete );
			Fotter.Instance.m_audioSource.Play();
		}
		else
		{
			// リスト最大数を超えていたら先頭を削除.
			if ( LocalSaveData.m_data.m_bookmarkInfo.Count >= LocalSaveData.GetMaxBookmarkCount() )
			{
				// When the list is full, entries shift left to drop the oldest. With a maximum of
				// 3, [a,b,c] becomes [b,c] and then [b,c,d] after the append.
				int size = LocalSaveData.m_data.m_bookmarkInfo.Count - 1;
				for ( int i = 0; i < size; i++ )
				{
					LocalSaveData.m_data.m_bookmarkInfo[ i ] = LocalSaveData.m_data.m_bookmarkInfo[ i + 1 ];
				}
				LocalSaveData.m_data.m_bookmarkInfo.RemoveAt( size );
			}
			// The bookmark records the current index and the local time as a string.
			LocalSaveData.m_data.m_bookmarkInfo.Add( new LocalSaveData.SaveDataBookmarkInfo( m_scenarioIndex, System.DateTime.Now.ToString() ) );
			LocalSaveData.Save();

			Fotter.Instance.SetImage( Fotter.EnumFotterButtonType.Center, Fotter.EnumUIType.BookmarkOn );

			// SE
			Fotter.Instance.m_audioSource.Stop();
			Fotter.Instance.m_audioSource.SetClip( DefineSeName.SeID.BookmarkRegistration );
			Fotter.Instance.m_audioSource.Play();
		}
	}
}
