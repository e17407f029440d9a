namespace Alsanor.Hex4
{
	/// <summary>
	/// Music playback control. FadeOut reports its outcome as a bool; FadeIn takes a delay.
	/// </summary>
	public interface IMusicStream
	{
		// off: silent (the player's music setting)
		bool enabled { get; set; }
		bool IsPlay();
		void FadeIn(float delay);
		bool FadeOut();
	}
}
