/*
 * Sets up the scenario select menu. It enables the continue and route buttons from the purchase
 * and route flags in LocalSaveData, fills in localized labels, shows a reading rate, and starts
 * the Game scene with a route label. Route buttons reset the scenario save data before starting.
 * Continue keeps that data and passes an empty label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuScenarioList : MenuListButtonBase
{
    public MasterDataLocalizeText masterData;
    public Button m_buttonContinu;
    public Text m_textContinu;

    /// <summary>
    /// Indexes 0 to 5 map to routes A to F. Both lists need at least six elements, or the indexing
    /// below throws ArgumentOutOfRangeException.
    /// </summary>
    public List<Button> m_listRouteButton = new List<Button>();
    public List<Text> m_listRouteText = new List<Text>();

    public Text m_readingRateTextTitle;
    public Text m_readingRateText;

    /// <summary>
    /// ボタンの設定
    /// </summary>
    public override void Initialization()
    {
        m_buttonContinu.interactable = LocalSaveData.IsProductPurchase(LocalSaveData.ProductNo.Product1);

        // Route A is always available.
        m_listRouteButton[0].interactable = true;
        m_listRouteButton[1].interactable = LocalSaveData.m_data.m_RouteInfo.m_isRouteB;
        m_listRouteButton[2].interactable = LocalSaveData.m_data.m_RouteInfo.m_isRouteC;
        m_listRouteButton[3].interactable = LocalSaveData.m_data.m_RouteInfo.m_isRouteD;
        m_listRouteButton[4].interactable = LocalSaveData.m_data.m_RouteInfo.m_isRouteE;
        m_listRouteButton[5].interactable = LocalSaveData.m_data.m_RouteInfo.m_isRouteF;

        // Enum.Parse throws ArgumentException if the saved language string names no LanguageType
        // member.
        var nowLanguage = (ScenarioManager.LanguageType)System.Enum.Parse(typeof(ScenarioManager.LanguageType), LocalSaveData.m_data.m_langauge);

        m_textContinu.text = masterData.GetLungaugeText("SCENARIO_SELECT_CONTINUE", nowLanguage);
        m_listRouteText[0].text = masterData.GetLungaugeText("ROUTE_A", nowLanguage);
        m_listRouteText[1].text = masterData.GetLungaugeText("ROUTE_B", nowLanguage);
        m_listRouteText[2].text = masterData.GetLungaugeText("ROUTE_C", nowLanguage);
        m_listRouteText[3].text = masterData.GetLungaugeText("ROUTE_D", nowLanguage);
        m_listRouteText[4].text = masterData.GetLungaugeText("ROUTE_E", nowLanguage);
        m_listRouteText[5].text = masterData.GetLungaugeText("ROUTE_F", nowLanguage);

        // 閲読率表示
        m_readingRateTextTitle.text = masterData.GetLungaugeText("MENU_COVERRANGE", nowLanguage);
        // Fraction of voices read: read filenames divided by the total voice count. A total of
        // zero gives Infinity or NaN rather than an exception.
        float rate = (float)LocalSaveData.m_data.m_listReadingRateFilename.Count / (float)MenuBookmarkTextLoad.GetVoiceCount;

        // 小数第一位まで%単位で表示
        rate = (Mathf.Floor(rate * 1000)) / 10;

        m_readingRateText.text = rate.ToString() + " %";
    }


    /// <summary>
    /// ボタンの有効状態を変える
    /// </summary>
    public void RouteButtonActive(bool isEnable_)
    {
        // Toggles every route button and the continue button together. The tap handlers disable
        // them so that no further tap is accepted while the scene ends.
        m_listRouteButton[0].interactable = isEnable_;
        m_listRouteButton[1].interactable = isEnable_;
        m_listRouteButton[2].interactable = isEnable_;
        m_listRouteButton[3].interactable = isEnable_;
        m_listRouteButton[4].interactable = isEnable_;
        m_listRouteButton[5].interactable = isEnable_;
        m_buttonContinu.interactable = isEnable_;
    }

    public void OnTapContinuation()
    {
        RouteButtonActive(false);
        // Passes an empty label and does not reset the save data.
        SceneManager.Instance.m_routeLabel = string.Empty;
        SceneManager.Instance.SceneEnd("Game");
    }
    public void OnTapRouteA()
    {
        ButtonTap("A");
    }
    private void ButtonTap(string routeLabel_)
    {
        RouteButtonActive(false);
        SceneManager.Instance.m_routeLabel = routeLabel_;
        // A route start clears the scenario save data before the scene changes.
        LocalSaveData.ResetScenarioSaveData();
        SceneManager.Instance.SceneEnd("Game");
    }
    public void OnTapRouteB()
    {
        ButtonTap("B");
    }
    public void OnTapRouteC()
    {
        ButtonTap("C");
    }
    public void OnTapRouteD()
    {
        ButtonTap("D");
    }
    public void OnTapRouteE()
    {
        // Route E passes "E1", not "E".
        ButtonTap("E1");
    }
    public void OnTapRouteF()
    {
        ButtonTap("F");
    }
}
