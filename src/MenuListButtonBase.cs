/*
 * Base for menu panels that open over the menu list with a staged animation and close by reversing
 * it. StartView runs FadeIn, which locks the list buttons, calls the Initialization hook, fades
 * the other list entries out, slides and darkens this panel's entry button, fades the panel in and
 * calls FadeInEnd. OnTapBack calls BackEnd and runs FadeOut, which resets the footer, replays the
 * stages in reverse, unlocks the list and deactivates the panel. The three stage coroutines share
 * m_alpha and run one after another, each resetting it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuListButtonBase : MonoBehaviour
{
    /// <summary>フェード時間(秒)</summary>
    const float FADE_TIME = 0.1f ;
    /// <summary>インターバル(秒)</summary>
    const float INTERVAL_TIME = 0.05f ;
    /// <summary>移動時間(秒)</summary>
    const float MOVE_TIME = 0.1f ;

    /// <summary>
    /// Position of this panel's own entry in MenuList.m_listGroup; that entry is left untouched
    /// while the others fade.
    /// </summary>
    [SerializeField]
    int m_index;

	public CanvasGroup m_group;
    public RectTransform m_moveTarget;
    public CanvasGroup m_moveButtonBack;
    public Image m_moveButtonIcon;
    public Text m_moveButtonText;

    //処理中に使うアルファ値
    float m_alpha = 0f;

    //移動前座標保存用
    Vector3 m_firstPosition;

    public void StartView()
    {
        gameObject.SetActive( true );
        StartCoroutine( FadeIn() );
    }

    //派生クラスで別の初期化処理を挿入したい時に
    public virtual void Initialization()
    {
    }

    /// <summary>
    /// The entry's resting position is captured before the first move, and FadeOut later slides
    /// back to it, so a close relies on this panel having been opened through FadeIn.
    /// </summary>
    IEnumerator FadeIn()
    {
        //ボタンの無効化
        BaseSingleton<MenuManager>.Instance.m_menuList.SetButtonEnable( false );

        //自身の初期化
        Initialization();

        //移動前座標の保存
        m_firstPosition = m_moveTarget.anchoredPosition;

        //一覧背景、ボタンの消去
        yield return StartCoroutine( UpdateMenuListView( UtilityFade.FadeType.FADE_OUT ) );

        //INTERVAL_TIME秒待機
        yield return new WaitForSeconds( INTERVAL_TIME );

        //移動ボタンの消去
        yield return StartCoroutine( UpdateMenuButtonPosition( UtilityFade.FadeType.FADE_OUT ) );

        //INTERVAL_TIME秒待機
        yield return new WaitForSeconds( INTERVAL_TIME );

        //フェードイン中
        yield return StartCoroutine( UpdateNextView( UtilityFade.FadeType.FADE_IN ) );

        //終了処理
        FadeInEnd();

        yield return 0;
    }

    //フェードインでの終了時に実行される
    public virtual void FadeInEnd()
    {
    }

    /// <summary>
    /// Before reversing, the footer icons return to Back, Rewind, Skip and BookmarkOff, and back is
    /// rebound to leave for the Title scene. This undoes whatever a panel set while it was open.
    /// </summary>
    IEnumerator FadeOut()
    {
        //フッターを通常の表示に戻す
		BaseSingleton<Fotter>.Instance.SetImage( Fotter.EnumFotterButtonType.Back, Fotter.EnumUIType.Back ) ;
        BaseSingleton<Fotter>.Instance.SetImage( Fotter.EnumFotterButtonType.Rewind, Fotter.EnumUIType.Rewind ) ;
        BaseSingleton<Fotter>.Instance.SetImage( Fotter.EnumFotterButtonType.Skip, Fotter.EnumUIType.Skip ) ;
        BaseSingleton<Fotter>.Instance.SetImage( Fotter.EnumFotterButtonType.Center, Fotter.EnumUIType.BookmarkOff ) ;

        //戻るボタンでタイトルへ
        BaseSingleton<Fotter>.Instance.SetEvent( () =>
        {
            BaseSingleton<SoundManager>.Instance.PlaySe( DefineSeName.SeID.Cancel, true ) ;
            BaseSingleton<SceneManager>.Instance.SceneEnd( "Title" );
            BaseSingleton<Fotter>.Instance.SetEnable( false ) ;
        }, null, null, null, true );

        //フェードアウト開始
        yield return StartCoroutine( UpdateNextView( UtilityFade.FadeType.FADE_OUT ) );

        //INTERVAL_TIME秒待機
        yield return new WaitForSeconds( INTERVAL_TIME );

        //移動ボタンの出現
        yield return StartCoroutine( UpdateMenuButtonPosition( UtilityFade.FadeType.FADE_IN ) );

        //INTERVAL_TIME秒待機
        yield return new WaitForSeconds( INTERVAL_TIME );

        //一覧の背景、ボタンの出現
        yield return StartCoroutine( UpdateMenuListView( UtilityFade.FadeType.FADE_IN ) );

        //ボタンの有効化
        BaseSingleton<MenuManager>.Instance.m_menuList.SetButtonEnable( true );

        //アクティブの切り替え
        gameObject.SetActive( false );

        // Nothing after the deactivation above resumes, because deactivating a GameObject stops
        // the coroutines running on it.
        yield return 0;
    }

    IEnumerator UpdateMenuListView( UtilityFade.FadeType fadeType_ )
    {
        // Starts at 0 for fade-in and 1 for fade-out. UtilityFade.UpdateAlpha steps the value over
        // FADE_TIME, and the loop ends once it returns true.
        m_alpha = ( fadeType_ == UtilityFade.FadeType.FADE_IN ) ? 0f : 1f ;
        while( !UtilityFade.UpdateAlpha( fadeType_, FADE_TIME, ref m_alpha, 1f, 0f ) )
        {
            for( int i = 0; i < BaseSingleton<MenuManager>.Instance.m_menuList.m_listGroup.Count; i++ )
            {
                if( i != m_index )
                {
                    BaseSingleton<MenuManager>.Instance.m_menuList.m_listGroup[ i ].alpha = m_alpha ;
                }
            }
            yield return 0 ;
        }

        // The end value is snapped after the loop so the final alpha is exactly 0 or 1. Entries
        // accept raycasts only when shown, so hidden ones cannot be tapped.
        m_alpha = ( fadeType_ == UtilityFade.FadeType.FADE_IN ) ? 1f : 0f ;

        for( int i = 0; i < BaseSingleton<MenuManager>.Instance.m_menuList.m_listGroup.Count; i++ )
        {
            if( i != m_index )
            {
                BaseSingleton<MenuManager>.Instance.m_menuList.m_listGroup[ i ].alpha = m_alpha ;
                BaseSingleton<MenuManager>.Instance.m_menuList.m_listGroup[ i ].blocksRaycasts = fadeType_ == UtilityFade.FadeType.FADE_IN ;
            }
        }

        yield return 0;
    }

    IEnumerator UpdateMenuButtonPosition( UtilityFade.FadeType fadeType_ )
    {
        m_alpha = ( fadeType_ == UtilityFade.FadeType.FADE_IN ) ? 0f : 1f ;
        while( !UtilityFade.UpdateAlpha( fadeType_, MOVE_TIME, ref m_alpha, 1f, 0f ) )
        {
            // One alpha drives all four effects: the backing shows at 1 - alpha, the icon and text
            // go from white to black, and y moves from the saved position toward 870. Example: at
            // alpha 0.5 the backing is half visible, the icon is mid-gray and y is halfway to 870;
            // at 0 the entry sits at 870.
            m_moveButtonBack.alpha = ( 1f - m_alpha ) ;

            m_moveButtonIcon.color = new Color( m_alpha, m_alpha, m_alpha, 1f ) ;
            m_moveButtonText.color = new Color( m_alpha, m_alpha, m_alpha, 1f ) ;

            m_moveTarget.anchoredPosition = new Vector2( m_moveTarget.anchoredPosition.x, Mathf.Lerp( m_firstPosition.y, 870f, 1f - m_alpha ) );
            yield return 0;
        }

        m_alpha = ( fadeType_ == UtilityFade.FadeType.FADE_IN ) ? 1f : 0f ;

        m_moveButtonBack.alpha = ( 1f - m_alpha ) ;
        m_moveButtonIcon.color = new Color( m_alpha, m_alpha, m_alpha, 1f ) ;
        m_moveButtonText.color = new Color( m_alpha, m_alpha, m_alpha, 1f ) ;

        m_moveTarget.anchoredPosition = new Vector2( m_moveTarget.anchoredPosition.x, Mathf.Lerp( m_firstPosition.y, 870f, 1f - m_alpha ) );

        yield return 0;
    }

    IEnumerator UpdateNextView( UtilityFade.FadeType fadeType_ )
    {
        m_alpha = ( fadeType_ == UtilityFade.FadeType.FADE_IN ) ? 0f : 1f ;
        while( !UtilityFade.UpdateAlpha( fadeType_, FADE_TIME, ref m_alpha, 1f, 0f ) )
        {
            m_group.alpha = m_alpha;
            yield return 0;
        }

        m_alpha = ( fadeType_ == UtilityFade.FadeType.FADE_IN ) ? 1f : 0f ;

        m_group.alpha = m_alpha;

        yield return 0;
    }

    //派生クラスで終了時に別の処理が挿入出来る
    public virtual void BackEnd()
    {

    }

    /// <summary>
    /// BackEnd runs first so a derived panel can tidy up before the close animation starts.
    /// </summary>
    public void OnTapBack()
    {
        //派生クラスでの終了処理
        BackEnd();

        BaseSingleton<SoundManager>.Instance.PlaySe( DefineSeName.SeID.Cancel, true ) ;
        BaseSingleton<SceneManager>.Instance.StartNoiceTransition( false ) ;
        StartCoroutine( FadeOut() );
    }
}
