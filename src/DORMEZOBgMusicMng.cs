using System.Collections;
using UnityEngine;

// The background music, on one source kept across scenes.
public class DORMEZOBgMusicMng : MonoBehaviour
{
	AudioSource _source;

	void Awake()
	{
		_source = gameObject.AddComponent<AudioSource>();
	}

	public bool IsPlayingClip(AudioClip clip)
	{
		return _source.isPlaying && _source.clip == clip;
	}

	public void Play(AudioClip clip, bool loop)
	{
		StopAllCoroutines();
		_source.clip = clip;
		_source.loop = loop;
		_source.volume = 1;
		_source.Play();
	}

	public void PlayDelay(AudioClip clip, float delay, bool loop)
	{
		StopAllCoroutines();
		StartCoroutine(PlayAfter(clip, delay, loop, false));
	}

	// Fades the playing music out over the time given, then plays the new clip.
	public void PlayCrossFade(AudioClip clip, float time, bool loop)
	{
		StopAllCoroutines();
		StartCoroutine(PlayAfter(clip, time, loop, true));
	}

	IEnumerator PlayAfter(AudioClip clip, float time, bool loop, bool fadeOut)
	{
		for(float t = 0; t < time; t += Time.deltaTime)
		{
			if(fadeOut)
				_source.volume = 1 - t / time;
			yield return null;
		}
		Play(clip, loop);
	}
}
