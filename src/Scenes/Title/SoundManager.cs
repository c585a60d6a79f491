using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音再生クラス
/// </summary>
public class SoundManager : BaseSingleton<SoundManager>
{
	/// <summary> SE親オブジェクト </summary>
	public GameObject m_parentSe;
	/// <summary> VOICE親オブジェクト </summary>
	public GameObject m_parentVoice;
	/// <summary> BGM親オブジェクト </summary>
	public GameObject m_parentBgm;
	/// <summary> 起動ノイズBGMオーディオソース </summary>
	public AudioSource m_launchNoiseBgmAudio;
	/// <summary> SEオーディオソースの管理ディクショナリー </summary>
	private Dictionary<DefineSeName.SeID, List<AudioSource>> m_dicSeAudio = new Dictionary<DefineSeName.SeID, List<AudioSource>>();
	/// <summary> VOICEオーディオソースの管理リスト </summary>
	private List<AudioSource> m_listVoiceAudio = new List<AudioSource>();
	/// <summary> BGMオーディオソースの管理ディクショナリー </summary>
	private Dictionary<int, AudioSource> m_dicBgmAudio = new Dictionary<int, AudioSource>();

	#region SE制御関数

	/// <summary>
	/// SE再生処理
	/// </summary>
	/// <param name="seId_">SEID</param>
	/// <param name="isMultiPlay_">多重に再生するかどうか</param>
	public void PlaySe(DefineSeName.SeID seId_, bool isMultiPlay_ = true)
	{
		// Each SE id owns a pool of sources. A missing key gets an empty list here, and the code
		// below adds the first source to it, so a registered list is never left empty.
		if (m_dicSeAudio.ContainsKey(seId_))
		{
			// Multi-play reuses the first idle source. If every source is busy, control falls
			// through and a new source is added, so the pool only grows until Clear empties it.
			if (isMultiPlay_)
			{
				//コンテンツリストからまだ鳴らしていないオーディオソースを取得して再生する
				foreach (var audio in m_dicSeAudio[seId_])
				{
					//再生していないならば
					if (!audio.isPlaying)
					{
						//再生する
						audio.volume = LocalSaveData.m_data.m_soundVolume * 0.1f;
						// The saved level is multiplied by 0.1, so a stored 7 gives volume 0.7 and
						// a stored 10 gives full volume 1.0.
						audio.Play();
						return;
					}
				}
			}
			else
			{
				//音再生処理を行い終了
				foreach (var audio in m_dicSeAudio[seId_])
				{
					//再生していたら止める
					audio.Stop();
					// Only the first pooled source is restarted, because the loop returns on its
					// first pass. Any earlier SetSeVolume scaling is replaced by the plain saved
					// level.
					audio.volume = LocalSaveData.m_data.m_soundVolume * 0.1f;
					audio.Play();
					return;
				}
			}
		}
		else
		{
			//該当オーディオソースがなかったらキーを追加する
			m_dicSeAudio.Add(seId_, new List<AudioSource>());
		}

		//なっていないオーディオソースがなかったら
		//SEオブジェクト生成
		GameObject obj = new GameObject("SeAudioSource");
		//親オブジェクトを決める
		obj.transform.parent = m_parentSe.transform;
		//追加
		var newAudio = obj.AddComponent<AudioSource>();
		//ファイルパスのリソースからロードして、割り当てる
		newAudio.clip = Resources.Load<AudioClip>(DefineSeName.GetFilePath(seId_));
		//ボリューム設定
		newAudio.volume = LocalSaveData.m_data.m_soundVolume * 0.1f;
		//再生
		newAudio.Play();
		//リストに追加
		m_dicSeAudio[seId_].Add(newAudio);
	}

	/// <summary>
	/// SE停止処理
	/// </summary>
	/// <param name="seId_">SEID</param>
	public void StopSe(DefineSeName.SeID seId_)
	{
		// An id that has never been played is ignored.
		if (m_dicSeAudio.ContainsKey(seId_))
		{
			//該当したオーディオソースをすべて停止する
			foreach (var audio in m_dicSeAudio[seId_])
			{
				//停止
				audio.Stop();
			}
		}
	}

	/// <summary>
	/// SE音量変更処理
	/// </summary>
	/// <param name="seId_">SEID</param>
	/// <param name="volume_">音量(0.0〜1.0)</param>
	public void SetSeVolume(DefineSeName.SeID seId_, float volume_)
	{
		if (m_dicSeAudio.ContainsKey(seId_))
		{
			//該当したオーディオソースの音量を変更
			foreach (var audio in m_dicSeAudio[seId_])
			{
				// This scales on top of the saved level, so saved 8 with volume_ 0.5 gives 0.4.
				// The next PlaySe resets the volume, so call this after PlaySe.
				audio.volume = LocalSaveData.m_data.m_soundVolume * 0.1f * volume_;
			}
		}
	}

	/// <summary>
	/// 今再生しているSEがあるかどうか
	/// </summary>
	/// <param name="seId_">SEID</param>
	/// <returns>再生しているならtrue</returns>
	public bool IsNowSePlaying(DefineSeName.SeID seId_)
	{
		// This returns false for an id that was never played or was removed by Clear.
		if (m_dicSeAudio.ContainsKey(seId_))
		{
			foreach (var audio in m_dicSeAudio[seId_])
			{
				//再生している場合
				if (audio.isPlaying)
				{
					return true;
				}
			}
		}

		return false;
	}

	#endregion
	#region ボイス制御関数

	/// <summary>
	/// ボイス再生処理
	/// </summary>
	/// <param name="filename_">ファイル名</param>
	public void PlayVoice(string filename_)
	{
		// まだ鳴らしていないチャンネルを使う
		foreach (var audio in m_listVoiceAudio)
		{
			//再生していないならば
			if (!audio.isPlaying)
			{
				//再生する
				audio.clip = Resources.Load<AudioClip>($"Sounds/Voice/{filename_}");
				// Voices use their own saved level, m_voiceVolume, not the SE and BGM level. Every
				// reused channel reloads its clip because all voices share one pool.
				audio.volume = LocalSaveData.m_data.m_voiceVolume * 0.1f;
				audio.Play();
				return;
			}
		}

		//なっていないオーディオソースがなかったら
		//ボイスオブジェクト生成
		GameObject obj = new GameObject("VoiceAudioSource");
		//親オブジェクトを決める
		obj.transform.parent = m_parentVoice.transform;
		//追加
		var newAudio = obj.AddComponent<AudioSource>();
		//ファイルパスのリソースからロードして、割り当てる
		newAudio.clip = Resources.Load<AudioClip>($"Sounds/Voice/{filename_}");
		//ボリューム設定
		newAudio.volume = LocalSaveData.m_data.m_voiceVolume * 0.1f;
		//再生
		newAudio.Play();
		//リストに追加
		m_listVoiceAudio.Add(newAudio);
	}

	/// <summary>
	/// ボイス停止処理
	/// </summary>
	public void StopVoice()
	{
		// すべてのチャンネルを止める
		foreach (var audio in m_listVoiceAudio)
		{
			//停止
			audio.Stop();
		}
	}

	/// <summary>
	/// ボイス音量変更処理
	/// </summary>
	/// <param name="volume_">音量(0.0〜1.0)</param>
	public void SetVoiceVolume(float volume_)
	{
		// すべてのチャンネルの音量を変更する
		foreach (var audio in m_listVoiceAudio)
		{
			// As with SE, the next PlayVoice sets the volume back to the unscaled saved level.
			audio.volume = LocalSaveData.m_data.m_voiceVolume * 0.1f * volume_;
		}
	}

	/// <summary>
	/// 今再生しているボイスがあるかどうか
	/// </summary>
	/// <returns>再生しているならtrue</returns>
	public bool IsNowVoicePlaying()
	{
		// 再生しているチャンネルを探す
		foreach (var audio in m_listVoiceAudio)
		{
			//再生しているならtrue
			if (audio.isPlaying)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 今再生しているボイスの時間
	/// </summary>
	/// <returns></returns>
	public float GetVoiceTime()
	{
		foreach (var audio in m_listVoiceAudio)
		{
			//再生しているならクリップの長さ
			if (audio.isPlaying)
			{
				// This returns the full clip length of the first playing channel, not its position
				// or the time left.
				return audio.clip.length;
			}
		}

		// The result is 0 when no channel is playing.
		return 0;
	}

	#endregion
	#region BGM制御関数

	/// <summary>
	/// BGMの再生
	/// </summary>
	public void PlayBgm()
	{
		//なっているなら止める
		StopBgm();

		//種類によって再生するBGMを決める
		switch (LocalSaveData.m_data.m_bgmType)
		{
			// StopBgm above is required: PlayBgm(string, ...) returns early while index 0 is
			// playing, so without it a type change would keep the old track.
			case 1:
				//BGMを再生
				PlayBgm("BGM_003", true);
				break;
			case 2:
				//BGMを再生
				PlayBgm("BGM_004", true);
				break;
			case 3:
				//BGMを再生
				PlayBgm("BGM_005", true);
				break;
			// Any other type plays nothing, and index 0 stays stopped.
			default:
				break;
		}
	}

	/// <summary>
	/// BGM再生処理
	/// </summary>
	/// <param name="filename_">ファイル名</param>
	/// <param name="isLoop_">ループ再生か</param>
	/// <param name="index_">インデックス</param>
	public void PlayBgm(string filename_, bool isLoop_, int index_ = 0)
	{
		//キーがあったら
		if (m_dicBgmAudio.ContainsKey(index_))
		{
			//再生中なら終了
			if(m_dicBgmAudio[index_].isPlaying)
			{
				// A request for a busy index is ignored even if the file differs. Stop the index
				// first to switch tracks.
				return;
			}

			//既になっているBGMがあったら停止する
			m_dicBgmAudio[index_].Stop();
			//ループ設定
			m_dicBgmAudio[index_].loop = isLoop_;
			//ファイルパスのリソースからロードして、割り当てる
			m_dicBgmAudio[index_].clip = Resources.Load<AudioClip>("Sounds/BGM/" + filename_);
			//ボリューム設定
			m_dicBgmAudio[index_].volume = LocalSaveData.m_data.m_soundVolume * 0.1f;
			//再生
			m_dicBgmAudio[index_].Play();
		}
		else
		{
			//BGMオブジェクト生成
			GameObject obj = new GameObject("BgmAudioSource");
			//親オブジェクトを決める
			obj.transform.parent = m_parentBgm.transform;
			//追加
			var newAudio = obj.AddComponent<AudioSource>();
			
			//停止
			newAudio.Stop();
			//ループ設定
			newAudio.loop = isLoop_;
			//ファイルパスのリソースからロードして、割り当てる
			newAudio.clip = Resources.Load<AudioClip>("Sounds/BGM/" + filename_);
			//ボリューム設定
			newAudio.volume = LocalSaveData.m_data.m_soundVolume * 0.1f;
			//再生
			newAudio.Play();
			//辞書に登録
			m_dicBgmAudio.Add(index_, newAudio);
		}
	}

	/// <summary>
	/// BGM停止処理
	/// </summary>
	/// <param name="index_">インデックス</param>
	public void StopBgm(int index_ = 0)
	{
		//登録されていたら止める
		if (m_dicBgmAudio.ContainsKey(index_))
		{
			// The source stays registered, so the next PlayBgm on this index reuses it.
			m_dicBgmAudio[index_].Stop();
		}
	}

	/// <summary>
	/// BGM音量変更処理
	/// </summary>
	/// <param name="volume_">音量</param>
	/// <param name="index_">インデックス</param>
	public void SetBgmVolume(float volume_, int index_ = 0)
	{
		//辞書に指定されたインデックスが登録されていたらBGMの音量を変更
		if (m_dicBgmAudio.ContainsKey(index_))
		{
			// This uses the same scaling as SE: saved 6 with volume_ 0.5 gives 0.3. PlayBgm resets
			// it.
			m_dicBgmAudio[index_].volume = LocalSaveData.m_data.m_soundVolume * 0.1f * volume_;
		}
	}

	/// <summary>
	/// 今再生しているBGMがあるかどうか
	/// </summary>
	/// <param name="index_">インデックス</param>
	/// <returns>再生しているならtrue</returns>
	public bool IsNowBgmPlaying(int index_ = 0)
	{
		//辞書に指定されたインデックスが登録されていたら再生状態を返す
		if (m_dicBgmAudio.ContainsKey(index_))
		{
			return m_dicBgmAudio[index_].isPlaying;
		}

		return false;
	}

	/// <summary>
	/// BGMフェードイン処理
	/// </summary>
	public void LaunchNoiseFadeIn()
	{
		// フェードイン処理開始
		StartCoroutine(LaunchNoiseFadeInUpdate());
	}

	/// <summary>
	/// BGMフェードインアップデート処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator LaunchNoiseFadeInUpdate()
	{
		// 音量設定
		float volume = 0.0f;
		// 音量セット
		m_launchNoiseBgmAudio.volume = volume;
		// The source starts silent and rises to the saved level over 2 seconds.
		m_launchNoiseBgmAudio.Play();

		// 音量を上げる
		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_IN, 2.0f, ref volume))
		{
			// 音量セット
			m_launchNoiseBgmAudio.volume = LocalSaveData.m_data.m_soundVolume * 0.1f * volume;
			yield return 0;
		}
	}

	/// <summary>
	/// BGMフェードアウト処理
	/// </summary>
	public void LaunchNoiseFadeOut()
	{
		// フェードアウト処理開始
		StartCoroutine(LaunchNoiseFadeOutUpdate());
	}

	/// <summary>
	/// BGMフェードアウトアップデート処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator LaunchNoiseFadeOutUpdate()
	{
		// 音量設定（設定の音量を掛ける前の値）
		float volume = m_launchNoiseBgmAudio.volume / (LocalSaveData.m_data.m_soundVolume * 0.1f);

		// 音量を下げる
		while (!UtilityFade.UpdateAlpha(UtilityFade.FadeType.FADE_OUT, 4.0f, ref volume))
		{
			// 音量セット
			m_launchNoiseBgmAudio.volume = LocalSaveData.m_data.m_soundVolume * 0.1f * volume;
			yield return 0;
		}

		// The fade-out rate is full scale over 4 seconds. A source at half its level, for example
		// volume 0.35 with saved level 7, reaches 0 after 2 seconds and is then stopped here.
		m_launchNoiseBgmAudio.Stop();

	}

	#endregion

	/// <summary>
	/// 画面遷移時にクリアになる
	/// </summary>
	public void Clear()
	{
		//SEのオーディオソースのディクショナリー初期化
		foreach (Transform child in m_parentSe.transform)
		{
			// Destroy takes effect at the end of the frame. The dictionary is cleared at once so
			// PlaySe builds fresh sources instead of using destroyed ones. BGM sources are not
			// touched here.
			Destroy(child.gameObject);
		}
		m_dicSeAudio.Clear();

		//ボイスのオーディオソースのリスト初期化
		foreach (Transform child in m_parentVoice.transform)
		{
			Destroy(child.gameObject);
		}
		// This is cleared together with its children, for the same reason as the SE dictionary.
		m_listVoiceAudio.Clear();
	}
}
