/*
 * Carries FacebookUser entries to ignore, a type, string-keyed parameters and an include-players
 * flag.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMFS
	{
		List<FacebookUser> ignoreUsers { get; set; }
		string type { get; set; }
		Dictionary<string, object> parameters { get; set; }
		bool includeUsersPlayingGame { get; set; }
	}
}
