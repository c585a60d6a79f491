/*
 * Builds share text from the playlist selected in the menu, shows it, and opens a tweet composer
 * URL with that text when Share is tapped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイリストのセリフをシェアする画面
/// </summary>
public class SocialScreen : BaseSingleton<SocialScreen>
{
	private const string TWEET_URL = "https://twitter.com/intent/tweet?text=";

	public Text m_textSerif;

	private string m_shareText = string.Empty;

	/// <summary>
	/// 選択中のプレイリストのセリフで開く
	/// </summary>
	public void Open()
	{
		int playlistId = BaseSingleton<MenuManager>.Instance.m_menuPlaylist.m_nowSelectPlaylistId;
		// Copying the list keeps the sort from reordering the saved playlist.
		var listEntry = new List<LocalSaveData.SaveDataPlaylistEntry>(LocalSaveData.m_data.m_listPlaylist[playlistId].m_listPlaylistEntryInfo);
		// Sorts ascending by play number.
		listEntry.Sort((a, b) => a.m_playNo - b.m_playNo);

		var listSerif = new List<string>();
		foreach (var entry in listEntry)
		{
			// Indices of 2000 and up pass through unchanged; lower ones are shifted by one, so 5
			// reads text 6 and 2003 reads text 2003.
			listSerif.Add(MenuBookmarkTextLoad.GetText(entry.m_index >= 2000 ? entry.m_index : entry.m_index + 1));
		}
		m_shareText = string.Join("\n", listSerif);
		m_textSerif.text = m_shareText;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// シェアボタン
	/// </summary>
	public void OnTapShare()
	{
		BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);
		// EscapeDataString encodes newlines and reserved characters so the whole text survives as
		// one query value.
		Application.OpenURL(TWEET_URL + System.Uri.EscapeDataString(m_shareText));
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnTapClose()
	{
		BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Cancel, true);
		Destroy(gameObject);
	}
}
