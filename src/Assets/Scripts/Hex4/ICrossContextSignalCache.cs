using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	// The app's signals a game context was bound to, to unbind them when the game is removed.
	public interface ICrossContextSignalCache
	{
		IList<BaseSignal> signals { get; }
	}
}
