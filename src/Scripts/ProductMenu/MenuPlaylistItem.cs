/*
 * One playlist row. It shows the slot number and a truncated summary of the slot's entries,
 * scrolls the full text while the slot plays, and handles delete and selection. Create
 * instantiates the row prefab and binds its slot id, which every other method uses to index
 * LocalSaveData's playlist list. A click selects this row, deselects the rest and, for a non-empty
 * slot, starts MenuPlaylist playback. The delete button clears the slot's entries and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// プレイリスト

public class MenuPlaylistItem : MenuPlaylistItemBase, IPointerClickHandler
{
    /// <summary>
    /// Slot index into the saved playlists, fixed at creation.
    /// </summary>
    public int m_id { get; private set; }

    public Text m_itemNo;

    /// <summary>
    /// While true, Update scrolls the summary text to the left each frame.
    /// </summary>
    bool m_isTextAnimationPlay = false;

    /// <summary>
    /// プレイリスト作成
    /// </summary>
    public static MenuPlaylistItem Create(Transform parent_, int id_)
    {
        var prefabObject = Instantiate((GameObject)Resources.Load(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.MenuPlaylistItem)), parent_);
        var item = prefabObject.GetComponent<MenuPlaylistItem>();

        item.m_id = id_;

        // Shows the id one-based, so id 0 displays "1".
        item.m_itemNo.text = (id_ + 1).ToString();

        item.m_buttonDelete.onClick.AddListener(item.OnTapDelete);
        // Resting position that UpdateMoveView slides from and back to.
        item.m_moveBeforePosition = item.m_moveObject.anchoredPosition;

        item.m_textDeleteButton.text = item.m_masterDataLocalizeText.GetLungaugeText("PLAYLIST_DELETE", LocalSaveData.GetNowLanguage());

        return item;
    }

    void Update()
    {
        // Runs the base swipe handling, which this method hides.
        base.Update();

        if(m_isTextAnimationPlay)
        {
            // Moves left by speed times frame time. At 250 and a 0.02 s frame, that is 5 units per
            // frame.
            m_serifText.rectTransform.anchoredPosition = new Vector2(m_serifText.rectTransform.anchoredPosition.x - MenuPlaylist.TEXT_ANIAMTION_SPEED * Time.deltaTime, m_serifText.rectTransform.anchoredPosition.y);
        }
    }

    public override void EndDeleteSwip()
    {
        // Closes every other row whose delete swipe is open. The slide coroutines run on this
        // row's MonoBehaviour.
        foreach (var item in BaseSingleton<MenuManager>.Instance.m_menuPlaylist.m_listPlaylistItem)
        {
            if (item.m_isDeleteSwipNow == true && item.m_id != m_id)
            {
                StartCoroutine(item.UpdateMoveView(UtilityFade.FadeType.FADE_IN));
                item.m_isDeleteSwipNow = false;
            }
        }
    }

    void OnTapDelete()
    {
        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.BookmarkDelete, true);
        m_serifText.text = "-";

        // Clears the entries in place and saves; the slot itself stays in the list.
        LocalSaveData.m_data.m_listPlaylist[m_id].m_listPlaylistEntryInfo.Clear();
        LocalSaveData.Save();

        StartCoroutine(UpdateMoveView(UtilityFade.FadeType.FADE_IN));
        m_isDeleteSwipNow = false;

        // Stops whatever playlist is playing, not only this slot.
        BaseSingleton<MenuManager>.Instance.m_menuPlaylist.StopPlaylist();
    }

    public void UpdateSerifText()
    {
        string serifText = string.Empty;

        List<LocalSaveData.SaveDataPlaylistEntry> listEntry = LocalSaveData.m_data.m_listPlaylist[m_id].m_listPlaylistEntryInfo;

        if (listEntry.Count <= 0)
        {
            serifText = "-";
            m_serifText.text = serifText;
            return;
        }

        foreach (LocalSaveData.SaveDataPlaylistEntry entry in listEntry)
        {
            // Entries with a negative m_playNo are left out of the text. Indices of 2000 or more
            // go to GetText unchanged, and lower ones are shifted up by one.
            if (entry.m_playNo >= 0)
            {
                serifText += (MenuBookmarkTextLoad.GetText(entry.m_index >= 2000 ? entry.m_index : entry.m_index + 1) + "　");
            }
        }

        // Truncates to the display length. If no entry added text, "-" is shown instead.
        serifText = GetViewSerifText(serifText);
        m_serifText.text = serifText == string.Empty ? "-" : serifText;
    }

    public void StartTextAnimation()
    {
        var listEntry = LocalSaveData.m_data.m_listPlaylist[m_id].m_listPlaylistEntryInfo;

        // An empty slot leaves the animation off.
        if (listEntry.Count > 0)
        {
            string serifText = string.Empty;
            foreach (var entry in listEntry)
            {
                if (entry.m_playNo >= 0)
                {
                    serifText += (MenuBookmarkTextLoad.GetText(entry.m_index >= 2000 ? entry.m_index : entry.m_index + 1) + "　");
                }
            }
            // Shows the full, untruncated text so that it can scroll.
            m_serifText.text = serifText;
            m_isTextAnimationPlay = true;
        }
    }

    public void EndTextAnimation()
    {
        m_isTextAnimationPlay = false;
        // Returns the text to x 0 and restores the truncated summary.
        m_serifText.rectTransform.anchoredPosition = new Vector2(0, m_serifText.rectTransform.anchoredPosition.y);
        UpdateSerifText();
    }

    /// <summary>
    /// テキストをクリック時
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);
        m_scaleAnimation.PlayScaleAnimation();

        // Selects the clicked row and deselects every other row.
        foreach (var item in BaseSingleton<MenuManager>.Instance.m_menuPlaylist.m_listPlaylistItem)
        {
            if (item.m_id == m_id)
            {
                ChangeSelectView(true);
                BaseSingleton<MenuManager>.Instance.m_menuPlaylist.m_nowSelectPlaylistId = m_id;

                var fotter = BaseSingleton<Fotter>.Instance;

                var playlistInfo = LocalSaveData.m_data.m_listPlaylist[m_id];
                if (playlistInfo.m_listPlaylistEntryInfo.Count > 0)
                {
                    fotter.SetEvent(BaseSingleton<MenuManager>.Instance.m_menuPlaylist.OnTapBack, BaseSingleton<MenuManager>.Instance.m_menuPlaylist.OnTapPlaylistPlay, BaseSingleton<MenuManager>.Instance.m_menuPlaylist.OnTapEdit, null, true);
                    // Selecting a non-empty slot restarts playback at once.
                    BaseSingleton<MenuManager>.Instance.m_menuPlaylist.StopPlaylist();
                    BaseSingleton<MenuManager>.Instance.m_menuPlaylist.OnTapPlaylistPlay();
                }
                else
                {
                    // For an empty slot, Edit is offered but Play is not.
                    fotter.SetEvent(BaseSingleton<MenuManager>.Instance.m_menuPlaylist.OnTapBack, null, BaseSingleton<MenuManager>.Instance.m_menuPlaylist.OnTapEdit, null, true);
                }
            }
            else
            {
                item.ChangeSelectView(false);
            }
        }
    }
}
