/*
 * Keeps save data and purchase data as static objects and stores each as JSON in PlayerPrefs under
 * its own key. Load and IAPLoad must run before the methods that read m_data and m_iapData.
 * Changes made through SetScenarioFlagData stay in memory until Save is called;
 * ResetScenarioSaveData and PurchaseSystemVoice save on their own.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 端末に保存するデータ
/// </summary>
public static class LocalSaveData
{
	/// <summary> 保存キー </summary>
	private const string SAVE_KEY = "SaveData";
	/// <summary>
	/// Purchase data uses a separate key from the save data, so each can be written on its own.
	/// </summary>
	private const string IAP_SAVE_KEY = "IAPData";

	/// <summary> しおりの最大数 </summary>
	private const int MAX_BOOKMARK_COUNT = 100;
	/// <summary> プレイリストの数 </summary>
	private const int MAX_PLAYLIST_COUNT = 5;

	/// <summary>
	/// 課金商品番号
	/// </summary>
	public enum ProductNo
	{
		/// <summary>
		/// These numbers match the last digit of the store product id, as read by
		/// StoreProcess.GetProductNo.
		/// </summary>
		Product1 = 1,   // 時間無制限、スキップ、つづきから
		Product2 = 2,   // 起動ボイスをしおりに
	}

	/// <summary>
	/// シナリオのフラグ
	/// </summary>
	[System.Serializable]
	public class SaveDataScenarioFlagInfo
	{
		public string m_name;
		public int m_value;

		public SaveDataScenarioFlagInfo()
		{
		}

		public SaveDataScenarioFlagInfo(string name_, int value_)
		{
			m_name = name_;
			m_value = value_;
		}
	}

	/// <summary>
	/// しおり
	/// </summary>
	[System.Serializable]
	public class SaveDataBookmarkInfo
	{
		/// <summary>
		/// Also used for system voice entries, where m_index holds a launch voice id.
		/// </summary>
		public int m_index;
		public string m_datetime;

		public SaveDataBookmarkInfo()
		{
		}

		public SaveDataBookmarkInfo(int index_, string datetime_)
		{
			m_index = index_;
			m_datetime = datetime_;
		}
	}

	/// <summary>
	/// プレイリストの登録
	/// </summary>
	[System.Serializable]
	public class SaveDataPlaylistEntry
	{
		public int m_index;
		public int m_playNo;

		public SaveDataPlaylistEntry()
		{
		}

		public SaveDataPlaylistEntry(int index_, int playNo_)
		{
			m_index = index_;
			m_playNo = playNo_;
		}
	}

	/// <summary>
	/// プレイリスト
	/// </summary>
	[System.Serializable]
	public class SaveDataPlaylist
	{
		public List<SaveDataPlaylistEntry> m_listPlaylistEntryInfo = new List<SaveDataPlaylistEntry>();
	}

	/// <summary>
	/// 終了したルート
	/// </summary>
	[System.Serializable]
	public class SaveDataRouteInfo
	{
		public bool m_isRouteB;
		public bool m_isRouteC;
		public bool m_isRouteD;
		public bool m_isRouteE;
		public bool m_isRouteF;
	}

	/// <summary>
	/// セーブデータ
	/// </summary>
	[System.Serializable]
	public class SaveData
	{
		/// <summary>
		/// The language is stored as the enum name and turned back into the enum by GetNowLanguage.
		/// </summary>
		public string m_langauge = ScenarioManager.LanguageType.Japanese.ToString();
		public bool m_isFristLaunch = true;
		public int m_nowScenarioIndex = 0;
		public List<SaveDataScenarioFlagInfo> m_listScenarioFlag = new List<SaveDataScenarioFlagInfo>();
		public List<SaveDataBookmarkInfo> m_bookmarkInfo = new List<SaveDataBookmarkInfo>();
		public List<SaveDataBookmarkInfo> m_systemVoiceInfo = new List<SaveDataBookmarkInfo>();
		public List<SaveDataPlaylist> m_listPlaylist = new List<SaveDataPlaylist>();
		public List<string> m_listReadingRateFilename = new List<string>();
		public SaveDataRouteInfo m_RouteInfo = new SaveDataRouteInfo();
		public int m_voiceVolume = 10;
		public int m_soundVolume = 10;
		public int m_bgmType = 1;
		public bool m_isVibrationEnable = true;
	}

	/// <summary>
	/// 課金データ
	/// </summary>
	[System.Serializable]
	public class IAPData
	{
		public List<int> m_listPurchaseProduct = new List<int>();
	}

	/// <summary> セーブデータ </summary>
	public static SaveData m_data;
	/// <summary> 課金データ </summary>
	public static IAPData m_iapData;

	/// <summary>
	/// 読み込み（初回は端末の言語で作る）
	/// </summary>
	public static void Load()
	{
		string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
		// Nothing stored means a first run, which gets fresh defaults with the device language.
		if (string.IsNullOrEmpty(json))
		{
			m_data = new SaveData();
			m_data.m_langauge = GetSystemLanguage().ToString();
			return;
		}
		m_data = JsonUtility.FromJson<SaveData>(json);
	}

	/// <summary>
	/// 書き込み
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.SetString(SAVE_KEY, JsonUtility.ToJson(m_data));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 課金データの読み込み
	/// </summary>
	public static void IAPLoad()
	{
		string json = PlayerPrefs.GetString(IAP_SAVE_KEY, string.Empty);
		// With no stored data, the purchase list starts empty.
		m_iapData = string.IsNullOrEmpty(json) ? new IAPData() : JsonUtility.FromJson<IAPData>(json);
	}

	/// <summary>
	/// 課金データの書き込み
	/// </summary>
	public static void IAPSave()
	{
		PlayerPrefs.SetString(IAP_SAVE_KEY, JsonUtility.ToJson(m_iapData));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 端末の言語
	/// </summary>
	private static ScenarioManager.LanguageType GetSystemLanguage()
	{
		// Generic Chinese maps to the simplified variant, and any language not listed falls back
		// to English.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Japanese:
				return ScenarioManager.LanguageType.Japanese;
			case SystemLanguage.ChineseTraditional:
				return ScenarioManager.LanguageType.Traditional;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				return ScenarioManager.LanguageType.Simplification;
			default:
				return ScenarioManager.LanguageType.English;
		}
	}

	/// <summary>
	/// 購入済みか
	/// </summary>
	public static bool IsProductPurchase(ProductNo productNo_)
	{
		return IsProductPurchase((int)productNo_);
	}

	/// <summary>
	/// 購入済みか
	/// </summary>
	public static bool IsProductPurchase(int productNo_)
	{
		// Requires IAPLoad to have run.
		return m_iapData.m_listPurchaseProduct.Contains(productNo_);
	}

	/// <summary>
	/// 現在の言語
	/// </summary>
	public static ScenarioManager.LanguageType GetNowLanguage()
	{
		// Enum.Parse throws if the stored name is not a LanguageType member.
		return (ScenarioManager.LanguageType)System.Enum.Parse(typeof(ScenarioManager.LanguageType), m_data.m_langauge);
	}

	/// <summary>
	/// シナリオのフラグを保存データに反映
	/// </summary>
	public static void SetScenarioFlagData(string name_, int value_)
	{
		// Updates the first flag with this name or appends a new one, so names stay unique;
		// nothing is saved here.
		foreach (SaveDataScenarioFlagInfo info in m_data.m_listScenarioFlag)
		{
			if (info.m_name == name_)
			{
				info.m_value = value_;
				return;
			}
		}
		m_data.m_listScenarioFlag.Add(new SaveDataScenarioFlagInfo(name_, value_));
	}

	/// <summary>
	/// しおりの最大数
	/// </summary>
	public static int GetMaxBookmarkCount()
	{
		return MAX_BOOKMARK_COUNT;
	}

	/// <summary>
	/// プレイリストの数
	/// </summary>
	public static int GetMaxPlaylistCount()
	{
		return MAX_PLAYLIST_COUNT;
	}

	/// <summary>
	/// シナリオの進行（位置とフラグ）を初めからにする
	/// </summary>
	public static void ResetScenarioSaveData()
	{
		// Only the position and flags are cleared; bookmarks, playlists, routes and settings stay.
		m_data.m_nowScenarioIndex = 0;
		m_data.m_listScenarioFlag.Clear();
		Save();
	}

	/// <summary>
	/// 起動ボイスをシステムボイスのしおりにする
	/// </summary>
	public static void PurchaseSystemVoice()
	{
		// Adds one entry for each launch voice id not yet present, stamped with the current local
		// time, so repeated calls add nothing new. The stamp's format follows the current culture.
		foreach (MasterDataLaunchVoiceInfo info in MasterDataLaunchVoice.LoadMasterData().m_listLaunchVoice)
		{
			if (m_data.m_systemVoiceInfo.Exists(item_ => item_.m_index == info.m_id))
			{
				continue;
			}
			m_data.m_systemVoiceInfo.Add(new SaveDataBookmarkInfo(info.m_id, System.DateTime.Now.ToString()));
		}
		Save();
	}
}
