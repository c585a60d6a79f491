/*
 * Common row behaviour for playlist items: a horizontal swipe slides the row to reveal or hide a
 * delete button, the summary text is truncated for display, and selection is styled. OnPointerDown
 * records where the first touch started and arms input. Update then waits until that touch leaves
 * its began, moved or stationary phase and judges the swipe once. Subclasses supply EndDeleteSwip
 * to close other rows, and m_isNotDelete, when true, turns swipe handling off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// プレイリスト

public class MenuPlaylistItemBase : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Number of characters shown before the summary is truncated.
    /// </summary>
    const int MAX_VIEW_TEXT_COUNT = 12;

    /// <summary>
    /// Minimum horizontal travel, in screen pixels, for a swipe to count.
    /// </summary>
    const float DELETE_SWIP_RANGE = 150;
    const float DELETE_SWIP_MOVE_TIME = 0.1f;

    public UtilityScaleAnimation m_scaleAnimation;

    public Button m_buttonDelete;

    public RectTransform m_moveObject;

    public Text m_serifText;

    public Image m_imageSelectBG;

    public MasterDataLocalizeText m_masterDataLocalizeText;

    public Text m_textDeleteButton;

    Vector3 m_swipStartPosition;

    Vector3 m_swipEndPosition;

    [HideInInspector]
    public bool m_isDeleteSwipNow;

    [HideInInspector]
    public Vector3 m_moveBeforePosition;

    float m_moveAlpha = 1;

    /// <summary>
    /// Set by OnPointerDown and cleared once the swipe has been judged.
    /// </summary>
    bool m_isNowInput;

    protected bool m_isSelectNow;

    protected bool m_isNotDelete;

    public void Update()
    {
        if (m_isNowInput == false)
        {
            return;
        }

        // While a touch is still down, judging waits. An ended or canceled touch supplies the end
        // position, and with no touches the swipe is judged this frame from the stored positions.
        if (Input.touchCount > 0)
        {
            var touch = Input.touches[0];
            switch (touch.phase)
            {
                case TouchPhase.Began:
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    return;
            }
            m_swipEndPosition = touch.position;
        }
        m_isNowInput = false;

        if (Input.touchCount > 0)
        {
            var touch = Input.touches[0];
            m_swipEndPosition = touch.position;
        }

        if (m_isNotDelete == false)
        {
            // Example: a start x of 100 and an end x of 300 give a travel of 200. That is over 150
            // and rightward, so a closed row opens.
            float xMove = Mathf.Abs(m_swipStartPosition.x - m_swipEndPosition.x);
            if (xMove >= DELETE_SWIP_RANGE)
            {
                // An open row closes on a leftward swipe. A closed row opens on a rightward swipe,
                // after EndDeleteSwip closes the others. The other direction in each case does
                // nothing.
                if (m_isDeleteSwipNow == true)
                {
                    if (m_swipStartPosition.x > m_swipEndPosition.x)
                    {
                        StartCoroutine(UpdateMoveView(UtilityFade.FadeType.FADE_IN));
                        m_isDeleteSwipNow = false;
                    }
                }
                else
                {
                    if (m_swipStartPosition.x < m_swipEndPosition.x)
                    {
                        EndDeleteSwip();
                        StartCoroutine(UpdateMoveView(UtilityFade.FadeType.FADE_OUT));
                        m_isDeleteSwipNow = true;
                    }
                }
            }
        }
        m_isNowInput = false;
    }

    /// <summary>
    /// 削除の横スワイプが開いていれば閉じる
    /// </summary>
    public virtual void EndDeleteSwip() { }

    /// <summary>
    /// 表示用のテキスト生成
    /// </summary>
    protected string GetViewSerifText(string textSerif_)
    {
        string viewText = textSerif_;
        // A string of exactly 12 characters passes through unchanged, because the loop ends before
        // the ellipsis is added.
        if (viewText.Length >= MAX_VIEW_TEXT_COUNT)
        {
            int addCount = 0;
            string addSerifText = string.Empty;
            foreach (char serif in viewText)
            {
                // Example: a 20-character string becomes its first 12 characters followed by a
                // full-width space and "...".
                if (addCount >= MAX_VIEW_TEXT_COUNT)
                {
                    addSerifText += "　..."; break;
                }
                addSerifText += serif;
                addCount++;
            }
            viewText = addSerifText;
        }
        return viewText;
    }


    public IEnumerator UpdateMoveView(UtilityFade.FadeType type_)
    {
        // The delete button stays hidden while the row slides.
        if (type_ == UtilityFade.FadeType.FADE_OUT)
        {
            m_buttonDelete.gameObject.SetActive(false);
        }

        // FADE_OUT starts at 0, which places the row 200 units right of m_moveBeforePosition.
        // FADE_IN starts at 1, which places it at m_moveBeforePosition.
        m_moveAlpha = type_ == UtilityFade.FadeType.FADE_OUT ? 0 : 1;
        while (UtilityFade.UpdateAlpha(type_, DELETE_SWIP_MOVE_TIME, ref m_moveAlpha, 1.0f, 0.0f) == false)
        {
            m_moveObject.anchoredPosition = new Vector2(Mathf.Lerp(m_moveBeforePosition.x, m_moveBeforePosition.x + 200, 1.0f - m_moveAlpha), m_moveBeforePosition.y);
            yield return 0;
        }
        // Pins the end position however UpdateAlpha stepped: FADE_OUT ends at m_moveBeforePosition
        // and FADE_IN ends 200 units to its right.
        m_moveAlpha = type_ == UtilityFade.FadeType.FADE_OUT ? 1 : 0;
        m_moveObject.anchoredPosition = new Vector2(Mathf.Lerp(m_moveBeforePosition.x, m_moveBeforePosition.x + 200, 1.0f - m_moveAlpha), m_moveBeforePosition.y);

        if (type_ == UtilityFade.FadeType.FADE_OUT)
        {
            m_buttonDelete.gameObject.SetActive(true);
        }

        yield return 0;
    }

    public void ChangeSelectView(bool isSelectNow_)
    {
        m_isSelectNow = isSelectNow_;
        m_imageSelectBG.gameObject.SetActive(isSelectNow_);
        // A selected row shows its background with black text; an unselected row hides it and uses
        // white text.
        m_serifText.color = isSelectNow_ ? Color.black : Color.white;
    }

    /// <summary>
    /// テキストをタッチ時
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Records only the first touch's position. With no touch, the previous start position is
        // kept.
        if (Input.touchCount > 0)
        {
            var touch = Input.touches[0];
            m_swipStartPosition = touch.position;
        }
        m_isNowInput = true;
    }

    /// <summary>
    /// テキストをクリック終了時
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) { }
}
