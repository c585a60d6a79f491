/*
 * Displays one bookmarked line as a scroller row and handles its taps, swipes, delete button and
 * register button. Each row reads and writes shared state on the MenuManager's bookmark manager:
 * the selected index, the swiped index, the per-row slide offset in m_dicData, and the player's
 * now-playing index and text offset. SetData fills the row when the scroller binds it. Update then
 * refreshes text scrolling and the delete slide every frame from that shared state. Deleting or
 * registering edits LocalSaveData, saves it, recomputes playlist numbers and asks the manager to
 * reload the view.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuBookmarkCell : EnhancedScrollerCellView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    private const int MAX_VIEW_TEXT_COUNT = 12;
    /// <summary>
    /// Upper bound on entries per playlist, checked in OnTapRegister before a new entry is
    /// appended.
    /// </summary>
    private const int MAX_REGISTER_COUNT = 10;
    /// <summary>
    /// Minimum horizontal travel in screen pixels, from touch-down to touch-end, that counts as a
    /// delete swipe.
    /// </summary>
    private const float DELETE_SWIP_RANGE = 150f;

    public Text m_textSerif;
    public Image m_imageSelect;
    public Text m_textRegister;
    public Image m_imageRegister;
    public Button m_buttonDelete;
    public RectTransform m_moveObject;
    public Text m_textDeleteButton;
    public MasterDataLocalizeText m_masterDataLocalizeText;
    public UtilityScaleAnimation m_scaleAnimation;

    /// <summary>
    /// Bookmark index bound by SetData. It keys this row into m_dicData and is compared against the
    /// selected, swiped and playing indices.
    /// </summary>
    private int m_index;
    private string m_serif;
    /// <summary>
    /// Set by OnPointerDown and consumed by Update when the first touch ends or is cancelled.
    /// </summary>
    private Vector3 m_swipStartPosition;
    private bool m_isSwip;

    public void SetData(MenuBookmarkData data_)
    {
        m_textSerif.text = GetViewSerifText(data_.m_serif);
        // The selected row gets black text, matching the highlight image shown below; all other
        // rows are white.
        m_textSerif.color = data_.m_index == BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_selectIndex ? Color.black : Color.white;

        // 再生中ならスクロールさせる
        m_textSerif.rectTransform.anchoredPosition = new Vector2(
            BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.m_nowPlayIndex == data_.m_index ?
            BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.m_textPositionX :
            0,
            m_textSerif.rectTransform.anchoredPosition.y);

        m_imageSelect.gameObject.SetActive(data_.m_index == BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_selectIndex);

        // プレイリスト登録中ならテキスト変更
        m_textRegister.text = data_.m_registerNo >= 0 ? (data_.m_registerNo + 1).ToString() : string.Empty;
        // m_registerNo is zero-based, so the badge above shows 1 for the first playlist slot. A
        // value of -1 means unregistered and hides the badge.
        m_imageRegister.gameObject.SetActive(data_.m_registerNo >= 0);

        // 削除ボタンテキスト
        m_textDeleteButton.text = m_masterDataLocalizeText.GetLungaugeText("PLAYLIST_DELETE", LocalSaveData.GetNowLanguage());

        // 更新用データ
        m_index = data_.m_index;
        // Kept so Update can switch between the full and truncated text every frame without
        // rebinding.
        m_serif = data_.m_serif;
    }

    /// <summary>
    /// Runs every frame. The playing row shows its full line shifted by the player's offset, while
    /// every other row reverts to the truncated text at x = 0.
    /// </summary>
    private void Update()
    {
        // 再生中ならスクロールさせる
        if (BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.m_nowPlayIndex == m_index)
        {
            m_textSerif.text = m_serif;
            m_textSerif.rectTransform.anchoredPosition = new Vector2(
                BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.m_textPositionX,
                m_textSerif.rectTransform.anchoredPosition.y);
        }
        else
        {
            m_textSerif.text = GetViewSerifText(m_serif);
            m_textSerif.rectTransform.anchoredPosition = new Vector2(
                0,
                m_textSerif.rectTransform.anchoredPosition.y);
        }

        // タッチ移動したか調べる
        if (m_isSwip)
        {
            // タッチしていたか?
            if (Input.touchCount > 0)
            {
                // Only the first touch is tracked, and the swipe is judged only when that touch
                // ends or is cancelled.
                Touch nowTouch = Input.touches[0];
                switch (nowTouch.phase)
                {
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        UpdateDeleteSwipCheck(nowTouch.position);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With no touches, for example a mouse press, the pending swipe is dropped, so
                // swipe-to-delete needs touch input.
                m_isSwip = false;
            }
        }

        // 削除ボタン表示
        m_buttonDelete.gameObject.SetActive(BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData[m_index].m_positionX > 0);
        m_moveObject.anchoredPosition = new Vector2(BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData[m_index].m_positionX, 0);
    }

    /// <summary>
    /// 削除スワイプチェック
    /// </summary>
    private void UpdateDeleteSwipCheck(Vector3 endPosition_)
    {
        // Example: a start x of 100 and an end x of 280 give 180, which passes the 150 threshold.
        // Moving right opens this row's delete button; moving left closes it only if this row is
        // the open one. Shorter moves change nothing.
        float xMove = Mathf.Abs(m_swipStartPosition.x - endPosition_.x);
        if (xMove >= DELETE_SWIP_RANGE)
        {
            if (m_swipStartPosition.x < endPosition_.x)
            {
                // Only one row can be open at a time, because the manager slides out just the row
                // matching m_nowSwipIndex.
                BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_nowSwipIndex = m_index;
            }
            else
            {
                if (BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_nowSwipIndex == m_index)
                {
                     BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_nowSwipIndex = -1;
                }
            }
        }
        
        // Cleared in every case, so one touch produces at most one check.
        m_isSwip = false;
    }

    /// <summary>
    /// セリフ表記文字列取得
    /// </summary>
    private string GetViewSerifText(string sSerif_)
    {
        // Example: a 15-character line shows its first 12 characters plus a spaced ellipsis. Lines
        // of 12 characters or fewer are shown unchanged.
        if (sSerif_.Length > MAX_VIEW_TEXT_COUNT)
        {
            return sSerif_.Substring(0, MAX_VIEW_TEXT_COUNT) + "　...";
        }
        else
        {
            return sSerif_;
        }
    }

    /// <summary>
    /// 削除ボタンが押された
    /// </summary>
    public void OnTapDelete()
    {
        // Both playback modes are stopped first, so the player cannot keep going with a line that
        // is about to be removed.
        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.BookmarkDelete);

        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.Stop();
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.StopPlaylist();

        // データのインデックス検索
        int dataIndex = 0;
        // The loop stops at the entry whose m_index matches this row, leaving dataIndex at that
        // entry's position in the saved list.
        foreach (LocalSaveData.SaveDataBookmarkInfo data in LocalSaveData.m_data.m_bookmarkInfo)
        {
            if (data.m_index == m_index)
            {
                break;
            }

            dataIndex++;
        }

        // キャッシュから削除
        LocalSaveData.m_data.m_bookmarkInfo.RemoveAt(dataIndex);

        // プレイリストのキャッシュから削除
        foreach (LocalSaveData.SaveDataPlaylist dataPlaylist in LocalSaveData.m_data.m_listPlaylist)
        {
            // Position of the matching entry within this playlist, used by RemoveAt below.
            int entryIndex = 0;
            foreach (LocalSaveData.SaveDataPlaylistEntry entry in dataPlaylist.m_listPlaylistEntryInfo)
            {
                if (entry.m_index == m_index)
                {
                    // Play numbers after the removed one shift down by one so they stay
                    // contiguous. For example, 0, 1, 2 with 1 removed become 0, 1.
                    int no = entry.m_playNo;
                    foreach (LocalSaveData.SaveDataPlaylistEntry entryBefore in dataPlaylist.m_listPlaylistEntryInfo)
                    {
                        if (entryBefore.m_playNo > no)
                        {
                            entryBefore.m_playNo--;
                        }
                    }
                    dataPlaylist.m_listPlaylistEntryInfo.RemoveAt(entryIndex);
                    // Leaving the loop right after RemoveAt is required, because continuing a
                    // foreach over a list that was just changed would throw.
                    break;
                }

                entryIndex++;
            }
        }
        // Saved once, after every playlist has been cleaned.
        LocalSaveData.Save();

        // プレイリスト更新
        int selectPlaylistID = BaseSingleton<MenuManager>.Instance.m_menuPlaylist.m_nowSelectPlaylistId;
        // Only the currently selected playlist drives the shown numbers. Every row's m_registerNo
        // is reset to -1 and refilled from it, including the row about to be removed.
        List<LocalSaveData.SaveDataPlaylistEntry> entryList = LocalSaveData.m_data.m_listPlaylist[selectPlaylistID].m_listPlaylistEntryInfo;
        foreach (KeyValuePair<int, MenuBookmarkData> idData in BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData)
        {
            idData.Value.m_registerNo = -1;
            foreach (LocalSaveData.SaveDataPlaylistEntry entry in entryList)
            {
                if (idData.Value.m_index == entry.m_index)
                {
                    idData.Value.m_registerNo = entry.m_playNo;
                    break;
                }
            }
        }

        // ボタンの有効/無効を判定
        LocalSaveData.SaveDataPlaylist nowPlaylist = LocalSaveData.m_data.m_listPlaylist[BaseSingleton<MenuManager>.Instance.m_menuPlaylist.m_nowSelectPlaylistId];
        // Tells the footer how many bookmarks and playlist entries exist so it can enable or
        // disable its buttons. The bookmark count is taken before the Remove below, so it still
        // includes this row.
        BaseSingleton<MenuManager>.Instance.m_menuPlaylist.FotterButtonChangeActive
            (BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData.Count, nowPlaylist.m_listPlaylistEntryInfo.Count);

        // セル更新
        if (BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_selectIndex == m_index)
        {
            // Selection and swipe are cleared before the row's data is removed, so no shared index
            // points at a missing key when the view reloads.
            BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_selectIndex = -1;
        }
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_nowSwipIndex = -1;
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData.Remove(m_index);
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.UpdateView();
    }

    /// <summary>
    /// A click plays this line and toggles selection. Clicking the selected row again deselects it,
    /// but playback starts either way.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision);

        m_scaleAnimation.PlayScaleAnimation();

        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_bookmarkPlayer.Play(m_index);
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_selectIndex = 
            BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_selectIndex == m_index ? -1 : m_index; 
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.UpdateView();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // System voice rows never start a swipe, so they cannot reach the delete button.
        if (BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData[m_index].m_isSystemVoice)
        {
            return;
        }

        // The first touch is recorded only if one exists. m_isSwip is set regardless, and Update
        // clears it when no touch is found.
        if (Input.touchCount > 0)
        {
            Touch nowTouch = Input.touches[0];
            m_swipStartPosition = nowTouch.position;
        }
        m_isSwip = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    /// <summary>
    /// 登録ボタンが押された
    /// </summary>
    public void OnTapRegister()
    {
        m_scaleAnimation.PlayScaleAnimation();

        // data is the manager's shared row object, so the changes below are visible wherever the
        // manager hands it out.
        MenuBookmarkData data = BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData[m_index];
        int nowSelectPlaylistID = BaseSingleton<MenuManager>.Instance.m_menuPlaylist.m_nowSelectPlaylistId;

        // すでに登録されているならそのプレイリストから削除
        if (data.m_registerNo >= 0)
        {
            BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Cancel);

            data.m_registerNo = -1;
            m_textRegister.text = string.Empty;

            // キャッシュデータのsaveDataPlaylistEntryのindexを取得
            int saveDataIndex = 0;
            // Finds this bookmark's position in the selected playlist's entry list.
            foreach (LocalSaveData.SaveDataPlaylistEntry entry in LocalSaveData.m_data.m_listPlaylist[nowSelectPlaylistID].m_listPlaylistEntryInfo)
            {
                if (entry.m_index == data.m_index)
                {
                    break;
                }

                saveDataIndex++;
            }

            // キャッシュから削除
            LocalSaveData.m_data.m_listPlaylist[nowSelectPlaylistID].m_listPlaylistEntryInfo.RemoveAt(saveDataIndex);

            // 削除した番号より後のプレイリストナンバーをすべて-1する
            foreach (LocalSaveData.SaveDataPlaylistEntry entry in LocalSaveData.m_data.m_listPlaylist[nowSelectPlaylistID].m_listPlaylistEntryInfo)
            {
                // The list position is treated as the removed play number. For example, with
                // entries numbered 0, 1, 2 in list order, removing position 1 turns 2 into 1.
                if (entry.m_playNo > saveDataIndex)
                {
                    entry.m_playNo--;
                }

                // プレイリスト番号を表示用データに反映
                foreach (KeyValuePair<int, MenuBookmarkData> idData in BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData)
                {
                    // Each remaining entry's new number is copied into the matching row data, so
                    // the badges update on the next UpdateView.
                    if (idData.Value.m_index == entry.m_index)
                    {
                        idData.Value.m_registerNo = entry.m_playNo;
                    }
                }
            }
        }
        else
        {
            // The registration sound plays even when the playlist is full. At 10 entries nothing
            // is added, yet the save and view refresh below still run.
            BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.BookmarkRegistration);

            // 登録上限を把握
            if (LocalSaveData.m_data.m_listPlaylist[nowSelectPlaylistID].m_listPlaylistEntryInfo.Count < MAX_REGISTER_COUNT)
            {
                // 新しいプレイリスト番号で登録してキャッシュに保持
                data.m_registerNo = LocalSaveData.m_data.m_listPlaylist[nowSelectPlaylistID].m_listPlaylistEntryInfo.Count;
                m_textRegister.text = (data.m_registerNo + 1).ToString();
                // The new entry takes the next play number, which equals the current count. For
                // example, a playlist of 3 gives number 3, shown as 4.
                LocalSaveData.m_data.m_listPlaylist[nowSelectPlaylistID].m_listPlaylistEntryInfo.Add(
                    new LocalSaveData.SaveDataPlaylistEntry(data.m_index, data.m_registerNo));
            }
        }

        // セーブ
        LocalSaveData.Save();

        // ボタンの有効/無効を判定
        LocalSaveData.SaveDataPlaylist nowPlaylist = LocalSaveData.m_data.m_listPlaylist[nowSelectPlaylistID];
        BaseSingleton<MenuManager>.Instance.m_menuPlaylist.FotterButtonChangeActive(
            BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData.Count,
            nowPlaylist.m_listPlaylistEntryInfo.Count);

        // セル更新
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData[m_index] = data;
        // Reloads while keeping the scroll position, which rebinds the visible cells through
        // SetData.
        BaseSingleton<MenuManager>.Instance.m_bookmarkManager.UpdateView();
    }
}
