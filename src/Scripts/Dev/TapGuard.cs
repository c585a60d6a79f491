using UnityEngine;

/// <summary>
/// Tap無効にするやつ
/// </summary>

public class TapGuard : MonoBehaviour
{
	/// <summary>
	/// 作成
	/// </summary>
	/// <returns></returns>
	public static TapGuard Create()
	{
		//生成
		var parent = GameObject.Find("Canvas");
		// The parent is the object named "Canvas". If none exists, parent is null and
		// parent.transform throws.
		TapGuard tap = Instantiate(Resources.Load<TapGuard>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.TapGuard)), parent.transform);
        tap.gameObject.SetActive(false);

		return tap;
	}

	/// <summary>
	/// 有効
	/// </summary>
	public void SetEnable(bool isEnable_)
	{
		//アクティブにする
		if (isEnable_)
		{
			// Making it the last sibling draws it above, and lets it catch taps from, the other
			// children of the same parent.
			transform.SetAsLastSibling();
		}
		gameObject.SetActive(isEnable_);
	}

}
