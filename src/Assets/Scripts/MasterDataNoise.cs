/*
 * Holds inspector-tuned settings for the noise effect: fade time, the alpha limit before it fades,
 * flash interval, and the route-change color with its maximum.
 */
using UnityEngine;

public class MasterDataNoise : ScriptableObject
{
	//フェードアウト時間
	[SerializeField]
	private float m_fadeTime = 1.0f;
	public float FADE_TIME { get { return m_fadeTime; } }

	//フェードアウトまで最大アルファ値
	[SerializeField]
	private float m_fadeAlphaMax = 0.3f;
	public float FADE_ALPHA_MAX { get { return m_fadeAlphaMax; } }

	//フラッシュ間隔時間
	[SerializeField]
	private float m_flashTime = 0.03f;
	public float FLASH_TIME { get { return m_flashTime; } }

	//ルート変遷時の色
	[SerializeField]
	private Color m_routeChangeColor = new Color(0, 0, 0, 0);
	/// <summary>
	/// The default color has every channel at zero, so it is fully transparent unless set in the
	/// inspector.
	/// </summary>
	public Color ROUTE_CHANGE_COLOR { get { return m_routeChangeColor; } }

	//ルート変遷時の色の最大値
	[SerializeField]
	private float m_routeChangeColorMax = 0.5f;
	public float ROUTE_CHANGE_COLOR_MAX { get { return m_routeChangeColorMax; } }
}
