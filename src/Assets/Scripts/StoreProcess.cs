/*
 * Wraps Unity IAP. Initialize registers every product in the default catalog and starts
 * asynchronous setup, and OnInitialized stores the controller that later calls need.
 * ProcessPurchase records the bought product number in LocalSaveData, then reports it through the
 * success callback. The callbacks passed to Initialize are the only link back to the caller.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// ストアとのやりとり（Unity IAP）
/// </summary>
public class StoreProcess : IStoreListener
{
	private IStoreController m_controller;
	private System.Action<int> m_onPurchased;
	private System.Action m_onPurchaseFailed;

	/// <summary>
	/// 初期化済みか
	/// </summary>
	public bool IsInitialized
	{
		// Stays false until OnInitialized runs, including after OnInitializeFailed.
		get { return m_controller != null; }
	}

	/// <summary>
	/// カタログの商品で初期化
	/// </summary>
	/// <param name="onPurchased_">購入した時（商品番号）</param>
	/// <param name="onPurchaseFailed_">購入に失敗した時</param>
	public void Initialize(System.Action<int> onPurchased_, System.Action onPurchaseFailed_)
	{
		m_onPurchased = onPurchased_;
		m_onPurchaseFailed = onPurchaseFailed_;

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (var product in ProductCatalog.LoadDefaultCatalog().allProducts)
		{
			builder.AddProduct(product.id, product.type);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// 購入開始
	/// </summary>
	public void Purchase(string productId_)
	{
		// Needs OnInitialized to have run, since m_controller is null before that.
		m_controller.InitiatePurchase(productId_);
	}

	/// <summary>
	/// ストアの価格表記
	/// </summary>
	public string GetPriceString(string productId_)
	{
		// Returns an empty string before setup or for an id the store does not know.
		Product product = IsInitialized ? m_controller.products.WithID(productId_) : null;
		return (product != null) ? product.metadata.localizedPriceString : string.Empty;
	}

	/// <summary>
	/// 商品IDの末尾の商品番号
	/// </summary>
	public static int GetProductNo(string productId_)
	{
		// Only the last character counts: an id ending in 1 gives 1, and one ending in 12 gives 2;
		// a non-digit ending makes int.Parse throw.
		return int.Parse(productId_.Substring(productId_.Length - 1));
	}

	/// <summary>
	/// すべての商品の購入を確定させる（デバッグ用）
	/// </summary>
	public void Debug_ConsumeAllProducts()
	{
		if (!IsInitialized)
		{
			return;
		}
		foreach (Product product in m_controller.products.all)
		{
			// Confirms pending purchases for every product the controller knows; does nothing
			// before setup.
			m_controller.ConfirmPendingPurchase(product);
		}
	}

	/// <summary>
	/// 初期化完了
	/// </summary>
	public void OnInitialized(IStoreController controller_, IExtensionProvider extensions_)
	{
		m_controller = controller_;
	}

	/// <summary>
	/// 初期化失敗
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error_)
	{
		Debug.Log("ストアの初期化に失敗：" + error_);
	}

	/// <summary>
	/// 購入処理（購入した商品番号を保存）
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e_)
	{
		int productNo = GetProductNo(e_.purchasedProduct.definition.id);
		// Adding only when absent keeps each product number listed once, even if a purchase is
		// processed again.
		if (!LocalSaveData.m_iapData.m_listPurchaseProduct.Contains(productNo))
		{
			LocalSaveData.m_iapData.m_listPurchaseProduct.Add(productNo);
		}
		LocalSaveData.IAPSave();

		if (m_onPurchased != null)
		{
			m_onPurchased(productNo);
		}
		// Complete tells Unity IAP the purchase is fully handled, so it is not delivered again as
		// pending.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// 購入失敗
	/// </summary>
	public void OnPurchaseFailed(Product product_, PurchaseFailureReason reason_)
	{
		if (m_onPurchaseFailed != null)
		{
			m_onPurchaseFailed();
		}
	}
}
