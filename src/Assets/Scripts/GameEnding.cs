/*
 * Runs the ending sequence shown after a route is completed. StartUpdate saves the finished
 * route's flags, fills the quotation and route-end texts from the localize master data, and starts
 * UpdateEnding. UpdateEnding chains the stages in order: screen fade, BGM, quotation fade in and
 * out, route-end fade in and out, staff roll scroll, 125 logo fade, and the move to the Title
 * scene. The fade stages share m_fadeAlpha, which is safe only because each stage waits for the
 * one before it to finish. Double-tap skip detection starts only once the staff roll begins; on
 * skip it fades the BGM and ends the scene to Title itself, while m_isSkip holds back the normal
 * path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エンディング表示
/// </summary>
public class GameEnding : BaseSingleton<GameEnding>
{
	//テキスト
	public TextAsset m_staffRollTextFile = default;

	//ローカライズ一覧
	public MasterDataLocalizeText m_localizeData = default;

	//名言グループ
	[Space]
	public CanvasGroup m_groupQuotation = default;
	/// <summary>
	/// Child text of m_groupQuotation; StartUpdate fills it with the quote and its attribution, and
	/// UpdateQuotation fades the whole group.
	/// </summary>
	public Text m_textQuotation = default;

	//ルート終了グループ
	[Space]
	public CanvasGroup m_groupRouteEnd = default;
	/// <summary>
	/// Receives "Route {label} end..." from StartUpdate and is faded as part of m_groupRouteEnd.
	/// </summary>
	public Text m_textRouteEnd = default;

	//スタッフロールテキスト
	[Space]
	public Text m_textStaffRoll = default;
	/// <summary>
	/// Moved upward each frame by UpdateStaffRoll; its starting localPosition.y also sets where the
	/// scroll stops.
	/// </summary>
	public RectTransform m_rectTransformStaffRoll = default;

	//テキスト移動表示する最後の座標
	private float m_positionY = 0;

	//125ロゴグループ
	[Space]
	public CanvasGroup m_group125Logo = default;

	//ローカライズラベルの書式
	private const string FORMAT_LOCALIZE_TEXT_LABEL = "ENDING_ROUTE_{0}_SERIF";
	/// <summary>
	/// Labels are built from the route label, so route "B" looks up "ENDING_ROUTE_B_SERIF" and
	/// "ENDING_ROUTE_B_NAME".
	/// </summary>
	private const string FORMAT_LOCALIZE_NAME_LABEL = "ENDING_ROUTE_{0}_NAME";

	//エンディング終わりのテキスト
	private const string FORMAT_ROUTE_END_TEXT = "Route {0} end...";

	//スキップ判定
	private bool m_isSkip = false;

	//スキップのタップ回数
	private int m_skipTapCount = 0;
	/// <summary>
	/// Seconds since the first tap of a possible double tap; compared with m_skipMultiTapTime in
	/// UpdateCheckSkip.
	/// </summary>
	private float m_skipFrame = 0;

	//名言表示開始
	public float m_QuotationViewStartTime = 1.0f;

	//名言表示速度
	public float m_QuotationViewSpeed = 0.3f;

	//名言表示時間
	public float m_QuotationViewTime = 3.0f;

	//名言が消えた後の余韻
	public float m_QuotationViewEndWaitTime = 1.0f;

	//ルート終了フェード速度
	public float m_routeEndFadeSpeed = 1.0f;

	//ルート終了表示時間
	public float m_routeEndViewTime = 1.0f;

	//スタッフロール流れる速度
	public float m_staffRollViewSpeed = 0.1f;

	//スタッフロール終わり
	public float m_staffRollEndTime = 3.0f;

	//125ロゴフェードイン時間
	public float m_125LogoFadeInTime = 0.3f;

	//125ロゴ表示時間
	public float m_125LogoViewTime = 3.0f;

	//125ロゴフェードアウト時間
	public float m_125LogoFadeOutTime = 1.5f;

	//125ロゴフェードアウト後の待ち時間
	public float m_125LogoFadeOutAfterTime = 3.0f;

	///////////////

	//Skipフェードアウト開始までの待ち時間
	[Space]
	public float m_skipWaitTime = 0.5f;

	//Skipマルチタップ受付時間
	public float m_skipMultiTapTime = 0.5f;

	//名言テキスト
	private string m_stringQuotation = "愛することによって失うものは何もない。\nしかし、愛することを怖がっていたら、\n何も得られない。";
	/// <summary>
	/// Both quotation strings are replaced in StartUpdate by localized text before they are shown.
	/// </summary>
	private string m_stringQuotationName = "- バーバラ・デ・アンジェリス";

	//透明度
	private float m_fadeAlpha = 1.0f;

	//スタッフロールテキスト取得
	public void LoadStaffRollText()
	{
        // Splitting on '\n' and joining again drops leading blank lines, because no separator is
        // added while the text is still empty. For example, "\nA\nB" becomes "A\nB", and a blank
        // line in the middle is kept.
        string[] stringArray = m_staffRollTextFile.text.Split('\n');
        // The text is cleared first so that calling this method again does not append a second
        // copy.
        m_textStaffRoll.text = string.Empty;
        foreach (string item in stringArray)
        {
            // Adds the separator only once something has been written, so the result never starts
            // with a newline.
            if (!string.IsNullOrEmpty(m_textStaffRoll.text))
            {
                m_textStaffRoll.text += '\n';
            }
            m_textStaffRoll.text += item;
        }
    }

	//エンディング開始
	public void StartUpdate(string routeLabel_)
    {
		//初期化
		m_isSkip = false;
		// The counters are reset here as well as in UpdateCheckSkip, so taps from an earlier
		// ending cannot carry over.
		m_skipTapCount = 0;
		m_skipFrame = 0;

        //再生中のボイスを停止
        BaseSingleton<SoundManager>.Instance.StopVoice();

        //ルート終了したかのフラグをセーブ
        if (routeLabel_.Contains("B"))
        {
            // Each letter is tested on its own, so a label holding several letters sets several
            // flags, and a label with none of B to F sets none.
            LocalSaveData.m_data.m_RouteInfo.m_isRouteB = true;
        }
        if (routeLabel_.Contains("C"))
        {
            LocalSaveData.m_data.m_RouteInfo.m_isRouteC = true;
        }
        if (routeLabel_.Contains("D"))
        {
            LocalSaveData.m_data.m_RouteInfo.m_isRouteD = true;
        }
        if (routeLabel_.Contains("E"))
        {
            LocalSaveData.m_data.m_RouteInfo.m_isRouteE = true;
        }
        if (routeLabel_.Contains("F"))
        {
            LocalSaveData.m_data.m_RouteInfo.m_isRouteF = true;
        }

		//ルート終了状態をセーブ
        LocalSaveData.Save();


		//エンディングのみバイブレーションしないらしい
        BaseSingleton<EffectHeartbeatManager>.Instance.SetSeAndVibration(false);

		//テキストを言語からに設定
        ScenarioManager.LanguageType languageType = (ScenarioManager.LanguageType)System.Enum.Parse(typeof(ScenarioManager.LanguageType), LocalSaveData.m_data.m_langauge);
        // Enum.Parse throws if the saved language string is not a LanguageType name. If no row
        // matches the label, GetLungaugeText returns an empty string and the quote area stays
        // blank.
        m_stringQuotation = m_localizeData.GetLungaugeText(string.Format(FORMAT_LOCALIZE_TEXT_LABEL, routeLabel_), languageType);
        // Master data stores line breaks as the two characters backslash and n, and they are
        // turned into real newlines here.
        m_stringQuotation = m_stringQuotation.Replace("\\n", "\n");
        m_stringQuotationName = m_localizeData.GetLungaugeText(string.Format(FORMAT_LOCALIZE_NAME_LABEL, routeLabel_), languageType);
        m_stringQuotationName = m_stringQuotationName.Replace("\\n", "\n");

		//名言テキスト設定
        m_textQuotation.text = string.Empty;
        // Unity UI rich-text tags give the quote a larger size than the attribution line, with a
        // blank line between them.
        m_textQuotation.text += "<size=65><color=#ffffff>" + m_stringQuotation + "\n\n</color></size>";
        m_textQuotation.text += "<size=55><color=#ffffff>" + m_stringQuotationName + "</color></size>";

		//終わろうね
		m_textRouteEnd.text = string.Format(FORMAT_ROUTE_END_TEXT, routeLabel_);

        // Unity cannot start a coroutine on an inactive GameObject. GameScene deactivates this
        // object at init, so it must be activated before this call.
        StartCoroutine(UpdateEnding());
    }

	//エンディング処理
	private IEnumerator UpdateEnding()
    {
		//フェードアウト
		yield return StartCoroutine(BaseSingleton<Fotter>.Instance.Fade(UtilityFade.FadeType.FADE_OUT, 1.0f));

		//BGM再生
		BaseSingleton<SoundManager>.Instance.PlayBgm("BGM_001", false, 1);

		//名言表示
		yield return StartCoroutine(UpdateQuotation());

		//ルート終了表示
		yield return StartCoroutine(UpdateRouteEnd());

		//スキップのチェック
		StartCoroutine(UpdateCheckSkip());

		//スタッフロール
		yield return StartCoroutine(UpdateStaffRoll());

		//125ロゴ表示
		yield return StartCoroutine(Update125LogoView());

		//タイトルへ
		yield return StartCoroutine(ChangeSceneTitle());

		// Yields one extra frame after the Title scene change has been requested.
		yield return null;
	}

	//スキップチェック
	private IEnumerator UpdateCheckSkip()
    {
		// The flag is cleared when detection starts, so ChangeSceneTitle does not wait until a
		// double tap actually happens.
		m_isSkip = false;

		//スキップチェック
		while(true)
        {
            //タップ回数を数える
            if (Input.touchCount > 0)
            {
                // Only the first touch is read, and only its Began phase counts, so each new press
                // adds one tap however long it is held.
                var t = Input.touches[0];

                if (t.phase == TouchPhase.Began)
                {
                    ++m_skipTapCount;
                }
            }

			// The timer runs only after a first tap. For example, with m_skipMultiTapTime at 0.5,
			// taps at 0.0s and 0.3s give a count of 2 and skip. A second tap at 0.6s arrives after
			// the reset at 0.5s and counts as a new first tap.
			if (m_skipTapCount > 0)
            {
				m_skipFrame += Time.deltaTime;

				//２タップ以上になる前にタップ最大時間が発生したら終了
				if (m_skipFrame >= m_skipMultiTapTime && m_skipTapCount <= 1)
                {
					// The reset is checked before the skip test. If a second tap lands in the same
					// frame the window runs out, the count is already 2, so the reset is passed
					// over and the skip still happens.
					m_skipFrame = 0;
					m_skipTapCount = 0;
				}

				//スキップ
				if (m_skipTapCount >= 2)
                {
					// While this stays true, ChangeSceneTitle cannot leave its wait loop if it has
					// not already passed it.
					m_isSkip = true;
					// Leaving the loop ends tap polling; the rest of this coroutine then waits
					// m_skipWaitTime and requests the Title scene.
					break;
				}
			}

			// Polls once per frame.
			yield return null;
		}



		//スキップしたら少し待つ
		yield return new WaitForSeconds(m_skipWaitTime);

        //BGMフェードアウト
        StartCoroutine(UpdateSkipBgmFadeOut());

        //シーンをタイトル
        BaseSingleton<SceneManager>.Instance.SceneEnd("Title");
	}

	//スキップBGMフェードアウト
	private IEnumerator UpdateSkipBgmFadeOut()
    {
		//ボリューム初期値
		float volume = 1.0f;

		// The local volume starts at 1 and is stepped by UtilityFade through the ref argument,
		// with 0.5 as the fade setting, until UpdateAlpha returns true.
		while (false == UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, 0.5f, ref volume, 1.0f, 0.0f))
        {
			//ボリューム設定
			BaseSingleton<SoundManager>.Instance.SetBgmVolume(volume, 0);
			// Both BGM channels, 0 and 1, get the same volume so that whichever one is playing
			// fades.
			BaseSingleton<SoundManager>.Instance.SetBgmVolume(volume, 1);
			yield return null;
		}

		//BGM停止
		BaseSingleton<SoundManager>.Instance.StopBgm(0);
		// Both channels are stopped once the fade reports it is done, because the loop never
		// applied the final volume.
		BaseSingleton<SoundManager>.Instance.StopBgm(1);
	}

	//名言表示処理
	private IEnumerator UpdateQuotation()
    {
		//エンディング開始
		yield return new WaitForSeconds(m_QuotationViewStartTime);

		/////////

		//透明状態
		m_fadeAlpha = 0.0f;

		//だんだん見える
		while (false == UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, m_QuotationViewSpeed, ref m_fadeAlpha, 1.0f, 0.0f))
        {
			//情報表示
			m_groupQuotation.alpha = m_fadeAlpha;
			// The loop leaves as soon as UpdateAlpha returns true and does not apply that frame's
			// value, so the line after it sets the alpha to exactly 1.
			yield return null;
		}

		//終わり
		m_groupQuotation.alpha = m_fadeAlpha = 1.0f;

		/////////

		//少し見せる
		yield return new WaitForSeconds(m_QuotationViewTime);

		/////////

		//透明状態
		m_fadeAlpha = 1.0f;

		//だんだん見えなくする
		while (false == UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, m_QuotationViewSpeed, ref m_fadeAlpha, 1.0f, 0.0f))
        {
			//情報表示
			m_groupQuotation.alpha = m_fadeAlpha;
			// The fade-out loop also leaves before applying its last value, so the alpha is set to
			// exactly 0 afterwards.
			yield return null;
		}

		//終わり
		m_groupQuotation.alpha = m_fadeAlpha = 0.0f;

		//テキスト表示時間待ち
		yield return new WaitForSeconds(m_QuotationViewEndWaitTime);

		// Yields one more frame after the closing wait.
		yield return null;
	}

	//ルート終了表示処理
	private IEnumerator UpdateRouteEnd()
    {
		//透明状態
		m_fadeAlpha = 0.0f;

		//だんだん見える
		while (false == UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, m_routeEndFadeSpeed, ref m_fadeAlpha, 1.0f, 0.0f))
        {
			//情報表示
			m_groupRouteEnd.alpha = m_fadeAlpha;
			// The group alpha follows m_fadeAlpha each frame. After the loop it is set to 1
			// directly, while m_fadeAlpha is set to 1 again before the fade out begins.
			yield return null;
		}

		//終わり
		m_groupRouteEnd.alpha = 1.0f;

		//少し見せる
		yield return new WaitForSeconds(m_routeEndViewTime);

		//透明状態
		m_fadeAlpha = 1.0f;

		//だんだん見えなくする
		while (false == UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, m_routeEndFadeSpeed, ref m_fadeAlpha, 1.0f, 0.0f))
        {
			//情報表示
			m_groupRouteEnd.alpha = m_fadeAlpha;
			// As with the fade in, the final alpha of 0 is set after the loop, not inside it.
			yield return null;
		}

		//終わり
		m_groupRouteEnd.alpha = 0.0f;

		// Yields one extra frame before UpdateEnding moves on to the staff roll.
		yield return null;
	}

	//スタッフロール
	private IEnumerator UpdateStaffRoll()
    {
		//最終ポジション判定
		m_positionY = Mathf.Abs(m_rectTransformStaffRoll.localPosition.y);

		//文字が移動する
		while (true)
        {
			//少しずつ動かす
			float moveSpeed = Time.deltaTime * m_staffRollViewSpeed;
			// The text moves up by deltaTime × m_staffRollViewSpeed units per frame. Starting at y
			// = -1000 with a speed of 100, it travels 2000 units, to y = 1000, which takes about
			// 20 seconds.
			m_rectTransformStaffRoll.localPosition = new Vector3(m_rectTransformStaffRoll.localPosition.x, m_rectTransformStaffRoll.localPosition.y + moveSpeed, m_rectTransformStaffRoll.localPosition.z);

			//最後行ったら終了
			if (m_rectTransformStaffRoll.localPosition.y >= m_positionY)
            {
				// The stop point is the absolute value of the starting y. A start at 0 or above is
				// already at or past it, so the loop ends after one step.
				break;
            }

			// Moves once per frame until the stop point is reached.
			yield return null;
		}

		//待ち時間
		yield return new WaitForSeconds(m_staffRollEndTime);
	}

	//125ロゴ表示
	private IEnumerator Update125LogoView()
    {
		//情報が見えない
		{
			//透明状態
			m_fadeAlpha = 0.0f;

			//だんだん見える
			while (false == UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, m_125LogoFadeInTime, ref m_fadeAlpha, 1.0f, 0.0f))
			{
				//情報表示
				m_group125Logo.alpha = m_fadeAlpha;
				// The loop leaves before applying UpdateAlpha's last value, so the logo alpha is
				// set to 1 after it.
				yield return null;
			}

			//終わり
			m_group125Logo.alpha = 1.0f;
		}

		//少し見せる
		yield return new WaitForSeconds(m_125LogoViewTime);

		//情報が少し見えたあと、だんだん見えなくなる
		{
			//透明状態
			m_fadeAlpha = 1.0f;

			//だんだん見えなくする
			while (false == UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, m_125LogoFadeOutTime, ref m_fadeAlpha, 1.0f, 0.0f))
			{
				//情報表示
				m_group125Logo.alpha = m_fadeAlpha;
				// The fade-out loop also leaves before its last value, so the alpha is set to 0
				// after it.
				yield return null;
			}

			//終わり
			m_group125Logo.alpha = 0.0f;
		}


		// Yields one extra frame before ChangeSceneTitle starts.
		yield return null;
	}

	//シーンをタイトルにする
	private IEnumerator ChangeSceneTitle()
    {
		//スキップの前に次のシーンには移行しない
		while (m_isSkip)
        {
			// Once a skip has set m_isSkip, this loop holds every frame and the code below is not
			// reached, because the skip path is handling the scene change.
			yield return null;
		}

		//待ち時間
		yield return new WaitForSeconds(m_125LogoFadeOutAfterTime);

		//BGM停止
		BaseSingleton<SoundManager>.Instance.StopBgm(0);
		// Stops both BGM channels, the same pair that the skip path fades and stops.
		BaseSingleton<SoundManager>.Instance.StopBgm(1);

		//シーンをタイトル
		BaseSingleton<SceneManager>.Instance.SceneEnd("Title");

		// Yields one frame after the Title scene change has been requested.
		yield return null;
	}
}
