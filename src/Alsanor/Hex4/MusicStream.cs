using UnityEngine;

namespace Alsanor.Hex4
{
	// A music track of the AudioRegistry, played by its audio source: it fades in after a delay and
	// fades out. Switched off (enabled false) it is silent; switched on again it goes on playing.
	public class MusicStream : MonoBehaviour, IMusicStream
	{
		// AudioService.Crossfade starts the next stream 2 s after this one began to fade out
		private const float FADE_DURATION = 2f;

		public AudioSource audioSource;

		private bool _playing;
		private float _fadeStartTime;

		public bool IsPlay()
		{
			return _playing;
		}

		public void FadeIn(float delay)
		{
			_playing = true;
			_fadeStartTime = Time.time + delay;
		}

		// false: it was not playing
		public bool FadeOut()
		{
			if (!_playing)
			{
				return false;
			}
			_playing = false;
			_fadeStartTime = Time.time;
			return true;
		}

		void Update()
		{
			// Until the delay passed to FadeIn runs out, the volume is left alone.
			if (Time.time < _fadeStartTime)
			{
				return;
			}
			// A fresh start begins at volume 0. A source still sounding from a fade-out keeps its
			// volume and rises from there.
			if (_playing && !audioSource.isPlaying)
			{
				audioSource.volume = 0f;
				audioSource.Play();
			}
			float targetVolume = _playing ? 1f : 0f;
			// The volume moves by deltaTime/2 per frame, so a full fade from 0 to 1 or from 1 to 0
			// takes 2 s.
			audioSource.volume = Mathf.MoveTowards(audioSource.volume, targetVolume, Time.deltaTime / FADE_DURATION);
			if (!_playing && audioSource.isPlaying && audioSource.volume <= 0f)
			{
				audioSource.Stop();
			}
		}

		void OnDisable()
		{
			audioSource.Stop();
		}
	}
}
