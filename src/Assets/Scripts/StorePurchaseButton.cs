/*
 * One purchase button built from a catalog item. Create instantiates the prefab, records the
 * product id and its number, fills in title and price, and sets whether it can be tapped. Tapping
 * goes through StoreManager, so every button is disabled while the purchase runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// 商品の購入ボタン
/// </summary>
public class StorePurchaseButton : MonoBehaviour
{
	public Text m_textTitle;
	public Text m_textPrice;
	public Button m_button;

	/// <summary> 商品番号 </summary>
	public int m_productNo { get; private set; }

	private string m_productId;

	/// <summary>
	/// 生成
	/// </summary>
	public static StorePurchaseButton Create(Transform parent_, ProductCatalogItem product_, bool isEnable_)
	{
		var button = Instantiate(Resources.Load<StorePurchaseButton>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.StorePurchaseButton)), parent_);
		button.m_productId = product_.id;
		// Read from the id's last digit; StoreManager checks this number against LocalSaveData to
		// decide whether the button stays enabled.
		button.m_productNo = StoreProcess.GetProductNo(product_.id);
		button.m_textTitle.text = product_.defaultDescription.Title;
		// The price is empty while the store is not yet set up.
		button.m_textPrice.text = BaseSingleton<StoreManager>.Instance.m_storeProcess.GetPriceString(product_.id);
		button.SetEnable(isEnable_);
		return button;
	}

	/// <summary>
	/// 有効無効
	/// </summary>
	public void SetEnable(bool isEnable_)
	{
		m_button.interactable = isEnable_;
	}

	/// <summary>
	/// タップで購入
	/// </summary>
	public void OnTapPurchase()
	{
		BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);
		BaseSingleton<StoreManager>.Instance.Purchase(m_productId);
	}
}
