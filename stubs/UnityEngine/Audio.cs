// Stand-in for UnityEngine's AudioSource and AudioClip (Unity engine not available here): no sound is made;
// the log says what would be played.
namespace UnityEngine
{
	// A sound asset: its name only (Resources makes one of a .wav/.ogg/.mp3 file).
	public class AudioClip : Object
	{
		public bool isReadyToPlay { get { return true; } }
	}

	// Plays nothing; it keeps whether it was told to play, and its volume, and logs what it starts.
	public class AudioSource : Behaviour
	{
		internal bool m_IsPlaying;

		public float volume { get; set; }

		public bool isPlaying { get { return m_IsPlaying; } }

		public void Play()
		{
			if (!m_IsPlaying) Debug.Log("AudioSource: plays " + name);
			m_IsPlaying = true;
		}

		public void Stop()
		{
			if (m_IsPlaying) Debug.Log("AudioSource: stops " + name);
			m_IsPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			Debug.Log("AudioSource: plays sound " + clip.name);
		}
	}
}
