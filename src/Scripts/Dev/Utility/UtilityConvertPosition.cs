/*
 * Converts between screen and world positions through the main camera. It uses the negated camera
 * local z as the depth.
 */
using UnityEngine;

/// <summary>
/// スクリーンポジションとワールドの変形
/// </summary>
public class UtilityConvertPosition
{
    /// <summary> スクリーンポジション座標からワールド座標に変換 </summary>
    public static Vector3 GetScreenToWorldPosition(Vector2 screenPosition_)
	{
		//ワールド
		Vector3 world = screenPosition_;
        // A camera at local z -10 gives depth 10, so the point lands 10 units in front of the
        // camera.
        world.z = -Camera.main.transform.localPosition.z;
		world = Camera.main.ScreenToWorldPoint(world);

		return world;
	}

	/// <summary>
	/// ワールド座標からスクリーンポジションに変換
	/// </summary>
	/// <param name="worldPosition_"></param>
	/// <returns></returns>
	public static Vector3 GetWorldToScreenPosition(Vector2 worldPosition_)
	{
		//スクリーン
		Vector3 screen = worldPosition_;
		screen.z = -Camera.main.transform.localPosition.z;
		screen = Camera.main.WorldToScreenPoint(screen);

		return screen;
	}
}
