/*
 * Runs the title sequence on top of BaseScene's coroutine chain: an optional launch logo, the logo
 * fade-in, a wait for a tap, then the start production and a scene change. The first-launch flag
 * read from save data in Awake chooses every branch. On first launch the scene shows the launch
 * logo, hides the 1.25 logo, skips the voice and goes to Game. Later launches go to Menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TitleScene : BaseScene
{
    public Image m_imageBG;                                 //! 背景のImage
    public TitleLaunchLogo m_titleLunchLogo;                //! 起動時のロゴ
    public TitleLogo m_titleLogo;                           //! タイトルロゴ
    public TitleTouchScreen m_titleTouchScreen;             //! タップ画面
    public TitleStartProduction m_titleStartProduction;     //! ゲーム開始時の演出
    private bool m_isFirstLaunch;                           //! 最初の起動かどうか

    private void Awake() {
        LocalSaveData.Load();
        LocalSaveData.IAPLoad();

        // TitleManagerインスタンスを生成
        TitleManager.LoadHierarchyObject("TitleManager");
        //LocalSaveData内から最初の起動かどうかを照合する
        m_isFirstLaunch = LocalSaveData.m_data.m_isFristLaunch;
        // TitleManager must be loaded above before Instance is read here.
        m_imageBG.color = TitleManager.Instance.m_masterData.TITLE_COLOR;
    }

    public override IEnumerator InitializationScene() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //! シーンフェードの初期化
        SceneManager.Instance.Initialization();
        SoundManager.Instance.StopBgm(0);
        yield return 0;
    }

    /// <summary>
    /// Replaces the base fade without calling it, so the LocalSaveData.Save that follows the base
    /// fade does not run in this scene.
    /// </summary>
    public override IEnumerator FadeInScene() {
        yield return StartCoroutine(SceneManager.Instance.FadeInTitle());
    }


    /// <summary>
    /// タイトルシーンの開始
    /// </summary>
    public override IEnumerator StartScene() {
        //! 最初の起動だったら起動時のロゴを表示
        if (m_isFirstLaunch) {
            yield return StartCoroutine(m_titleLunchLogo.ProductionStart());
        }

        //! ゲームロゴをフェードイン
        m_titleLogo.SetNowLangaugeLogo();
        // The first argument hides the 1.25 logo on first launch; the same flag is passed again
        // when fading out, so a hidden logo stays untouched.
        yield return StartCoroutine(m_titleLogo.FadeUpdate(!m_isFirstLaunch, UtilityFade.FadeType.FADE_IN, !m_isFirstLaunch));

        //! タップ画面を開始
        m_titleTouchScreen.StartTouchScreen();
    }

    private void Update() {
        // m_isTouch stays true after a tap, so deactivating the touch screen below is what makes
        // later frames return here and start StartProduction only once.
        if (!m_titleTouchScreen.gameObject.activeSelf) {
            return;
        }
        if (!m_titleTouchScreen.m_isTouch) {
            return;
        }

        // 決定音を鳴らす
        SoundManager.Instance.PlaySe(DefineSeName.SeID.Decision, true);

        //! タップ画面を終了
        m_titleTouchScreen.gameObject.SetActive(false);

        StartCoroutine(StartProduction());
    }

    //! ゲーム開始演出
    private IEnumerator StartProduction() {
        //! ゲームロゴをフェードアウト
        yield return StartCoroutine(m_titleLogo.FadeUpdate(!m_isFirstLaunch, UtilityFade.FadeType.FADE_OUT, false));

        //! ゲーム開始画面を開始
        yield return StartCoroutine(m_titleStartProduction.ProdcutionUpdateStart(m_isFirstLaunch));

        //! m_isFirstLaunchがtrueならGame画面に それ以外ならメニュー画面に
        SceneManager.Instance.SceneEnd(m_isFirstLaunch ? "Game" : "Menu");
    }
}
