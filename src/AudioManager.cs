using UnityEngine;

/// <summary>
/// Plays sounds. The engine stand-in has no audio, so the clip is only kept as the last one played.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	public AudioClip lastSfx;

	public void PlaySfx(AudioClip clip)
	{
		lastSfx = clip;
	}
}
