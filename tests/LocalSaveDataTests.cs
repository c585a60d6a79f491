using System.Globalization;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class LocalSaveDataTests : GameTest
    {
        [Fact]
        public void FirstStartHasTheDefaultsAndSavedDataComesBack()
        {
            CultureInfo before = CultureInfo.CurrentUICulture;
            try
            {
                foreach (var (culture, language) in new[] { ("ja-JP", "Japanese"), ("en-US", "English"), ("zh-TW", "Traditional"), ("zh-CN", "Simplification"), ("fr-FR", "English") })
                {
                    CultureInfo.CurrentUICulture = new CultureInfo(culture);
                    LocalSaveData.Load();
                    Assert.Equal(language, LocalSaveData.m_data.m_langauge);
                }
            }
            finally
            {
                CultureInfo.CurrentUICulture = before;
            }
            Assert.True(LocalSaveData.m_data.m_isFristLaunch);
            Assert.Equal(0, LocalSaveData.m_data.m_nowScenarioIndex);
            Assert.Equal(10, LocalSaveData.m_data.m_voiceVolume);
            Assert.Equal(10, LocalSaveData.m_data.m_soundVolume);
            Assert.Equal(1, LocalSaveData.m_data.m_bgmType);

            LocalSaveData.m_data.m_isFristLaunch = false;
            LocalSaveData.m_data.m_voiceVolume = 3;
            LocalSaveData.m_data.m_RouteInfo.m_isRouteC = true;
            LocalSaveData.m_data.m_bookmarkInfo.Add(new LocalSaveData.SaveDataBookmarkInfo(12, "2026/12/10 1:00:00"));
            LocalSaveData.SetScenarioFlagData("love", 2);
            LocalSaveData.SetScenarioFlagData("love", 3);
            LocalSaveData.Save();
            LocalSaveData.IAPLoad();
            LocalSaveData.m_iapData.m_listPurchaseProduct.Add(2);
            LocalSaveData.IAPSave();

            Host.Reset();
            LocalSaveData.Load();
            LocalSaveData.IAPLoad();
            Assert.False(LocalSaveData.m_data.m_isFristLaunch);
            Assert.Equal(3, LocalSaveData.m_data.m_voiceVolume);
            Assert.True(LocalSaveData.m_data.m_RouteInfo.m_isRouteC);
            Assert.Equal(12, Assert.Single(LocalSaveData.m_data.m_bookmarkInfo).m_index);
            Assert.Equal(3, Assert.Single(LocalSaveData.m_data.m_listScenarioFlag).m_value);
            Assert.True(LocalSaveData.IsProductPurchase(LocalSaveData.ProductNo.Product2));
            Assert.False(LocalSaveData.IsProductPurchase(LocalSaveData.ProductNo.Product1));

            LocalSaveData.ResetScenarioSaveData();
            Assert.Empty(LocalSaveData.m_data.m_listScenarioFlag);
            Assert.True(LocalSaveData.m_data.m_RouteInfo.m_isRouteC);
        }
    }
}
