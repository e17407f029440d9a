// Stand-in for GAF's IGAFMovieClip (GAF is not served by any registry here).
namespace GAFInternal.Core
{
	// The clip handed to on_stop_play listeners.
	public interface IGAFMovieClip
	{
	}
}
