using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	// The sounds and music of the game (the prefab Prefabs/Misc/AudioRegistry), as AudioService plays them.
	public class AudioRegistry : MonoBehaviour
	{
		// by MusicStreamId
		public MusicStream[] musicStreams;

		/// <summary>
		/// Sound clips by game event, as EventAudioClip entries of the prefab.
		/// </summary>
		public List<EventAudioClip> audioMap;

		public AudioSource soundAudioSource;
	}
}
