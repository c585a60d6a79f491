/*
 * Singleton holding the menu scene's panels, menu list, master data, unlock tap-guard image and
 * bookmark manager, which the other menu classes reach through
 * BaseSingleton<MenuManager>.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : BaseSingleton< MenuManager >
{
	public MasterDataMenu m_masterData;
	public MenuList m_menuList;
	public MenuScenarioList m_menuScenarioList;
	public MenuPlaylist m_menuPlaylist;
	public MenuOption m_menuOption;
	public MenuUnlock m_menuUnlock;
	public Image m_imageUnlockTapGured;		// 課金機能解放タップガード処理
	public MenuBookmarkManager m_bookmarkManager;
}
