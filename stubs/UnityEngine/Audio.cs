// Stand-in for UnityEngine's AudioSource and AudioClip (Unity engine not available here): no sound is made.
namespace UnityEngine
{
	// A sound asset; none is loaded here.
	public class AudioClip : Object
	{
		public bool isReadyToPlay { get { return true; } }
	}

	// Plays nothing; it keeps whether it was told to play, and its volume.
	public class AudioSource : Behaviour
	{
		internal bool m_IsPlaying;

		public float volume { get; set; }

		public bool isPlaying { get { return m_IsPlaying; } }

		public void Play()
		{
			m_IsPlaying = true;
		}

		public void Stop()
		{
			m_IsPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}
}
