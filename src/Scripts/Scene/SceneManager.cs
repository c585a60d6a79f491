/*
 * Runs scene transitions and a noise flash over FadeManager's layers. Initialization resets the
 * layers and leaves the backdrop opaque, FadeIn clears backdrop and noise together, and SceneEnd
 * fades back to black before asking Unity to load the next scene. m_isSceneEnd keeps a second
 * SceneEnd from starting while one runs, and m_noiseCoroutine lets a new noise effect replace the
 * running one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// シーン遷移とノイズ演出の管理
/// </summary>
public class SceneManager : BaseSingleton<SceneManager>
{
    /// <summary> ゲーム開始するルートのラベル（空ならつづきから） </summary>
    public string m_routeLabel = string.Empty;
    /// <summary> ゲーム内のアンロックボタンからメニューに来たか </summary>
    public bool m_isInGameUnlock = false;

    private bool m_isSceneEnd = false;      //! シーン終了処理中か
    private IEnumerator m_noiseCoroutine;   //! ノイズ演出のコルーチン

    /// <summary>
    /// シーンフェードの初期化（黒から始める）
    /// </summary>
    public void Initialization() {
        m_isSceneEnd = false;
        FadeManager.Instance.Initialize();
        FadeManager.Instance.SetBGAlpha(UtilityFade.ALPHA_MAX);
    }

    /// <summary>
    /// シーンのフェードイン（黒とノイズを消す）
    /// </summary>
    public IEnumerator FadeIn() {
        m_isSceneEnd = false;
        float alpha = UtilityFade.ALPHA_MAX;
        float noiseAlpha = FadeManager.Instance.GetAlpha();
        while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, FadeManager.Instance.m_masterData.FADE_TIME, ref alpha)) {
            FadeManager.Instance.SetBGAlpha(alpha);
            // Noise scales with the backdrop: a starting noise alpha of 0.6 with the backdrop at
            // 0.5 gives 0.3.
            FadeManager.Instance.SetAlpha(noiseAlpha * alpha);
            yield return 0;
        }
        // The loop stops without drawing the final value, so both layers are set fully clear here.
        FadeManager.Instance.SetBGAlpha(UtilityFade.ALPHA_MIN);
        FadeManager.Instance.SetAlpha(UtilityFade.ALPHA_MIN);
    }

    /// <summary>
    /// タイトルのフェードイン（フッターは隠す）
    /// </summary>
    public IEnumerator FadeInTitle() {
        Fotter.Instance.gameObject.SetActive(false);
        yield return StartCoroutine(FadeIn());
    }

    /// <summary>
    /// シーン終了（黒にフェードしてから遷移、処理中の呼び出しは無視）
    /// </summary>
    public void SceneEnd(string sceneName_) {
        // Calls during a fade are dropped, so the load is requested once; Initialization or FadeIn
        // clear the flag again.
        if (m_isSceneEnd) {
            return;
        }
        m_isSceneEnd = true;
        StartCoroutine(UpdateSceneEnd(sceneName_));
    }

    private IEnumerator UpdateSceneEnd(string sceneName_) {
        float alpha = UtilityFade.ALPHA_MIN;
        while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, FadeManager.Instance.m_masterData.FADE_TIME, ref alpha)) {
            FadeManager.Instance.SetBGAlpha(alpha);
            yield return 0;
        }
        FadeManager.Instance.SetBGAlpha(UtilityFade.ALPHA_MAX);
        // Loading starts only after the backdrop is opaque, so the switch happens behind black.
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName_);
    }

    /// <summary>
    /// ノイズ演出（ルート変更なら色も付ける）
    /// </summary>
    public void StartNoiceTransition(bool isRouteChange_) {
        // Stopping the old effect first keeps two coroutines from writing the noise alpha at once.
        if (m_noiseCoroutine != null) {
            StopCoroutine(m_noiseCoroutine);
        }
        m_noiseCoroutine = UpdateNoiseTransition(isRouteChange_);
        StartCoroutine(m_noiseCoroutine);
    }

    private IEnumerator UpdateNoiseTransition(bool isRouteChange_) {
        MasterDataNoise masterData = FadeManager.Instance.m_masterData;
        float frame = 0f;
        // Starting at FLASH_TIME makes the first frame turn the noise on at once.
        float flashFrame = masterData.FLASH_TIME;
        bool isFlash = false;
        while (frame < masterData.FADE_TIME) {
            //! 一定間隔でノイズを点滅
            flashFrame += Time.deltaTime;
            if (flashFrame >= masterData.FLASH_TIME) {
                flashFrame = 0f;
                isFlash = !isFlash;
                FadeManager.Instance.SetAlpha(isFlash ? Random.Range(0f, masterData.FADE_ALPHA_MAX) : UtilityFade.ALPHA_MIN);
            }
            if (isRouteChange_) {
                // Tint alpha falls linearly to zero over FADE_TIME; halfway through, with a
                // maximum of 0.8, it is 0.4.
                FadeManager.Instance.SetRouteColor(masterData.ROUTE_CHANGE_COLOR, masterData.ROUTE_CHANGE_COLOR_MAX * (1f - frame / masterData.FADE_TIME));
            }
            frame += Time.deltaTime;
            yield return 0;
        }
        FadeManager.Instance.SetAlpha(UtilityFade.ALPHA_MIN);
        FadeManager.Instance.SetRouteColor(masterData.ROUTE_CHANGE_COLOR, UtilityFade.ALPHA_MIN);
        m_noiseCoroutine = null;
    }
}
