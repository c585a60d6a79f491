/*
 * Builds and sorts the list of bookmark rows and feeds it to an EnhancedScroller as its delegate.
 * Open loads saved bookmarks, plus system voices when that product is purchased, into m_dicData
 * keyed by index. Each row's playlist number comes from the given playlist. It then sorts by date,
 * reloads the scroller and fades the panel in. The scroller asks for rows by position, and
 * GetCellView maps each position onto m_dicData's enumeration order, which DoSort rebuilds in
 * sorted order. Cells and the player read and write the public fields here, and Update animates
 * the swiped row's delete slide every frame.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuBookmarkManager : MonoBehaviour, IEnhancedScrollerDelegate
{
    private enum EnumBookmarkSortType
    {
        Date,
        Length,
        Name,
        Index
    }
    /// <summary>
    /// Duration in seconds passed to UtilityFade for both the fade-in and the fade-out.
    /// </summary>
    private const float FADE_TIME = 0.1f;

    public EnhancedScroller m_scroller;
    public MenuBookmarkCell m_cellPrefab;
    public CanvasGroup m_group;
    public MenuBookmarkPlayer m_bookmarkPlayer;

    private float m_alpha;
    /// <summary>
    /// Keyed by bookmark index. Its enumeration order is the row order the scroller displays.
    /// </summary>
    public Dictionary<int, MenuBookmarkData> m_dicData = new Dictionary<int, MenuBookmarkData>();
    public int m_selectIndex = -1;  // 選択中の index
    private EnumBookmarkSortType m_sortType = EnumBookmarkSortType.Date;
    /// <summary>
    /// Index of the row whose delete button is slid out, or -1 for none.
    /// </summary>
    public int m_nowSwipIndex = -1; // 削除スワイプ中

    private void Update()
    {
        // 削除ボタン表示アルファ調整
        foreach (KeyValuePair<int, MenuBookmarkData> data in m_dicData)
        {
            // スワイプ中対象でない場合
            if (data.Key != m_nowSwipIndex)
            {
                // 表示していれば消す
                if (data.Value.m_moveAlpha > 0.0f)
                {
                    // At 10 units per second, a full slide in or out takes 0.1 s.
                    data.Value.m_moveAlpha -= Time.deltaTime * 10.0f;
                    if (data.Value.m_moveAlpha < 0)
                    {
                        data.Value.m_moveAlpha = 0.0f;
                    }
                }
            }
            else
            {
                if (data.Value.m_moveAlpha < 1.0f)
                {
                    data.Value.m_moveAlpha += Time.deltaTime * 10.0f;
                    if (data.Value.m_moveAlpha > 1.0f)
                    {
                        data.Value.m_moveAlpha = 1.0f;
                    }
                }
            }

            // Maps alpha 0..1 to an x offset of 0..200; for example, alpha 0.5 gives 100. Cells
            // read this to place the row and to show the delete button.
            data.Value.m_positionX = Mathf.Lerp(0f, 200f, data.Value.m_moveAlpha);
        }
    }

    /// <summary>
    /// ブックマーク画面を開く
    /// </summary>
    public void Open(LocalSaveData.SaveDataPlaylist nowPlaylist_)
    {
        // Selection and swipe are reset so no stale index survives a reopen.
        m_selectIndex = -1;
        m_nowSwipIndex = -1;

        // データの読み込み
        m_dicData.Clear();
        foreach (LocalSaveData.SaveDataBookmarkInfo data in LocalSaveData.m_data.m_bookmarkInfo)
        {
            // プレイリスト関連
            int registerNo = -1;
            foreach (LocalSaveData.SaveDataPlaylistEntry entry in nowPlaylist_.m_listPlaylistEntryInfo)
            {
                if (data.m_index == entry.m_index)
                {
                    registerNo = entry.m_playNo;
                    break;
                }
            }
            // Keys must be unique across bookmarks and system voices, since Dictionary.Add throws
            // on a duplicate key.
            m_dicData.Add(data.m_index, new MenuBookmarkData(data.m_index, registerNo, System.DateTime.Parse(data.m_datetime), false));
        }

        // システムボイス購入済なら
        if (LocalSaveData.IsProductPurchase(LocalSaveData.ProductNo.Product2))
        {
            // データの読み込み
            LocalSaveData.PurchaseSystemVoice();
            // System voice rows are flagged true. This places them after ordinary rows in every
            // sort and blocks their swipe in the cell.
            foreach (LocalSaveData.SaveDataBookmarkInfo data in LocalSaveData.m_data.m_systemVoiceInfo)
            {
                // プレイリスト関連
                int registerNo = -1;
                foreach (LocalSaveData.SaveDataPlaylistEntry entry in nowPlaylist_.m_listPlaylistEntryInfo)
                {
                    if (data.m_index == entry.m_index)
                    {
                        registerNo = entry.m_playNo;
                        break;
                    }
                }
                m_dicData.Add(data.m_index, new MenuBookmarkData(data.m_index, registerNo, System.DateTime.Parse(data.m_datetime), true));
            }
        }

        // ソート
        m_sortType = EnumBookmarkSortType.Date;
        // Resets to date order without advancing the sort type.
        DoSort(false);

        // セル設定
        gameObject.SetActive(true);
        // The object is activated and the delegate assigned before ReloadData, so the scroller can
        // query cell counts and views from this instance.
        m_scroller.Delegate = this;
        m_scroller.ReloadData();

        // フェードアップデート
        StartCoroutine(FadeUpdate(UtilityFade.FadeType.FADE_IN));
    }

    /// <summary>
    /// ブックマーク画面を閉じる
    /// </summary>
    public void Close()
    {
        // フェードアップデート
        StartCoroutine(FadeUpdate(UtilityFade.FadeType.FADE_OUT));
    }

    /// <summary>
    /// フェードアップデート
    /// </summary>
    private IEnumerator FadeUpdate(UtilityFade.FadeType type_)
    {
        // Starts from the far end of the fade: 0 for a fade-in and 1 for a fade-out.
        m_alpha = type_ == UtilityFade.FadeType.FADE_IN ? 0.0f : 1.0f;
        m_group.alpha = m_alpha;
        // UtilityFade.UpdateAlpha steps m_alpha and returns true when finished. Each step waits
        // one frame.
        while (UtilityFade.UpdateAlpha(type_, FADE_TIME, ref m_alpha, 1.0f, 0.0f) == false)
        {
            m_group.alpha = m_alpha;
            yield return 0;
        }

        // 状態別に更新
        if (type_ == UtilityFade.FadeType.FADE_IN)
        {
            // The final value is pinned so the group ends fully shown or fully hidden. Fading out
            // also deactivates the panel.
            m_alpha = 1.0f;
        }
        else
        {
            m_alpha = 0.0f;
            gameObject.SetActive(false);
        }
        m_group.alpha = m_alpha;
    }

    /// <summary>
    /// セル数を取得
    /// </summary>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return m_dicData.Count;
    }

    /// <summary>
    /// セルのサイズを取得
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row has the same fixed height.
        return 210f;
    }

    /// <summary>
    /// セルを取得
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        MenuBookmarkCell cellView = scroller.GetCellView(m_cellPrefab) as MenuBookmarkCell;

        // ブックマークidに対するテキスト取得
        List<MenuBookmarkData> listData = m_dicData.Values.ToList<MenuBookmarkData>();
        cellView.SetData(listData[dataIndex]);

        return cellView;
    }

    public void UpdateView()
    {
        // Reloading at the current normalized position keeps the list from jumping back to the
        // top.
        m_scroller.ReloadData(m_scroller.NormalizedScrollPosition);
    }

    /// <summary>
    /// ソートして表示を更新
    /// </summary>
    public void DoSort(bool isChange_)
    {
        // ソートの切り替えが要求されている
        if (isChange_)
        {
            // Advancing wraps back to Date on reaching Index, so repeated sort taps cycle Date,
            // Length, Name.
            m_sortType++;
            if (m_sortType == EnumBookmarkSortType.Index)
            {
                m_sortType = EnumBookmarkSortType.Date;
            }
        }

        // ソートタイプで表示する
        switch (m_sortType)
        {
            case EnumBookmarkSortType.Date: BaseSingleton<Fotter>.Instance.SetImage(Fotter.EnumFotterButtonType.Skip, Fotter.EnumUIType.SortRegister); break;
            case EnumBookmarkSortType.Length: BaseSingleton<Fotter>.Instance.SetImage(Fotter.EnumFotterButtonType.Skip, Fotter.EnumUIType.SortLength); break;
            case EnumBookmarkSortType.Name: BaseSingleton<Fotter>.Instance.SetImage(Fotter.EnumFotterButtonType.Skip, Fotter.EnumUIType.SortName); break;
            case EnumBookmarkSortType.Index: BaseSingleton<Fotter>.Instance.SetImage(Fotter.EnumFotterButtonType.Skip, Fotter.EnumUIType.SortIndex); break;
        }

        // データをソートするよ
        List<KeyValuePair<int, MenuBookmarkData>> listData = m_dicData.ToList<KeyValuePair<int, MenuBookmarkData>>();
        // Every mode puts playlist rows first, ordered by play number, then ordinary rows ahead of
        // system voices. Only after that does it apply its own key.
        listData.Sort((a, b) =>
        {
            int sort = 0;
            switch (m_sortType)
            {
                case EnumBookmarkSortType.Date:
                    sort = SortRegister(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortRegisterNo(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortSystemVoice(a.Value, b.Value);
                    // Date has no index tiebreak, so rows with equal dates compare as equal.
                    sort = (sort != 0) ? sort : SortDate(a.Value, b.Value);
                    return sort;
                case EnumBookmarkSortType.Length:
                    sort = SortRegister(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortRegisterNo(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortSystemVoice(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortTextLength(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortIndex(a.Value, b.Value);
                    return sort;
                case EnumBookmarkSortType.Name:
                    sort = SortRegister(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortRegisterNo(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortSystemVoice(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortName(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortIndex(a.Value, b.Value);
                    return sort;
                case EnumBookmarkSortType.Index:
                    sort = SortRegister(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortRegisterNo(a.Value, b.Value);
                    sort = (sort != 0) ? sort : SortSystemVoice(a.Value, b.Value);
                    return (sort != 0) ? sort : SortIndex(a.Value, b.Value);
            }
            return 0;
        });

        // ソート後をDictionaryに向く
        m_dicData = new Dictionary<int, MenuBookmarkData>();
        foreach (KeyValuePair<int, MenuBookmarkData> data in listData)
        {
            m_dicData.Add(data.Key, data.Value);
        }

        UpdateView();
    }

    /// <summary>
    /// Returns -1 when only a is registered, 1 when only b is, and 0 when both or neither are.
    /// </summary>
    private int SortRegister(MenuBookmarkData a_, MenuBookmarkData b_)
    {
        int sort = 0;
        if (a_.m_registerNo >= 0)
        {
            sort = -1;
            if (b_.m_registerNo >= 0)
            {
                sort = 0;
            }
        }
        else if (b_.m_registerNo >= 0)
        {
            sort = 1;
        }
        return sort;
    }

    /// <summary>
    /// Rows of the same kind tie; otherwise the system voice sorts after the ordinary row.
    /// </summary>
    private int SortSystemVoice(MenuBookmarkData a_, MenuBookmarkData b_)
    {
        int sort = (a_.m_isSystemVoice == b_.m_isSystemVoice ? 0 : -1);
        if (sort != 0)
        {
            sort = a_.m_isSystemVoice ? 1 : -1;
        }

        return sort;
    }

    /// <summary>
    /// Unregistered rows go after registered ones and tie with each other. Two registered rows
    /// order by number: 3 against 1 gives 2, so 1 comes first.
    /// </summary>
    private int SortRegisterNo(MenuBookmarkData a_, MenuBookmarkData b_)
    {
        // ソート番号が負の場合
        if (a_.m_registerNo < 0 ||
            b_.m_registerNo < 0)
        {
            // どちらかが負の場合
            if (a_.m_registerNo < 0)
            {
                if (b_.m_registerNo < 0)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (a_.m_registerNo < 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        }
        return a_.m_registerNo - b_.m_registerNo;
    }

    private int SortIndex(MenuBookmarkData a_, MenuBookmarkData b_)
    {
        return a_.m_index - b_.m_index;
    }

    /// <summary>
    /// Compares the UTF-8 bytes written out as hex text (for example, "AB" becomes "41-42") rather
    /// than comparing the strings directly.
    /// </summary>
    private int SortName(MenuBookmarkData a_, MenuBookmarkData b_)
    {
        byte[] bytesA = System.Text.Encoding.UTF8.GetBytes(a_.m_serif);
        string hexA = System.BitConverter.ToString(bytesA);
        byte[] bytesB = System.Text.Encoding.UTF8.GetBytes(b_.m_serif);
        string hexB = System.BitConverter.ToString(bytesB);

        return hexA.CompareTo(hexB);
    }

    private int SortTextLength(MenuBookmarkData a_, MenuBookmarkData b_)
    {
        // Shorter lines come first; equal lengths fall through to the index tiebreak.
        return a_.m_serif.Length - b_.m_serif.Length;
    }

    private int SortDate(MenuBookmarkData a_, MenuBookmarkData b_)
    {
        // Older dates come first.
        return a_.m_getDate.CompareTo(b_.m_getDate);
    }
}
