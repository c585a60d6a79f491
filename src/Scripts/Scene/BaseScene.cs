/*
 * Base scene that, in Start, makes sure the shared managers exist and then runs four overridable
 * coroutines in a fixed order: LoadScene, InitializationScene, FadeInScene, StartScene. Each step
 * is awaited before the next, so a subclass can rely on the earlier steps having finished.
 * Subclass Awake code runs before this Start.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// シーンの基底クラス
/// </summary>
public class BaseScene : MonoBehaviour
{
    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Start() {
        // 各インスタンスを生成していく
        BaseSingleton<SceneManager>.CreateInstance(true);
        BaseSingleton<FadeManager>.CreatePrefabInstance(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.FadeManager), true, null);
        BaseSingleton<TapEffectManager>.CreatePrefabInstance(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.TapEffectManager), true, null);
        // The footer is created under the object named Canvas, so the scene must contain one.
        BaseSingleton<Fotter>.CreatePrefabInstance(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.Fotter), false, GameObject.Find("Canvas").transform);
        // StoreManager and SoundManager are created only when no instance exists yet, and the
        // store is then initialized only if its process reports that it is not.
        if (StoreManager.Instance == null) {
            BaseSingleton<StoreManager>.CreatePrefabInstance(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.StoreManager), true, null);
        }
        if (!StoreManager.Instance.m_storeProcess.IsInitialized) {
            StoreManager.Instance.Initialize();
        }
        if (SoundManager.Instance == null) {
            BaseSingleton<SoundManager>.CreatePrefabInstance(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.SoundManager), true, null);
        }

        SoundManager.Instance.Clear();
        // StartSceneCoroutine is a property whose getter is an iterator, so each read yields a
        // fresh enumerator.
        StartCoroutine(StartSceneCoroutine);
    }

    //! シーンの開始用コルーチン
    private IEnumerator StartSceneCoroutine {
        get {
            //! シーンのロードを実行
            yield return StartCoroutine(LoadScene());

            //! データの初期化
            yield return StartCoroutine(InitializationScene());

            //! シーンのフェードイン
            yield return StartCoroutine(FadeInScene());

            //! 初期化したデータを使ってシーンの開始
            yield return StartCoroutine(StartScene());
            yield return 0;
        }
    }

    /// <summary>
    /// シーンのロード
    /// </summary>
    public virtual IEnumerator LoadScene() {
        yield return 0;
    }

    /// <summary>
    /// シーンの初期化
    /// </summary>
    public virtual IEnumerator InitializationScene() {
        yield return 0;
    }

    /// <summary>
    /// シーンのフェードイン演出
    /// </summary>
    public virtual IEnumerator FadeInScene() {
        // The save runs only after the fade finishes, in subclasses that keep this base version.
        yield return StartCoroutine(SceneManager.Instance.FadeIn());

        //! ここまで処理が来たらロード完了
        LocalSaveData.Save();
        yield return 0;
    }

    /// <summary>
    /// シーンの開始
    /// </summary>
    public virtual IEnumerator StartScene() {
        yield return 0;
    }
}
