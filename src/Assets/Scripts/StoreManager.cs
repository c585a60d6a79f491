/*
 * Connects the purchase buttons to StoreProcess: a purchase disables every button until the store
 * answers. Success and failure both re-enable only the buttons for products not yet owned, and
 * failure also shows a popup with the localized error text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ストアの管理
/// </summary>
public class StoreManager : BaseSingleton<StoreManager>
{
	public MasterDataLocalizeText m_masterData;

	/// <summary> ストアとのやりとり </summary>
	public StoreProcess m_storeProcess = new StoreProcess();

	/// <summary> 表示中の購入ボタン </summary>
	public List<StorePurchaseButton> m_listStorePurchaseButton = new List<StorePurchaseButton>();

	/// <summary>
	/// ストアの初期化
	/// </summary>
	public void Initialize()
	{
		m_storeProcess.Initialize(OnPurchased, OnPurchaseFailed);
	}

	/// <summary>
	/// 購入（結果が来るまでボタンは無効）
	/// </summary>
	public void Purchase(string productId_)
	{
		foreach (StorePurchaseButton button in m_listStorePurchaseButton)
		{
			// Destroyed buttons compare equal to null in Unity and are skipped.
			if (button != null)
			{
				button.SetEnable(false);
			}
		}
		m_storeProcess.Purchase(productId_);
	}

	private void OnPurchased(int productNo_)
	{
		UpdateButton();
	}

	private void OnPurchaseFailed()
	{
		UpdateButton();
		// Creates the popup only when none exists; Open then uses whichever instance is current.
		BaseSingleton<PopupCanvas>.CreatePrefabInstance(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.PopupCanvas), false, null);
		BaseSingleton<PopupCanvas>.Instance.Open(m_masterData.GetLungaugeText("STORE_PURCHASE_FAILED", LocalSaveData.GetNowLanguage()), null);
	}

	/// <summary>
	/// 購入済みの商品のボタンだけ無効にする
	/// </summary>
	private void UpdateButton()
	{
		foreach (StorePurchaseButton button in m_listStorePurchaseButton)
		{
			if (button != null)
			{
				button.SetEnable(!LocalSaveData.IsProductPurchase(button.m_productNo));
			}
		}
	}
}
