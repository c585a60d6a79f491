/*
 * Shows a blinking tap prompt and raises m_isTouch once OnTouchScreen is called, and TitleScene
 * polls this flag each frame. StartTouchScreen must run first to activate the object, enable the
 * button and start the tween.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タップ画面
/// </summary>
public class TitleTouchScreen : MonoBehaviour
{
    public bool m_isTouch { get; private set; }                     //! タッチしたか

    [SerializeField]
    private Text m_pleaseTouch;         //! タップ文章のText
    [SerializeField]
    private UtilityTweenAlpha m_tween;  //! タップ文章のTween
    [SerializeField]
    private Button m_startButton;       //! 開始ボタン

    private void Awake() {
        m_isTouch = false;
        //! マスタデータからタップ画面のTween時間を取得
        m_tween.m_tweenTime = TitleManager.Instance.m_masterData.PLEASE_TOUCH_TWEEN_TIME;
    }

    private void Update() {
        // Copies the tween's alpha into the prompt text every frame while keeping its RGB.
        m_pleaseTouch.color = new Color(m_pleaseTouch.color.r, m_pleaseTouch.color.g, m_pleaseTouch.color.b, m_tween.m_alpha);
    }

    /// <summary>
    /// 画面のタッチを開始できる状態にする
    /// </summary>
    public void StartTouchScreen() {
        gameObject.SetActive(true);
        m_startButton.enabled = true;
        m_tween.StartTween();
    }

    /// <summary>
    /// 画面のタップを終了できる状態にする
    /// </summary>
    public void OnTouchScreen() {
        m_isTouch = true;
        // m_isTouch is not cleared anywhere outside Awake, so the caller deactivates this object
        // to act on a tap only once.
        m_startButton.enabled = false;
        m_tween.EndTween();
    }
}
