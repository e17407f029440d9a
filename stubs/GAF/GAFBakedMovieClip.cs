// Stand-in for GAF's GAFBakedMovieClip (GAF is not served by any registry here).
using GAFInternal.Core;

namespace GAF.Core
{
	// A clip whose frames are baked into objects; the callers only make and initialize it.
	public class GAFBakedMovieClip : GAFBaseClip
	{
	}
}
