/*
 * Scene script for the main game, driven through BaseScene's InitializationScene and StartScene.
 * Awake first creates the scenario action and scenario managers, and the later steps use their
 * instances. InitializationScene builds the effect, sound, groan and ending objects, loads the
 * scenario file and the staff roll, hides the ending, clears the first-launch flag and saves.
 * StartScene starts the heartbeat effect, waits m_scenarioStartWaitTime, then starts the scenario
 * coroutines and wires the footer buttons. Update closes the text display once the scenario has
 * ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// ゲームシーンのシーンスクリプト
/// </summary>
public class GameScene : BaseScene
{
	//シナリオテキストファイル名
	public string m_textFilename = default;

	//キャンバス
	public Canvas m_canvas = default;

    //シナリオの読み込み待ち時間
    public float m_scenarioStartWaitTime = 3.0f;

    ///////////////

    /// <summary>
    /// レイヤが作られる前に行う処理
    /// </summary>
    private void Awake()
    {
		//アクションマネージャー生成
		BaseSingleton<ScenarioActionManager>.LoadHierarchyObject("ScenarioActionManager");

		//シナリオマネージャー生成
		BaseSingleton<ScenarioManager>.CreateInstance(false);
	}

	//シーンの初期化
	public override IEnumerator InitializationScene()
	{
        //スクリーンスリープ設定
        //常時ON
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //BGM再生中でない場合、再生
        if (BaseSingleton<SoundManager>.Instance.IsNowBgmPlaying(0) == false)
        {
			// Starts BGM only when channel 0 is idle, so a track that is already playing is not
			// restarted.
			BaseSingleton<SoundManager>.Instance.PlayBgm();
		}

		//リセットボタンだけアタッチ
		BaseSingleton<Fotter>.Instance.SetEvent(null, null, null, null, true);

		//フッターのアルファ設定
		BaseSingleton<Fotter>.Instance.SetAlpha(1.0f);

		//円エフェクトマネージャー生成
		BaseSingleton<ScenarioActionManager>.Instance.m_effectCircleManager = EffectCircleManager.Create();

		//SoundEffectをInstantiate
		BaseSingleton<ScenarioActionManager>.Instance.m_scenarioSoundEffectAudio = ScenarioSoundEffectAudio.Create();

		//うめき声表示
		BaseSingleton<ScenarioGroan>.CreatePrefabInstance(
			DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.ScenarioGroan),
			false,
			null);

		//シナリオ初期化
		BaseSingleton<ScenarioManager>.Instance.Initialization();

		//シナリオ読み込み
		BaseSingleton<ScenarioManager>.Instance.LoadScenarioFile(m_textFilename);

		//エンディングを作る
		BaseSingleton<GameEnding>.CreatePrefabInstance(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.GameEnding), false, GameObject.Find("Canvas").transform);

		//スタッフロールテキスト取得
		BaseSingleton<GameEnding>.Instance.LoadStaffRollText();

		//最初は非アクティブ状態
		BaseSingleton<GameEnding>.Instance.gameObject.SetActive(false);

		//初回起動フラグを下ろす
		LocalSaveData.m_data.m_isFristLaunch = false;

		//シーンをゲームにしたのでローカルに書き込む
		LocalSaveData.Save();

		// Yields once, so initialization always takes at least one frame.
		yield return null;
	}

	//シーンの開始
	public override IEnumerator StartScene()
	{
		//起動時のノイズエフェクトが終了したら、ボリューム戻す処理
		BaseSingleton<SoundManager>.Instance.LaunchNoiseFadeOut();

		//鼓動エフェクト
		BaseSingleton<EffectHeartbeatManager>.CreatePrefabInstance(
			DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.EffectHeartbeatManager),
			false,
			null);
		// The play speed is set before PlayStart so that the effect starts at 1.5.
		BaseSingleton<EffectHeartbeatManager>.Instance.SetPlaySpeed(1.5f);
		// PlayStart runs right away, so the heartbeat plays during the wait below, before the
		// scenario begins.
		BaseSingleton<EffectHeartbeatManager>.Instance.PlayStart();

		//少し待ってから開始
		yield return new WaitForSeconds(m_scenarioStartWaitTime);

        //購入済みならUnlimited
        if(LocalSaveData.IsProductPurchase(LocalSaveData.ProductNo.Product1) == false)
        {
            //プレイ時間の更新
            StartCoroutine(BaseSingleton<ScenarioManager>.Instance.UpdatePlayTime());
        }

        //メッセージスキップ状態
        StartCoroutine(BaseSingleton<ScenarioManager>.Instance.UpdateSkipFrame());

		//シナリオ開始
		StartCoroutine(BaseSingleton<ScenarioManager>.Instance.UpdateScenario());

		//うめき声開始
		BaseSingleton<ScenarioGroan>.Instance.StartUpdate();

		//ブックマークイベント表示
		BaseSingleton<Fotter>.Instance.SetEvent(
			BaseSingleton<ScenarioManager>.Instance.OnTapBack, null, null, BaseSingleton<ScenarioManager>.Instance.OnTapBookmarkButton, true
		);

		// Yields once after all the scenario coroutines have been started.
		yield return null;
	}

    /// <summary>
    /// Polls every frame for the end of the scenario.
    /// </summary>
    private void Update()
    {
        //シナリオ終了ならテキスト表示を終了
        if (BaseSingleton<ScenarioManager>.Instance.IsScenarioEnd)
        {
            // Once the scenario has ended, TextViewEnd is called again on every frame, not just
            // once.
            BaseSingleton<ScenarioActionManager>.Instance.m_scenarioTextGrid.TextViewEnd();
        }

    }
}
