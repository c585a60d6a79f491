/*
 * Stores the voices that can play at launch, each with the hours of the day it belongs to.
 * MasterDataLaunchVoiceInfo rows are serialized into a list on a ScriptableObject that
 * LoadMasterData reads from Resources. GetNowPlayLaunchVoiceList checks each row's window against
 * the current local hour and returns the matching file names.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable lets Unity store these rows inside the asset's list.
/// </summary>
[System.Serializable]
public class MasterDataLaunchVoiceInfo
{
	//ID
	public int m_id = 0;

	//ファイル名
	public string m_filename;

	//再生するテキスト
	public string m_text;

	//再生する時間帯
	public int m_timezoneStart = 0;
	/// <summary>
	/// Start is inclusive and end is exclusive, both compared with an hour from 0 to 23. When start
	/// and end are equal, the window matches no hour.
	/// </summary>
	public int m_timezoneEnd = 0;

	//再生するテキスト英語・簡体字・繁体字
	public string m_textEnglish;
	public string m_textSimplification;
	public string m_textTraditional;
}

/// <summary>
/// 起動時に再生する音のマスターデータクラス
/// </summary>
public class MasterDataLaunchVoice : ScriptableObject
{
	//マスターデータの一覧
	public List<MasterDataLaunchVoiceInfo> m_listLaunchVoice = new List<MasterDataLaunchVoiceInfo>();

	/// <summary>
	/// 起動時の時間帯から起動する声一覧を取得
	/// </summary>
	public List<string> GetNowPlayLaunchVoiceList()
	{
        System.DateTime currentTime = System.DateTime.Now;
        int hour = currentTime.Hour;

		List<string> playFilenameList = new List<string>();

		foreach (var item in m_listLaunchVoice)
        {
			//日付をまたぐ時間帯
			if (item.m_timezoneStart > item.m_timezoneEnd)
            {
				// Handles a window that runs past midnight. With start 22 and end 3, hour 23
				// passes this branch and hour 1 passes the else branch (22 ≤ 25 < 27), but hour 5
				// fails it (29 < 27 is false).
				if (item.m_timezoneStart <= hour)
                {
                    if (item.m_timezoneStart <= hour && hour < (item.m_timezoneEnd + 24))
                    {
                        playFilenameList.Add(item.m_filename);
                    }
				}
				else if (item.m_timezoneStart <= (hour + 24) && (hour + 24) < (item.m_timezoneEnd + 24))
				{
					playFilenameList.Add(item.m_filename);
				}
			}
			else
            {
                if (item.m_timezoneStart <= hour && hour < item.m_timezoneEnd)
                {
                    playFilenameList.Add(item.m_filename);
                }
            }
		}

		// Empty when no window contains the current hour.
		return playFilenameList;
	}

	/// <summary>
	/// マスターデータのロード
	/// </summary>
	/// <returns></returns>
	public static MasterDataLaunchVoice LoadMasterData()
	{
		// Resources.Load returns null if no asset exists at this path.
		return Resources.Load<MasterDataLaunchVoice>("MasterDatas/MasterDataLaunchVoice");
	}
}
