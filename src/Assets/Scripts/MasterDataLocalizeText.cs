/*
 * Holds localized strings keyed by a label, in four languages, as rows on a ScriptableObject
 * loaded from Resources. GetLungaugeText finds the first row with a matching label and returns
 * that row's text for the requested language.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Serializable lets Unity store these rows in the asset's list.
/// </summary>
[System.Serializable]
public class MasterDataLocalizeTextInfo
{
	//ラベル
	public string m_label = default;

	//テキスト日本語・英語・繁体字・簡体字
	public string m_japaneseText = default;
	public string m_englishText = default;
	public string m_traditionalText = default;
	public string m_simplificationText = default;
}

/// <summary>
/// ローカライズ用の文字列を格納する
/// </summary>
public class MasterDataLocalizeText : ScriptableObject
{
	//マスターデータの一覧
	public List<MasterDataLocalizeTextInfo> m_listLocalizeText = new List<MasterDataLocalizeTextInfo>();

	/// <summary>
	/// マスターデータのロード
	/// </summary>
	/// <returns></returns>
	public static MasterDataLocalizeText LoadMasterData()
	{
		return Resources.Load<MasterDataLocalizeText>("MasterDatas/MasterDataLocalizeText");
	}

	/// <summary>
	/// 指定した言語でローカライズテキストを取得する
	/// </summary>
	/// <param name="label_">取得するラベル</param>
	/// <param name="type_">取得する言語</param>
	public string GetLungaugeText(string label_, ScenarioManager.LanguageType type_)
	{
		// Stays empty when no row has the label or the language is not one of the four cases.
		string hitText = string.Empty;

		//マスターデータ検索
		foreach (var item in m_listLocalizeText)
		{
			// The comparison is exact and case-sensitive, and the break below stops at the first
			// row with the label, so later duplicates are never read.
			if (item.m_label == label_)
			{
				//言語別で取得
				switch (type_)
                {
					case ScenarioManager.LanguageType.Japanese:
						hitText = item.m_japaneseText;
						break;

					case ScenarioManager.LanguageType.English:
						hitText = item.m_englishText;
						break;

					case ScenarioManager.LanguageType.Traditional:
						hitText = item.m_traditionalText;
						break;

					case ScenarioManager.LanguageType.Simplification:
						hitText = item.m_simplificationText;
						break;
				}

				break;
			}
		}

		return hitText;
	}
}
