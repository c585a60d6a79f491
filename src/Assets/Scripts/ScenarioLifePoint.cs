/*=============================================================================
 * ScenarioLifePoint.cs
 *============================================================================*/
using UnityEngine;
using UnityEngine.UI;

/*==============================================================================
 *	ScenarioLifePoint
 *
 *	< Information
 *		Lifeポイント.
 *===========================================================================*/
public class ScenarioLifePoint : MonoBehaviour
{
	//---------------------------------------------------------------------
	//【変数】
	public RawImage	m_imageLife;
	public UtilityFlash m_flash;	// 無敵のときの点滅用.
	/// <summary>
	/// Fade length in seconds, 1.0 by default. This component only holds data and has no behavior
	/// of its own.
	/// </summary>
	public float	m_fadeTime = 1.0f;

	/// <summary>
	/// Kept out of the Inspector and starts fully opaque at 1.0.
	/// </summary>
	[HideInInspector]
	public float	m_alpha = 1.0f;
}
