/*
 * Mutable holder of a show delay and two flags. Reset sets them back to 0 and false, which are
 * also the values of a new instance because auto-properties start at their defaults.
 */
namespace Alsanor.Hex4
{
	public class ScoreRankArgs : IScoreRankArgs
	{
        public ScoreRankArgs() { }

        public float delayShow
        {
            get;
            set;
        }

        public bool showNPCScore
        {
            get;
            set;
        }

        public bool refreshSelf
        {
            get;
            set;
        }

        public void Reset ()
        {
            delayShow = 0;
            showNPCScore = false;
            refreshSelf = false;
        }
	}
}
