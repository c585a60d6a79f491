using UnityEngine;

/// <summary>
/// シングルトンの基底クラス
/// </summary>
public class BaseSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary> インスタンス </summary>
	private static T m_instance;

	/// <summary>
	/// インスタンス（破棄されていれば null）
	/// </summary>
	public static T Instance
	{
		get { return m_instance; }
	}

	/// <summary>
	/// 新しいGameObjectにインスタンスを生成
	/// </summary>
	/// <param name="dontDestroy_">シーン遷移で破棄しないか</param>
	public static void CreateInstance(bool dontDestroy_)
	{
		if (m_instance != null)
		{
			return;
		}

		GameObject obj = new GameObject(typeof(T).Name);
		m_instance = obj.AddComponent<T>();
		if (dontDestroy_)
		{
			DontDestroyOnLoad(obj);
		}
	}

	/// <summary>
	/// Resourcesのプレハブからインスタンスを生成
	/// </summary>
	/// <param name="path_">プレハブのパス</param>
	/// <param name="dontDestroy_">シーン遷移で破棄しないか</param>
	/// <param name="parent_">親</param>
	public static void CreatePrefabInstance(string path_, bool dontDestroy_, Transform parent_)
	{
		if (m_instance != null)
		{
			return;
		}

		m_instance = Instantiate(Resources.Load<T>(path_), parent_);
		if (dontDestroy_)
		{
			DontDestroyOnLoad(m_instance.gameObject);
		}
	}

	/// <summary>
	/// シーンにあるオブジェクトをインスタンスにする
	/// </summary>
	/// <param name="name_">オブジェクト名</param>
	public static void LoadHierarchyObject(string name_)
	{
		GameObject obj = GameObject.Find(name_);
		m_instance = (obj != null) ? obj.GetComponent<T>() : null;
	}
}
