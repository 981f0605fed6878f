using System.Collections;
using UnityEngine;

/// <summary>
/// The background music, on one source kept across scenes.
/// </summary>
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
		StartCoroutine(PlayDelayCoro(clip, delay, loop));
	}

	/// <summary>
	/// Fades the playing music out over the time given, then plays the new clip.
	/// </summary>
	public void PlayCrossFade(AudioClip clip, float time, bool loop)
	{
		StopAllCoroutines();
		StartCoroutine(CrossFadeCoro(clip, time, loop));
	}

	IEnumerator PlayDelayCoro(AudioClip clip, float delay, bool loop)
	{
		yield return new WaitForSeconds(delay);
		Play(clip, loop);
	}

	IEnumerator CrossFadeCoro(AudioClip clip, float time, bool loop)
	{
		for(float t = 0; t < time; t += Time.deltaTime)
		{
			_source.volume = 1 - t / time;
			yield return null;
		}
		Play(clip, loop);
	}
}
