/*
 * A mediatable rank row holding one friend's data and the user.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IRankItemView : IMediatableView
	{
		FriendData data { get; set; }
		IUser user { get; set; }
	}
}
