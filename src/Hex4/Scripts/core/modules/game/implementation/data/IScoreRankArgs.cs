/*
 * Settings for showing a score ranking: show delay, NPC score and self refresh, plus Reset.
 */
namespace Alsanor.Hex4
{
	public interface IScoreRankArgs
	{
		float delayShow { get; set; }
		bool showNPCScore { get; set; }
		bool refreshSelf { get; set; }
		void Reset();
	}
}
