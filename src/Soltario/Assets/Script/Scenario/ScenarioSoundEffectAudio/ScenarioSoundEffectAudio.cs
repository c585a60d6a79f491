/*
 * Plays sound clips through a pool of child AudioSources that only ever grows. Each request reuses
 * the first source that has stopped. Only when every source is busy does it add a new child
 * GameObject with its own AudioSource to the pool. PlaySe loads its clip by name from the
 * Sounds/SE resources folder, while PlayClip hands a ready clip to the same reuse-or-grow logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenarioSoundEffectAudio : MonoBehaviour
{
	private List<AudioSource> m_listSeAudio = new List<AudioSource>();

	public static ScenarioSoundEffectAudio Create()
	{
		return Object.Instantiate(Resources.Load<ScenarioSoundEffectAudio>(DefinePrefabPath.GetPath(DefinePrefabPath.PrefabID.ScenarioSoundEffectAudio)));
	}

	public void PlaySe(string seFilename_)
	{
		foreach (AudioSource item in m_listSeAudio)
		{
			if (!item.isPlaying)
			{
				item.clip = Resources.Load<AudioClip>("Sounds/SE/" + seFilename_);
				item.Play();
				return;
			}
		}
		// This is reached when the list is empty or every source is still playing, so the pool
		// ends up as large as the most sounds ever playing at once.
		GameObject audioObject = new GameObject("AudioSource");
		audioObject.transform.parent = transform;
		AudioSource audioSource = audioObject.AddComponent<AudioSource>();
		audioSource.clip = Resources.Load<AudioClip>("Sounds/SE/" + seFilename_);
		audioSource.Play();
		m_listSeAudio.Add(audioSource);
	}

	public void PlayClip(AudioClip voiceClip_)
	{
		Play(voiceClip_);
	}

	private void Play(AudioClip clip_)
	{
		foreach (AudioSource item in m_listSeAudio)
		{
			if (!item.isPlaying)
			{
				item.clip = clip_;
				item.Play();
				return;
			}
		}
		GameObject audioObject = new GameObject("AudioSource");
		audioObject.transform.parent = transform;
		AudioSource audioSource = audioObject.AddComponent<AudioSource>();
		audioSource.clip = clip_;
		audioSource.Play();
		m_listSeAudio.Add(audioSource);
	}
}
