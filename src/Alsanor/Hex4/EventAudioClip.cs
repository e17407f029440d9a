using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	// The sound of an AudioId in the AudioRegistry.
	[Serializable]
	public class EventAudioClip
	{
		/// <summary>
		/// Serializable, so the registry's pairs can be set in the inspector.
		/// </summary>
		public AudioId audioId;
		public AudioClip audioClip;
	}
}
