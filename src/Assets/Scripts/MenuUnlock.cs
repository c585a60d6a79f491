/*
 * Builds the store's purchase buttons. On open it clears the old buttons and stops with a popup
 * when offline. Otherwise it retries store setup if needed, waits for the store to be ready, then
 * creates one button per catalog product. The button list held by StoreManager is kept in step
 * with the children under m_layoutGroupParent.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MenuUnlock : MenuListButtonBase
{
	public MasterDataLocalizeText m_masterData;

	public GameObject m_layoutGroupParent;

	public Button m_buttonStoreDebug;

	public override void Initialization()
	{
		OpenStorePanel();

		m_buttonStoreDebug.gameObject.SetActive(false);
	}

	/// <summary>
	/// ストア購入パネル表示
	/// </summary>
	public void OpenStorePanel()
	{
		// Both the shared list and the child objects are cleared, so opening the panel again does
		// not leave duplicate buttons.
		BaseSingleton<StoreManager>.Instance.m_listStorePurchaseButton.Clear();

		foreach (Transform child in m_layoutGroupParent.transform)
		{
			Object.Destroy(child.gameObject);
		}

		//インターネット未接続のときはクリティカルエラー
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			BaseSingleton<PopupCanvas>.CreatePrefabInstance(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.PopupCanvas), false, null);
			BaseSingleton<PopupCanvas>.Instance.Open(m_masterData.GetLungaugeText("INTERNET_NOT_CONNECTED", LocalSaveData.GetNowLanguage()), BaseSingleton<MenuManager>.Instance.m_menuUnlock.OnTapBack);

			return;
		}

		//もし、ストアの初期化に失敗していたらもう一度初期化を行う
		if (BaseSingleton<StoreManager>.Instance.m_storeProcess.IsInitialized == false)
		{
			BaseSingleton<StoreManager>.Instance.Initialize();
		}

		StartCoroutine(UpdateOpenStorePanel());
	}

	/// <summary>
	/// ストア購入パネル表示
	/// </summary>
	public IEnumerator UpdateOpenStorePanel()
	{
		// Polls once per frame, so no buttons are created until the store reports it is
		// initialized.
		while (BaseSingleton<StoreManager>.Instance.m_storeProcess.IsInitialized == false)
		{
			yield return 0;
		}

		var catalog = UnityEngine.Purchasing.ProductCatalog.LoadDefaultCatalog();
		foreach (var product in catalog.allProducts)
		{
			// The product number is the last character of the id, e.g. an id ending in "3" gives
			// 3, which is looked up in the saved purchase record; a purchased product gets a
			// button created with false.
			var id = int.Parse(product.id.Substring(product.id.Length - 1));
			BaseSingleton<StoreManager>.Instance.m_listStorePurchaseButton.Add(StorePurchaseButton.Create(m_layoutGroupParent.transform, product, !LocalSaveData.IsProductPurchase(id)));
		}
	}

	public void OnTapDebugStoreProduct()
	{
		BaseSingleton<StoreManager>.Instance.m_storeProcess.Debug_ConsumeAllProducts();
		LocalSaveData.m_iapData.m_listPurchaseProduct.Clear();
		LocalSaveData.IAPSave();
	}
}
