using UnityEngine;

/// <summary>
/// 画面サイズ
/// </summary>
public class UtilityScreenSize
{
	/// <summary> 画面幅を取得する </summary>
	public static int GetWidth()
	{
		// These are pixel sizes of the current screen or window, read on every call.
		return Screen.width;
	}

	/// <summary> 画面高を取得する </summary>
	public static int GetHeight()
	{
		return Screen.height;
	}
}
