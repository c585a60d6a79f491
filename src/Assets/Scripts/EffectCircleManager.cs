/*
 * Holds the circle effects and starts every circle of a requested type, switching the tap effect
 * to its in-game look at the same time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 円エフェクトの管理
/// </summary>
public class EffectCircleManager : MonoBehaviour
{
	/// <summary> 種類ごとの円 </summary>
	public List<EffectCircle> m_listCircle = new List<EffectCircle>();

	/// <summary>
	/// 生成
	/// </summary>
	public static EffectCircleManager Create()
	{
		// Loads the prefab at DefinePrefabPath's path and parents it under the object named
		// Canvas, which must exist in the scene.
		return Instantiate(Resources.Load<EffectCircleManager>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.EffectCircleManager)), GameObject.Find("Canvas").transform);
	}

	/// <summary>
	/// 円を表示（タップエフェクトもゲーム内の見た目にする）
	/// </summary>
	public void Play(EffectCircle.Type type_)
	{
		// Several circles may share a type and all of them play; a type with no circle plays
		// nothing but still changes the tap effect.
		foreach (EffectCircle circle in m_listCircle)
		{
			if (circle.m_type == type_)
			{
				circle.Play();
			}
		}
		BaseSingleton<TapEffectManager>.Instance.SetCircleView();
	}

	/// <summary>
	/// すべての円を消す
	/// </summary>
	public void Stop()
	{
		foreach (EffectCircle circle in m_listCircle)
		{
			circle.Stop();
		}
	}
}
