using System.Collections;
using UnityEngine;

namespace game
{
	/// <summary>
	/// Plays clips at the profile's volume ("SoundVolume", percent, 100 when unset).
	/// </summary>
	public static class SoundManager
	{
		const string VolumeKey = "SoundVolume";

		static float Volume => ProfileManager.GetProperty(VolumeKey, 100) / 100f;

		/// <summary>
		/// Plays clip on source after delay seconds of game time, waiting in owner's coroutine.
		/// </summary>
		public static void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip, float delay = 0)
		{
			if (!clip || !source)
				return;
			if (delay > 0)
				owner.StartCoroutine(PlayAfter(source, clip, delay));
			else
				Play(source, clip);
		}

		static IEnumerator PlayAfter(AudioSource source, AudioClip clip, float delay)
		{
			yield return new WaitForSeconds(delay);
			if (source)
				Play(source, clip);
		}

		static void Play(AudioSource source, AudioClip clip)
		{
			source.clip = clip;
			source.volume = Volume;
			source.Play();
		}

		public static void SetAllSoundVolume()
		{
			foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
				source.volume = Volume;
		}

		public static void SetAllSoundPause(bool isPause)
		{
			foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
			{
				if (isPause)
					source.Pause();
				else
					source.UnPause();
			}
		}
	}
}
