/*
 * Holds inspector-tuned timings and a color for the title scene: launch logo fade and display, the
 * Please Touch blink delay, fake UI fade and display, and noise fade and UI timings. The noise
 * settings come in two sets, one for the app's first launch and one for other launches. Each value
 * is exposed through a read-only property over a serialized private field.
 */
using UnityEngine;

public class MasterDataTitle : ScriptableObject
{
	//起動ロゴのフェードする時間
	[SerializeField]
	private float m_launchLogoFadeTime = 0.3f;
	public float LAUNCH_LOGO_FADE_TIME { get { return m_launchLogoFadeTime; } }

	//起動ロゴが見える時間
	[SerializeField]
	private float m_launchLogoViewTime = 1.0f;
	public float LAUNCH_LOGO_VIEW_TIME { get { return m_launchLogoViewTime; } }

	//PleaseTouchボタンがチカチカして表示されるまでの時間
	[SerializeField]
	private float m_pleaseTouchTweenTime = 2.0f;
	public float PLEASE_TOUCH_TWEEN_TIME { get { return m_pleaseTouchTweenTime; } }

	//起動時のノイズエフェクトのFakeUIフェードする時間
	[SerializeField]
	private float m_fakeUIFadeTime = 0.5f;
	public float FAKE_UI_FADE_TIME { get { return m_fakeUIFadeTime; } }

	//起動時のノイズエフェクトのFakeUI表示する時間
	[SerializeField]
	private float m_fakeUIViewTime = 2.0f;
	public float FAKE_UI_VIEW_TIME { get { return m_fakeUIViewTime; } }

	//起動時のノイズが消える速度（アプリ初回起動）
	[SerializeField]
	private float m_noiseFadeTimeFirstLunch = 3.0f;
	/// <summary>
	/// This is the first-launch speed; NOISE_FADE_TIME holds the value for other launches.
	/// </summary>
	public float NOISE_FADE_TIME_FIRST_LUNCH { get { return m_noiseFadeTimeFirstLunch; } }

	//起動時のノイズエフェクトのUI表示する時間（アプリ初回起動）
	[SerializeField]
	private float m_noiseUIViewTimeFirstLunch = 1.0f;
	/// <summary>
	/// First-launch display time, paired with NOISE_UI_VIEW_TIME for other launches.
	/// </summary>
	public float NOISE_UI_VIEW_TIME_FIRST_LUNCH { get { return m_noiseUIViewTimeFirstLunch; } }

	//起動時のノイズが消える速度
	[SerializeField]
	private float m_noiseFadeTime = 2.0f;
	public float NOISE_FADE_TIME { get { return m_noiseFadeTime; } }

	//起動時のノイズエフェクトのUI表示する時間
	[SerializeField]
	private float m_noiseUIViewTime = 3.0f;
	public float NOISE_UI_VIEW_TIME { get { return m_noiseUIViewTime; } }

	//起動時のノイズが消えたあとUIが表示するまでの時間
	[SerializeField]
	private float m_noiseUITweenTime = 2.0f;
	public float NOISE_UI_TWEEN_TIME { get { return m_noiseUITweenTime; } }

	//タイトルの色
	[SerializeField]
	private Color m_titleColor = new Color(0, 0, 0, 0);
	/// <summary>
	/// The default color has every channel at zero, so it is fully transparent unless set in the
	/// inspector.
	/// </summary>
	public Color TITLE_COLOR { get { return m_titleColor; } }
}
