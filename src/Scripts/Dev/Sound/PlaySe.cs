using UnityEngine;

/// <summary>
/// ボタンタップ時にSEを鳴らす
/// </summary>
public class PlaySe : MonoBehaviour
{
	/// <summary> 鳴らすSE </summary>
	public DefineSeName.SeID m_seId = DefineSeName.SeID.Decision;

	/// <summary>
	/// タップ時のSE再生
	/// </summary>
	public void OnTapButtonSePlay()
	{
		BaseSingleton<SoundManager>.Instance.PlaySe(m_seId, true);
	}
}
