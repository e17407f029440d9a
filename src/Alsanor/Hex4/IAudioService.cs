/*
 * Plays sounds by AudioId and music streams by MusicStreamId, with fades, a crossfade and the
 * user's music and sound switches.
 */
namespace Alsanor.Hex4
{
	public interface IAudioService
	{
		bool IsPlay(MusicStreamId id);
		void Crossfade(MusicStreamId from, MusicStreamId to, bool eventReplaceMusic = false);
		void FadeIn(MusicStreamId id, float delay = 0f);
		bool FadeOut(MusicStreamId id);
		void Play(AudioId audioId, bool volumeCtr =true);
		void SetUserPreferences(bool musicEnabled, bool soundEnabled);
	}
}
