using UnityEngine;

/// <summary>
/// 音量設定に従って鳴らすオーディオソース
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CommonAudioSource : MonoBehaviour
{
	/// <summary> 音の種類（音量の設定を選ぶ） </summary>
	public enum EnumSoundType
	{
		SE,
		VOICE,
	}

	/// <summary> 音の種類 </summary>
	public EnumSoundType m_soundType = EnumSoundType.SE;

	/// <summary> オーディオソース </summary>
	private AudioSource Source
	{
		get { return gameObject.GetComponent<AudioSource>(); }
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play()
	{
		int volume = (m_soundType == EnumSoundType.VOICE) ? LocalSaveData.m_data.m_voiceVolume : LocalSaveData.m_data.m_soundVolume;
		Source.volume = volume * 0.1f;
		Source.Play();
	}

	/// <summary>
	/// 停止
	/// </summary>
	public void Stop()
	{
		Source.Stop();
	}

	/// <summary>
	/// SEを設定
	/// </summary>
	public void SetClip(DefineSeName.SeID seId_)
	{
		Source.clip = Resources.Load<AudioClip>(DefineSeName.GetFilePath(seId_));
	}

	/// <summary>
	/// クリップを設定
	/// </summary>
	public void SetClip(AudioClip clip_)
	{
		Source.clip = clip_;
	}

	/// <summary>
	/// 音の種類を変更
	/// </summary>
	public void ChangeType(EnumSoundType type_)
	{
		m_soundType = type_;
	}

	/// <summary>
	/// 再生中か
	/// </summary>
	public bool IsPlaying
	{
		get { return Source.isPlaying; }
	}
}
