/*
 * Tests the menu's unlock panel. OpenUnlock saves the given product numbers as purchased, opens
 * Menu in English and taps Unlock. Purchase buttons are numbered by product, and an owned
 * product's button is not shown. UnityPurchasing.s_isPaymentApprovedForTest controls whether a
 * tapped purchase succeeds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class StoreTests : GameTest
    {
        private static void OpenUnlock(params int[] purchased_)
        {
            LocalSaveData.IAPLoad();
            LocalSaveData.m_iapData.m_listPurchaseProduct.AddRange(purchased_);
            LocalSaveData.IAPSave();
            Start("Menu", data_ => data_.m_langauge = "English");
            Run("wait 1.5", "tap Unlock", "wait 1");
        }

        [Fact]
        public void UnlockPanelListsTheProductsAndTheStoreDeclines()
        {
            OpenUnlock(2);
            Assert.Contains("text ProductTitle: Unlimited play", Screen());
            Assert.Contains("text ProductPrice: ¥240", Screen());
            // Product 2 is owned, so only button 1 is listed.
            Assert.Equal(new[] { "button StorePurchaseButton#1" }, Screen().Where(line_ => line_.StartsWith("button Store")));
            Assert.DoesNotContain(Screen(), line_ => line_.Contains("StoreDebug"));

            // The approval flag is not set, so the store declines. The purchase list stays just
            // [2].
            Run("tap StorePurchaseButton#1");
            Assert.Contains("text PopupCanvasText: The purchase did not go through", Screen());
            Run("tap OK");
            Assert.Contains("button StorePurchaseButton#1", Screen());
            Assert.Equal(new[] { 2 }, LocalSaveData.m_iapData.m_listPurchaseProduct);
        }

        [Fact]
        public void APaidPurchaseIsSavedAndOpensProduct1sGates()
        {
            OpenUnlock();
            // Approval must be set before the tap for the purchase to go through.
            UnityPurchasing.s_isPaymentApprovedForTest = true;
            Run("tap StorePurchaseButton#1");
            Assert.DoesNotContain("button StorePurchaseButton#1", Screen());
            Assert.Contains("button StorePurchaseButton#2", Screen());
            // Reloads from storage to show the purchase was saved, not only held in memory.
            LocalSaveData.IAPLoad();
            Assert.True(LocalSaveData.IsProductPurchase(LocalSaveData.ProductNo.Product1));
        }

        [Fact]
        public void WithoutInternetAPopupSaysSoAndItsOkGoesBack()
        {
            // Set before the panel opens, so the check runs as it opens and no purchase buttons
            // appear.
            Host.InternetReachability = NetworkReachability.NotReachable;
            OpenUnlock();
            Assert.Contains("text PopupCanvasText: No internet connection", Screen());
            Assert.DoesNotContain(Screen(), line_ => line_.StartsWith("button StorePurchaseButton"));
            Run("tap OK", "wait 1");
            Assert.Contains("button ScenarioList#1", Screen());
            // OK closes the unlock panel and returns to the menu's buttons.
            Assert.False(MenuManager.Instance.m_menuUnlock.gameObject.activeSelf);
        }
    }
}
