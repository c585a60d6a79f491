// Unity IAP（課金）の代替（スタンドイン）：ストアは未払いで、購入はすべて断る（テスト自身の呼び出しだけが払う）
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityStandIn;

namespace UnityEngine.Purchasing
{
    /// <summary> 商品の種類 </summary>
    public enum ProductType
    {
        /// <summary> 消費型 </summary>
        Consumable,
        /// <summary> 非消費型 </summary>
        NonConsumable,
    }

    /// <summary> 購入処理の結果 </summary>
    public enum PurchaseProcessingResult
    {
        /// <summary> 完了 </summary>
        Complete,
        /// <summary> 保留 </summary>
        Pending,
    }

    /// <summary> 購入失敗の理由 </summary>
    public enum PurchaseFailureReason
    {
        /// <summary> 支払いが断られた </summary>
        PaymentDeclined,
        /// <summary> 商品が無い </summary>
        ProductUnavailable,
    }

    /// <summary> 初期化失敗の理由 </summary>
    public enum InitializationFailureReason
    {
        /// <summary> 商品が無い </summary>
        NoProductsAvailable,
    }

    /// <summary> 商品の説明 </summary>
    public class LocalizedProductDescription
    {
        /// <summary> 名前 </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        /// <summary> 説明 </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
    }

    /// <summary> カタログの商品 </summary>
    public class ProductCatalogItem
    {
        /// <summary> ID </summary>
        public string id { get; set; }
        /// <summary> 種類 </summary>
        public ProductType type { get; set; }
        /// <summary> 既定の説明 </summary>
        public LocalizedProductDescription defaultDescription { get; set; } = new LocalizedProductDescription();
        //! 価格の表記（スタンドインのストアが使う）
        [JsonProperty("price")]
        internal string m_price = string.Empty;
    }

    /// <summary> 商品カタログ（Resources/IAPProductCatalog.json） </summary>
    public class ProductCatalog
    {
        [JsonProperty("products")]
        private List<ProductCatalogItem> m_listProduct = new List<ProductCatalogItem>();

        /// <summary> すべての商品 </summary>
        public ICollection<ProductCatalogItem> allProducts { get { return m_listProduct; } }

        /// <summary> 既定のカタログを読む </summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            string file = Path.Combine(Resources.Root, "IAPProductCatalog.json");
            return File.Exists(file) ? JsonConvert.DeserializeObject<ProductCatalog>(File.ReadAllText(file)) : new ProductCatalog();
        }
    }

    /// <summary> 課金モジュール </summary>
    public interface IPurchasingModule
    {
    }

    /// <summary> 標準の課金モジュール </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        /// <summary> インスタンス </summary>
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary> 初期化の設定 </summary>
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_listProduct = new List<ProductDefinition>();

        /// <summary> 生成 </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first_, params IPurchasingModule[] rest_)
        {
            return new ConfigurationBuilder();
        }

        /// <summary> 商品を追加 </summary>
        public ConfigurationBuilder AddProduct(string id_, ProductType type_)
        {
            m_listProduct.Add(new ProductDefinition { id = id_, type = type_ });
            return this;
        }
    }

    /// <summary> 商品の定義 </summary>
    public class ProductDefinition
    {
        /// <summary> ID </summary>
        public string id { get; internal set; }
        /// <summary> 種類 </summary>
        public ProductType type { get; internal set; }
    }

    /// <summary> ストアの商品情報 </summary>
    public class ProductMetadata
    {
        /// <summary> 価格の表記 </summary>
        public string localizedPriceString { get; internal set; }
    }

    /// <summary> 商品 </summary>
    public class Product
    {
        /// <summary> 定義 </summary>
        public ProductDefinition definition { get; internal set; }
        /// <summary> ストアの情報 </summary>
        public ProductMetadata metadata { get; internal set; }
    }

    /// <summary> 商品一覧 </summary>
    public class ProductCollection
    {
        internal readonly List<Product> m_listProduct = new List<Product>();

        /// <summary> すべて </summary>
        public Product[] all { get { return m_listProduct.ToArray(); } }

        /// <summary> ID で探す </summary>
        public Product WithID(string id_)
        {
            return m_listProduct.Find(product_ => product_.definition.id == id_);
        }
    }

    /// <summary> 購入の情報 </summary>
    public class PurchaseEventArgs
    {
        /// <summary> 購入した商品 </summary>
        public Product purchasedProduct { get; internal set; }
    }

    /// <summary> ストアの操作 </summary>
    public interface IStoreController
    {
        /// <summary> 商品一覧 </summary>
        ProductCollection products { get; }
        /// <summary> 購入開始 </summary>
        void InitiatePurchase(string productId);
        /// <summary> 保留中の購入を確定 </summary>
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary> ストアごとの拡張 </summary>
    public interface IExtensionProvider
    {
    }

    /// <summary> ストアの通知を受ける </summary>
    public interface IStoreListener
    {
        /// <summary> 初期化完了 </summary>
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        /// <summary> 初期化失敗 </summary>
        void OnInitializeFailed(InitializationFailureReason error);
        /// <summary> 購入処理 </summary>
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        /// <summary> 購入失敗 </summary>
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    /// <summary> 課金の初期化 </summary>
    public static class UnityPurchasing
    {
        //! テスト自身が立てる支払い承認スイッチ（ゲームからは触れない）
        internal static bool s_isPaymentApprovedForTest;

        internal static void Reset()
        {
            s_isPaymentApprovedForTest = false;
        }

        /// <summary> 初期化（カタログの価格で商品一覧を作る） </summary>
        public static void Initialize(IStoreListener listener_, ConfigurationBuilder builder_)
        {
            StandInStore store = new StandInStore { m_listener = listener_ };
            foreach (ProductDefinition definition in builder_.m_listProduct)
            {
                string price = string.Empty;
                foreach (ProductCatalogItem item in ProductCatalog.LoadDefaultCatalog().allProducts)
                {
                    price = item.id == definition.id ? item.m_price : price;
                }
                store.products.m_listProduct.Add(new Product { definition = definition, metadata = new ProductMetadata { localizedPriceString = price } });
            }
            if (store.products.m_listProduct.Count == 0)
            {
                listener_.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener_.OnInitialized(store, store);
        }

        //! 未払いのストア
        private sealed class StandInStore : IStoreController, IExtensionProvider
        {
            public IStoreListener m_listener;

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(string productId_)
            {
                Product product = products.WithID(productId_);
                if (product == null)
                {
                    m_listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                }
                else if (s_isPaymentApprovedForTest)
                {
                    m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            public void ConfirmPendingPurchase(Product product_)
            {
                Host.Print("log store: confirmed " + product_.definition.id);
            }
        }
    }
}
