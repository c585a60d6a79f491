/*
 * Drives the playlist menu. It builds one MenuPlaylistItem row per saved playlist slot, tracks
 * which slot is selected and which is playing, and plays a slot's entries as a sequence of voices.
 * MenuPlaylistItem.OnPointerClick writes the selection into m_nowSelectPlaylistId. OnTapEdit then
 * fades this panel out and hands that slot to the bookmark manager, and OnTapBackBookmark fades
 * the panel back in. The footer's callbacks are rewired at each view change, so which buttons
 * respond depends on the view, the selection and whether the slot has entries. Playback runs in
 * one stored coroutine, which StopPlaylist halts before any new playback starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuPlaylist : MenuListButtonBase
{
    /// <summary>
    /// Slot id being played, or -1 when idle. OnTapPlaylistPlay sets it, Initialization and
    /// EndPlayPlaylist reset it, and StopPlaylist leaves it unchanged.
    /// </summary>
    public int m_nowPlayPlaylistId { get; private set; } = -1;

    [HideInInspector]
    public int m_nowSelectPlaylistId = -1;

    [HideInInspector]
    public List<MenuPlaylistItem> m_listPlaylistItem = new List<MenuPlaylistItem>();

    public VerticalLayoutGroup m_playlistLayoutGroup;

    public CanvasGroup m_playlistGroup;

    public float m_fadeTime = 0.1f;

    /// <summary>
    /// Shared by both view coroutines. The fade-out leaves it at 0, so the later fade-in starts
    /// from a hidden panel.
    /// </summary>
    float m_fadeAlpha = 1;

    /// <summary>
    /// Kept so that StopPlaylist and OnTapPlaylistPlay can halt the running playback before another
    /// one starts.
    /// </summary>
    IEnumerator m_playlistCoroutine;

    public float m_playlistVoiceIntervalTime = 0.5f;

    public bool m_isPlayBookmarklist;

    /// <summary>
    /// PlayPlaylist polls this every frame while a voice plays, and false ends that loop.
    /// </summary>
    public bool m_isPlayPlaylist { get; private set; }

    /// <summary>
    /// Horizontal scroll speed of a playing row's text, in UI units per second, read by
    /// MenuPlaylistItem.Update.
    /// </summary>
    public const float TEXT_ANIAMTION_SPEED = 250;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialization()
    {
        m_playlistGroup.gameObject.SetActive(true);

        m_listPlaylistItem.Clear();

        // Destroy takes effect at the end of the frame, so the old rows stay in the hierarchy for
        // this frame while the new ones are added.
        foreach (Transform child in m_playlistLayoutGroup.transform)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < LocalSaveData.GetMaxPlaylistCount(); i++)
        {
            // Pads the saved list with empty playlists so that every row id from 0 to
            // GetMaxPlaylistCount() - 1 indexes a valid entry. For example, a maximum of 5 with 3
            // saved playlists adds 2.
            if (LocalSaveData.m_data.m_listPlaylist.Count <= i)
            {
                LocalSaveData.m_data.m_listPlaylist.Add(new LocalSaveData.SaveDataPlaylist());
            }

            // The row id equals the slot index i, and every row method uses it to find its saved
            // playlist.
            MenuPlaylistItem item = MenuPlaylistItem.Create(m_playlistLayoutGroup.transform, i);
            item.UpdateSerifText();
            m_listPlaylistItem.Add(item);
        }

        // Persists any padding added above.
        LocalSaveData.Save();

        m_nowPlayPlaylistId = -1;
        m_nowSelectPlaylistId = -1;
        m_playlistCoroutine = null;
        m_fadeAlpha = 1;

        foreach (var item in m_listPlaylistItem)
        {
            item.ChangeSelectView(false);
        }
    }

    /// <summary>
    /// フェードイン終了処理
    /// </summary>
    public override void FadeInEnd() { }


    /// <summary>
    /// ブックマークのプレイリスト表示
    /// </summary>
    IEnumerator ChangeBookmarkView()
    {
        var fotter = BaseSingleton<Fotter>.Instance;

        // Clears every footer action so that no tap is handled while the panel fades out.
        fotter.SetEvent(null, null, null, null, true);
        m_fadeAlpha = 1.0f;
        while (UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, m_fadeTime, ref m_fadeAlpha, 1.0f, 0.0f) == false)
        {
            m_playlistGroup.alpha = m_fadeAlpha;
            yield return 0;
        }
        // Pins the end value, whatever step UpdateAlpha stopped on.
        m_playlistGroup.alpha = m_fadeAlpha = 0.0f;

        m_playlistGroup.gameObject.SetActive(false);

        // Relies on m_nowSelectPlaylistId being a valid slot, because -1 would throw
        // ArgumentOutOfRangeException here.
        var playlistInfo = LocalSaveData.m_data.m_listPlaylist[m_nowSelectPlaylistId];

        var bookmarkMgr = BaseSingleton<MenuManager>.Instance.m_bookmarkManager;
        bookmarkMgr.Open(playlistInfo);

        FotterButtonChangeActive(bookmarkMgr.m_dicData.Count, playlistInfo.m_listPlaylistEntryInfo.Count);
    }


    /// <summary>
    /// フッターボタンの階層
    /// </summary>
    public void FotterButtonChangeActive(int bookmarkCount_, int playlistEntryCount_)
    {
        // With no bookmarks only Back works. With bookmarks, Play and Sort are added, and Social
        // is added only when the playlist already has entries. For example, counts of (4, 0) give
        // Back, Play and Sort.
        var fotter = BaseSingleton<Fotter>.Instance;
        if (bookmarkCount_ <= 0)
        {
            fotter.SetEvent(OnTapBackBookmark, null, null, null, true);
            return;
        }
        if (playlistEntryCount_ > 0)
        {
            fotter.SetEvent(OnTapBackBookmark, OnTapBookmarkPlay, OnTapSortButton, OnTapSocialButton, true);
        }
        else
        {
            fotter.SetEvent(OnTapBackBookmark, OnTapBookmarkPlay, OnTapSortButton, null, true);
        }
    }


    /// <summary>
    /// プレイリストのブックマーク表示
    /// </summary>
    IEnumerator ChangePlaylistView()
    {
        var fotter = BaseSingleton<Fotter>.Instance;

        // Disables footer taps until the fade-in finishes.
        fotter.SetEvent(null, null, null, null, true);

        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.Close();

        // Refreshes each row's summary, since entries may have changed in the bookmark view.
        foreach (var item in m_listPlaylistItem)
        {
            item.UpdateSerifText();
        }

        m_playlistGroup.gameObject.SetActive(true);

        while (UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, m_fadeTime, ref m_fadeAlpha, 1.0f, 0.0f) == false)
        {
            m_playlistGroup.alpha = m_fadeAlpha;
            yield return 0;
        }
        m_playlistGroup.alpha = m_fadeAlpha = 1.0f;

        fotter.SetImage(Fotter.EnumFotterButtonType.Skip, Fotter.EnumUIType.Edit);

        // Matches the wiring in MenuPlaylistItem.OnPointerClick: Play appears only when the
        // selected slot has entries, Edit appears whenever a slot is selected, and Back stands
        // alone with no selection.
        if (BaseSingleton<MenuManager>.Instance.m_menuPlaylist.m_nowSelectPlaylistId >= 0)
        {
            var playlistInfo = LocalSaveData.m_data.m_listPlaylist[m_nowSelectPlaylistId];
            if (playlistInfo.m_listPlaylistEntryInfo.Count > 0)
            {
                fotter.SetEvent(OnTapBack, OnTapPlaylistPlay, OnTapEdit, null, true);
            }
            else
            {
                fotter.SetEvent(OnTapBack, null, OnTapEdit, null, true);
            }
        }
        else
        {
            fotter.SetEvent(OnTapBack, null, null, null, true);
        }
    }


    /// <summary>
    /// 編集ボタンタップ時
    /// </summary>
    public void OnTapEdit()
    {
        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);

        foreach (var item in m_listPlaylistItem)
        {
            item.EndTextAnimation();
        }

        // Stops the voice and the coroutine. The text animations are ended above because
        // StopPlaylist does not end them.
        StopPlaylist();

        BaseSingleton<SceneManager>.Instance.StartNoiceTransition(false);
        StartCoroutine(ChangeBookmarkView());
    }


    /// <summary>
    /// 再生ボタンタップ時
    /// </summary>
    public void OnTapPlaylistPlay()
    {
        // Halts any earlier playback so that two sequences never overlap their voices.
        StopPlaylist();

        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);

        if (m_playlistCoroutine != null)
        {
            StopCoroutine(m_playlistCoroutine);
        }
        m_nowPlayPlaylistId = m_nowSelectPlaylistId;
        m_isPlayPlaylist = true;
        m_playlistCoroutine = PlayPlaylist(m_nowPlayPlaylistId);
        StartCoroutine(m_playlistCoroutine);
    }

    IEnumerator PlayPlaylist(int playlistId_)
    {
        var soundMgr = BaseSingleton<SoundManager>.Instance;

        // Iterates a copy, so editing or saving the playlist during playback cannot break this
        // enumeration, which would otherwise throw InvalidOperationException on the next step.
        List<LocalSaveData.SaveDataPlaylistEntry> listEntry = new List<LocalSaveData.SaveDataPlaylistEntry>(LocalSaveData.m_data.m_listPlaylist[playlistId_].m_listPlaylistEntryInfo);
        // Sorts by ascending m_playNo. List.Sort is not stable, so entries with equal numbers may
        // play in any order among themselves.
        listEntry.Sort((LocalSaveData.SaveDataPlaylistEntry a, LocalSaveData.SaveDataPlaylistEntry b) => { return a.m_playNo - b.m_playNo; });

        MenuPlaylistItem playlistItem = null;
        // Ends every row's animation and picks the row whose id matches the slot being played.
        foreach (var item in m_listPlaylistItem)
        {
            item.EndTextAnimation();
            if (item.m_id == playlistId_)
            {
                playlistItem = item;
            }
        }

        yield return new WaitForSeconds(0.5f);


        playlistItem.StartTextAnimation();

        foreach (LocalSaveData.SaveDataPlaylistEntry entry in listEntry)
        {
            // The voice file is looked up with the entry's index plus one.
            soundMgr.PlayVoice(MenuBookmarkTextLoad.GetVoiceFilename(entry.m_index + 1));

            // Waits out the voice one frame at a time. If playback was flagged off in the
            // meantime, it ends the row animation, resets state and exits.
            while (soundMgr.IsNowVoicePlaying())
            {
                if (m_isPlayPlaylist == false)
                {
                    playlistItem.EndTextAnimation();
                    EndPlayPlaylist();
                    yield break;
                }
                yield return 0;
            }
            // The gap also follows the last entry, before the state reset below.
            yield return new WaitForSeconds(m_playlistVoiceIntervalTime);
        }
        playlistItem.EndTextAnimation();
        EndPlayPlaylist();
        yield return 0;
    }

    public void StopPlaylist()
    {
        // Restores the footer's play image.
        BaseSingleton<Fotter>.Instance.SetImage(Fotter.EnumFotterButtonType.Rewind, Fotter.EnumUIType.Play);

        m_isPlayPlaylist = false;

        BaseSingleton<SoundManager>.Instance.StopVoice();

        // Once stopped, the coroutine never resumes, so its own EndPlayPlaylist cleanup does not
        // run. The flag and the voice have already been cleared above.
        if (m_playlistCoroutine != null)
        {
            StopCoroutine(m_playlistCoroutine);
        }
    }

    private void EndPlayPlaylist()
    {
        // Called only from PlayPlaylist, when the sequence finishes or is flagged off. It also
        // resets the playing slot to -1.
        BaseSingleton<SoundManager>.Instance.StopVoice();
        m_isPlayPlaylist = false;
        m_nowPlayPlaylistId = -1;

        BaseSingleton<Fotter>.Instance.SetImage(Fotter.EnumFotterButtonType.Rewind, Fotter.EnumUIType.Play);
    }

    /// <summary>
    /// ブックマークの再生ボタンタップ時
    /// </summary>
    public void OnTapBookmarkPlay()
    {
        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);
        // Sorts with false, then stops and restarts the bookmark player.
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.DoSort(false);

        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.StopPlaylist();
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.StartPlaylist();
    }


    /// <summary>
    /// Backボタンタップ時(ブックマークのプレイリスト編集中)
    /// </summary>
    public void OnTapBackBookmark()
    {
        // Stops bookmark playback before the panel returns to the playlist view.
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.StopPlaylist();
        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Cancel, true);
        BaseSingleton<SceneManager>.Instance.StartNoiceTransition(false);
        StartCoroutine(ChangePlaylistView());
    }

    /// <summary>
    /// 戻る処理
    /// </summary>
    public override void BackEnd()
    {
        // Ends the text animations before playback stops and the panel is hidden.
        foreach (var item in m_listPlaylistItem)
        {
            item.EndTextAnimation();
        }

        StopPlaylist();

        m_playlistGroup.gameObject.SetActive(false);
    }


    /// <summary>
    /// ソートボタンタップ時
    /// </summary>
    public void OnTapSortButton()
    {
        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.DoSort(true);
    }


    /// <summary>
    /// ソーシャルボタンタップ時
    /// </summary>
    void OnTapSocialButton()
    {
        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);
        // Creates the instance from the prefab path before Instance is used to open it.
        BaseSingleton<SocialScreen>.CreatePrefabInstance(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.SocialScreen), false, null);
        BaseSingleton<SocialScreen>.Instance.Open();
    }
}
