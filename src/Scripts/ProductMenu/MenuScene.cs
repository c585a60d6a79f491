/*
 * Runs the menu scene's lifecycle. Awake loads the MenuManager object and resets saved playlists
 * that refer to bookmarks which no longer exist. InitializationScene prepares sound, the text data
 * and the footer's back action. StartScene finishes any pending in-game unlock. The unlock guard
 * image is shown during initialization and hidden at the end of StartScene, where SceneManager's
 * m_isInGameUnlock is also cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューシーン
/// </summary>
public class MenuScene : BaseScene
{
    private void Awake()
    {
        MenuManager.LoadHierarchyObject("MenuManager");
        CleanBookmarkList();
    }

    public override IEnumerator InitializationScene()
    {
        if (BaseSingleton<SceneManager>.Instance.m_isInGameUnlock == true)
        {
            BaseSingleton<MenuManager>.Instance.m_imageUnlockTapGured.gameObject.SetActive(true);
        }
        if (BaseSingleton<SoundManager>.Instance.IsNowBgmPlaying(0) == false)
        {
            BaseSingleton<SoundManager>.Instance.PlayBgm();
        }
        // Restores the system's screen sleep setting.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // Loads the scenario text and system voices that MenuBookmarkTextLoad serves.
        MenuBookmarkTextLoad.LoadScenarioFile("ScenarioScript");
        MenuBookmarkTextLoad.LoadSystemVoice();

        // The footer's back action goes to Title, then clears the footer events and disables the
        // footer so that no further tap fires during the transition.
        BaseSingleton<Fotter>.Instance.SetEvent(() =>
        {
            BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Cancel, true);
            BaseSingleton<SceneManager>.Instance.SceneEnd("Title");
            BaseSingleton<Fotter>.Instance.SetEvent(null, null, null, null, true);
            BaseSingleton<Fotter>.Instance.SetEnable(false);
        }, null, null, null, true);
        BaseSingleton<Fotter>.Instance.SetAlpha(1);

        yield return 0;
    }

    public override IEnumerator StartScene()
    {
        BaseSingleton<SoundManager>.Instance.LaunchNoiseFadeOut();

        if (BaseSingleton<SceneManager>.Instance.m_isInGameUnlock == true)
        {
            BaseSingleton<MenuManager>.Instance.m_menuList.OnTapUnlock();
        }
        // Cleared whatever its value, so the unlock runs at most once per entry to the menu.
        BaseSingleton<SceneManager>.Instance.m_isInGameUnlock = false;
        BaseSingleton<MenuManager>.Instance.m_imageUnlockTapGured.gameObject.SetActive(false);
        yield return 0;
    }

    /// <summary>
    /// ブックマークリストの整理
    /// </summary>
    void CleanBookmarkList()
    {
        var deleteList = new List<int>();

        // Works on copies. The set of valid indices is the user bookmarks plus the system voices.
        List<LocalSaveData.SaveDataPlaylist> playlists = new List<LocalSaveData.SaveDataPlaylist>(LocalSaveData.m_data.m_listPlaylist);
        List<LocalSaveData.SaveDataBookmarkInfo> bookmarks = new List<LocalSaveData.SaveDataBookmarkInfo>(LocalSaveData.m_data.m_bookmarkInfo);

        bookmarks.AddRange(new List<LocalSaveData.SaveDataBookmarkInfo>(LocalSaveData.m_data.m_systemVoiceInfo));

        int playlistCounter = 0;
        foreach (var playlist in playlists)
        {
            foreach (var entry in playlist.m_listPlaylistEntryInfo)
            {
                bool addListFlag = true;
                // An entry is valid when some bookmark or system voice has the same m_index.
                foreach (var bookmark in bookmarks)
                {
                    if (entry.m_index == bookmark.m_index)
                    {
                        addListFlag = false;
                        break;
                    }
                }
                // The first missing entry flags the whole playlist and stops checking it, so each
                // slot is listed at most once.
                if (addListFlag == true)
                {
                    deleteList.Add(playlistCounter);
                    break;
                }
            }
            // Counts the slot index, since foreach provides none.
            playlistCounter++;
        }

        foreach (var index in deleteList)
        {
            // Replaces each flagged slot with a new empty playlist, in memory. For example, slot 2
            // with entries 5 and 9, where only 5 is bookmarked, is reset.
            LocalSaveData.m_data.m_listPlaylist[index] = new LocalSaveData.SaveDataPlaylist();
        }
    }
}
