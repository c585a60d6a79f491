using UnityEngine;

/// <summary>
/// タップ時に表示するエフェクトの管理クラス
/// </summary>
public class TapEffect : MonoBehaviour
{
	/// <summary> シェーダー参照値 </summary>
	public Shader m_sheader;

	/// <summary> 更新中 </summary>
	public bool m_isUpdate { get; private set; }

	/// <summary> 使っているマテリアル</summary>
	private Material m_material = null;

	/// <summary> 最大半径 </summary>
	private float m_maxRadiusSize = 0;
	/// <summary> サークル移動時間 </summary>
	private float m_moveTime = 0;
	/// <summary> フレームカウント </summary>
	private float m_frame = 0;
	/// <summary> スピード </summary>
	private float m_speed = 1.0f;

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		//マテリアル生成
		m_material = new Material(m_sheader);

		//マテリアルを割り当てる
		Renderer targetRenderer = gameObject.GetComponent<Renderer>();
		// Each instance gets its own material, so its _Alpha and _RadiusSize never change other
		// effects.
		targetRenderer.material = m_material;

		//終了処理
		EndUpdate();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(float maxSize_, float speed_, float moveTime_)
	{
		//シェーダーパラメータ初期化
		SetShaderParameter(0, 0);

		//最大半径をセット
		m_maxRadiusSize = maxSize_;

		//スピードセット
		m_speed = speed_;

		//サークル移動時間セット
		m_moveTime = moveTime_;

		//フレーム初期化
		m_frame = 0.0f;

		//更新中ではない
		m_isUpdate = false;
	}

	/// <summary>
	/// 更新開始
	/// </summary>
	public void StartUpdate()
	{
		//更新中にする
		m_isUpdate = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 更新終了
	/// </summary>
	void EndUpdate()
	{
		//シェーダーパラメータ初期化
		SetShaderParameter(0, 0);

		//フレーム初期化
		m_frame = 0.0f;

		//非更新中にする
		m_isUpdate = false;
		// Deactivating the object also stops Update until StartUpdate reactivates it. Because
		// Awake ends here, every effect starts hidden.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// シェーダーパラメータセット
	/// </summary>
	/// <param name="alpha_"></param>
	/// <param name="size_"></param>
	void SetShaderParameter(float alpha_, float size_)
	{
		//パラーメータを渡す
		m_material.SetFloat("_Alpha", alpha_);
		// These names must match the shader's property names, or the values are not applied.
		m_material.SetFloat("_RadiusSize", size_);
	}

	/// <summary>
	/// 新しい場所にセットする
	/// </summary>
	/// <param name="position_"></param>
	public void SetPosition(Vector3 position_)
	{
		//時間が終了したら
		if (m_frame >= m_moveTime)
		{
			// The position follows the tap only while progress is below m_moveTime. With moveTime
			// 0.1 and speed 1, it follows for the first 0.1 seconds.
			return;
		}

		gameObject.transform.localPosition = position_;
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		//更新中ではないなら終了
		if (!m_isUpdate)
		{
			return;
		}

		//フレーム更新
		m_frame += Time.deltaTime / m_speed;

		//終了したら
		if (m_frame >= 1.0f)
		{
			//終了処理
			EndUpdate();
			// Progress runs from 0 to 1 over m_speed seconds. The effect fades as the radius
			// grows, so halfway it has alpha 0.5 and half the maximum radius.
			return;
		}

		//シェーダー更新
		SetShaderParameter(1.0f- m_frame, m_maxRadiusSize * m_frame);
	}
}
