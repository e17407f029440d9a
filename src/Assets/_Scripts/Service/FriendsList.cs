using System.Collections.Generic;

namespace Alsanor.Hex4
{
	/// <summary>A list of Facebook friends, as the Facebook service keeps it on the device.</summary>
	public class FriendsList : List<FacebookUser>
	{
	}
}
