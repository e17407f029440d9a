/*
 * Plays sound effects and controls music streams held by an AudioRegistry, instantiating that
 * registry from a prefab the first time a method needs it. A MusicStreamId is cast to an index
 * into the registry's musicStreams array, and an AudioId is found by scanning audioMap.
 * SetUserPreferences stores the sound flag that Play checks and sets every stream's enabled flag;
 * until it is called with soundEnabled true, Play does nothing.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4 {
	public class AudioService : MonoBehaviour, IAudioService
	{
		public AudioRegistry audioRegistry = null;

		private bool _musicEnabled = false;
		private bool _soundEnabled = false;

		public IMusicStream GetMusicStream(MusicStreamId id)
		{
			_checkAudioRegistry ();

			int index = (int)id;
			// Out-of-range ids give null, which IsPlay, FadeIn and FadeOut treat as a missing
			// stream.
			IMusicStream stream = index < 0 || index >= audioRegistry.musicStreams.Length ? null : audioRegistry.musicStreams [index];
			return stream;
		}

		public bool IsPlay(MusicStreamId id){
			IMusicStream stream = GetMusicStream (id);
			if (stream != null) {
				return	stream.IsPlay();
			}
			return false;
		}

		/// <summary>
		/// With eventReplaceMusic, WorldMap and Game on either side become their Chrismas_ streams.
		/// The incoming stream gets a 2-second delay when FadeOut reports a fade, otherwise none.
		/// </summary>
		public void Crossfade(MusicStreamId from, MusicStreamId to, bool eventReplaceMusic)
		{
			if (eventReplaceMusic) {
				switch (to) {
				case MusicStreamId.WorldMap:
					to = MusicStreamId.Chrismas_WorldMap;
					break;
				case MusicStreamId.Game:
					to = MusicStreamId.Chrismas_Game;
					break;
				}


				switch (from) {
				case MusicStreamId.WorldMap:
					from = MusicStreamId.Chrismas_WorldMap;
					break;
				case MusicStreamId.Game:
					from = MusicStreamId.Chrismas_Game;
					break;
				}


				this.FadeIn (to, this.FadeOut (from) ? 2f : 0f);
			} else {
				this.FadeIn (to, this.FadeOut (from) ? 2f : 0f);
			}
		}
		public void FadeIn(MusicStreamId id, float delay = 0f)
		{
			IMusicStream stream = GetMusicStream(id);
			if (stream != null) {
				stream.FadeIn (delay);
			}
		}

		public bool FadeOut(MusicStreamId id)
		{
			IMusicStream stream = GetMusicStream(id);
			if (stream != null) {
				return stream.FadeOut ();
			}
			return false;
		}
		
		public void Play(AudioId audioId,bool volumeCtr=true)
		{
			if (!_soundEnabled)	return;
			
			_checkAudioRegistry();
			for (int i = 0; i < audioRegistry.audioMap.Count; ++i)
			{
				EventAudioClip clip = audioRegistry.audioMap[i];
				if (clip.audioId == audioId && clip.audioClip != null && clip.audioClip.isReadyToPlay)
				{
					try
					{
						if (volumeCtr) {
							// A sound less than 0.08 s after the previous one lowers the shared
							// volume by 0.08, floored at 0.08, so a quick burst plays at 0.26,
							// 0.18, 0.10, then 0.08.
							if ((Time.time - lastSoundTime) < 0.08f) {
								audioRegistry.soundAudioSource.volume = Math.Max (0.08f, audioRegistry.soundAudioSource.volume - 0.08f);
							} else {
								audioRegistry.soundAudioSource.volume = 0.26f;
							}
						} else {
							audioRegistry.soundAudioSource.volume = 0.26f;
						}
						lastSoundTime = Time.time;
						audioRegistry.soundAudioSource.PlayOneShot (clip.audioClip);
					}
					catch (System.Exception ex)
					{
						Log.Error("AUDIO : Failed to play sound for " + audioId, ex.Message + ex.StackTrace);
					}
					break;
				}
			}
			
		}

		private float lastSoundTime = 0.00f;
		public void SetUserPreferences(bool musicEnabled, bool soundEnabled)
		{
			this._musicEnabled = musicEnabled;
			this._soundEnabled = soundEnabled;

			this._checkAudioRegistry();

			for (int i = 0; i < this.audioRegistry.musicStreams.Length; i++) {
				IMusicStream musicStream = this.audioRegistry.musicStreams [i];
				musicStream.enabled = this._musicEnabled;
			}
		}

		/// <summary>
		/// Runs while audioRegistry is still null; the loaded source object is destroyed and only
		/// the instance, kept across scene loads, is used from then on.
		/// </summary>
		void _checkAudioRegistry()
		{
			if (audioRegistry == null)
			{
				GameObject audioRegistryObject = shaco.ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/Misc/AudioRegistry");
				GameObject audioRegistryInstance = GameObject.Instantiate(audioRegistryObject) as GameObject;
				GameObject.DestroyImmediate(audioRegistryObject,true);
				audioRegistry = audioRegistryInstance.GetComponent<AudioRegistry>();
				GameObject.DontDestroyOnLoad(audioRegistryInstance);
			}
		}


	}
}
