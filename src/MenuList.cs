/*
 * Switches the menu between its four panels: scenario list, playlist, options and unlock. Each
 * handler activates one panel, hides the other three, points the footer's back button at that
 * panel and then calls its StartView. StartView runs MenuListButtonBase's fade-in, which uses
 * SetButtonEnable and m_listGroup here to lock the list and hide it while the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuList : MonoBehaviour
{
    /// <summary>
    /// SetButtonEnable toggles only these button components, so the list stays visible but does not
    /// react while a panel is open.
    /// </summary>
    public List< UtilityScaleButton > m_listButton = new List<UtilityScaleButton>();
    /// <summary>
    /// Indexed to match each panel's m_index: a panel's fade hides every group except the one at
    /// its own index.
    /// </summary>
    public List< CanvasGroup > m_listGroup = new List<CanvasGroup>();
    public List< RectTransform > m_listRecttransform = new List<RectTransform>();

    //シナリオ一覧ボタン
    public void OnTapScenarioList()
    {
        BaseSingleton<SceneManager>.Instance.StartNoiceTransition( false ) ;

        // Hiding the other panels before StartView leaves only the chosen one active; StartView
        // activates it again itself.
        BaseSingleton<MenuManager>.Instance.m_menuScenarioList.gameObject.SetActive(true) ;
        BaseSingleton<MenuManager>.Instance.m_menuPlaylist.gameObject.SetActive(false) ;
        BaseSingleton<MenuManager>.Instance.m_menuOption.gameObject.SetActive(false) ;
        BaseSingleton<MenuManager>.Instance.m_menuUnlock.gameObject.SetActive( false ) ;
        
        //戻る
        BaseSingleton<Fotter>.Instance.SetEvent( BaseSingleton<MenuManager>.Instance.m_menuScenarioList.OnTapBack, null, null, null, true );

        //開始
        BaseSingleton<MenuManager>.Instance.m_menuScenarioList.StartView();
    }
    
    //プレイリストボタン
    public void OnTapPlaylist()
    {
        BaseSingleton<SceneManager>.Instance.StartNoiceTransition( false ) ;

        BaseSingleton<MenuManager>.Instance.m_menuScenarioList.gameObject.SetActive(false) ;
        BaseSingleton<MenuManager>.Instance.m_menuPlaylist.gameObject.SetActive(true) ;
        BaseSingleton<MenuManager>.Instance.m_menuOption.gameObject.SetActive(false) ;
        BaseSingleton<MenuManager>.Instance.m_menuUnlock.gameObject.SetActive( false ) ;

        // The playlist relabels the rewind, skip and center footer buttons; MenuListButtonBase's
        // FadeOut sets them back to Rewind, Skip and BookmarkOff when the panel closes.
        BaseSingleton<Fotter>.Instance.SetImage( Fotter.EnumFotterButtonType.Rewind, Fotter.EnumUIType.Play ) ;
        BaseSingleton<Fotter>.Instance.SetImage( Fotter.EnumFotterButtonType.Skip, Fotter.EnumUIType.Edit ) ;
        BaseSingleton<Fotter>.Instance.SetImage( Fotter.EnumFotterButtonType.Center, Fotter.EnumUIType.Tweet ) ;

        //プレイリスト再生中に戻った時の対策
        BaseSingleton<Fotter>.Instance.SetEvent( BaseSingleton<MenuManager>.Instance.m_menuPlaylist.StopPlaylist, null, null, null, true );

        //シナリオ再生用
        BaseSingleton<Fotter>.Instance.AddEvent( 0, BaseSingleton<MenuManager>.Instance.m_menuPlaylist.OnTapBack ) ;

        // Unlike the other panels, back is bound to StopPlaylist, and the playlist's OnTapBack is
        // handed to the footer through AddEvent with 0.
        BaseSingleton<MenuManager>.Instance.m_menuPlaylist.StartView();
    }

    //オプションボタン
    public void OnTapOption()
    {
        BaseSingleton<SceneManager>.Instance.StartNoiceTransition( false ) ;

        BaseSingleton<MenuManager>.Instance.m_menuScenarioList.gameObject.SetActive(false) ;
        BaseSingleton<MenuManager>.Instance.m_menuPlaylist.gameObject.SetActive(false) ;
        BaseSingleton<MenuManager>.Instance.m_menuOption.gameObject.SetActive(true) ;
        BaseSingleton<MenuManager>.Instance.m_menuUnlock.gameObject.SetActive( false ) ;

        BaseSingleton<Fotter>.Instance.SetEvent( BaseSingleton<MenuManager>.Instance.m_menuOption.OnTapBack, null, null, null, true );

        BaseSingleton<MenuManager>.Instance.m_menuOption.StartView();
    }

	//アンロックボタン
	public void OnTapUnlock()
	{
		BaseSingleton<SceneManager>.Instance.StartNoiceTransition( false ) ;
		
		BaseSingleton<MenuManager>.Instance.m_menuScenarioList.gameObject.SetActive(false) ;
		BaseSingleton<MenuManager>.Instance.m_menuPlaylist.gameObject.SetActive(false) ;
		BaseSingleton<MenuManager>.Instance.m_menuOption.gameObject.SetActive(false) ;
		BaseSingleton<MenuManager>.Instance.m_menuUnlock.gameObject.SetActive( true ) ;
		
		BaseSingleton<Fotter>.Instance.SetEvent( BaseSingleton<MenuManager>.Instance.m_menuUnlock.OnTapBack, null, null, null, true );
		
		BaseSingleton<MenuManager>.Instance.m_menuUnlock.StartView();
	}

    //ボタンの有効状態設定
    public void SetButtonEnable( bool isActive_ )
    {
        // Disables the UtilityScaleButton component only; the buttons' GameObjects stay active and
        // visible.
        foreach( UtilityScaleButton button in m_listButton )
        {
            button.enabled = isActive_;
        }
    }
}
