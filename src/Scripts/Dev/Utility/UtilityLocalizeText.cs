using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ローカライズテキストクラス
/// </summary>
[RequireComponent(typeof(Text))]
public class UtilityLocalizeText : MonoBehaviour
{
	/// <summary> テキスト </summary>
	Text m_text;

	/// <summary> ローカライズテキストデータ </summary>
	public MasterDataLocalizeText m_localizeData;
	/// <summary> ラベル </summary>
	public string m_label;

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		//テキストは取っておく
		m_text = gameObject.GetComponent<Text>();

		//言語を取得して表示を変える
		string languageName = LocalSaveData.m_data.m_langauge;
		// Enum.Parse is case-sensitive and throws ArgumentException if the saved name is not a
		// LanguageType member.
		var language = (ScenarioManager.LanguageType)System.Enum.Parse(typeof(ScenarioManager.LanguageType), languageName);
		//言語を反映
		SetLungaugeText(language);
    }

    /// <summary>
    /// 言語設定
    /// </summary>
    /// <param name="type_"></param>
    public void SetLungaugeText(ScenarioManager.LanguageType type_)
    {
		//ゲームオブジェクトに表示するべき言語のテキストをセットする
		if (m_text != null)
		{
			// m_text is set only in Start, so calls before Start are skipped.
			m_text.text = m_localizeData.GetLungaugeText(m_label, type_);
		}
    }
}
