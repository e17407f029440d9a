/*
 * A friend search view: it raises search and add-friend with a string, several share events and
 * cancel, and shows a found friend and an invite code, clearing its input on request.
 */
using System;

namespace Alsanor.Hex4
{
	public interface ISearchView : IWireableView
	{
		string search_default_txt { get; set; }
		FriendData data { get; set; }
		event Action onCancel;
		event Action<string> onSearch;
		event Action<string> onAddFriend;
		event Action onFaceBook;
		event Action onInviteOther;
		event Action onLine;
		event Action onTwitter;
		event Action onMessage;
		void RefreshFriends(FriendData friend, IImageCachingService imageCache, IUser user, bool isInviteOK = false);
		void RefreshInviteCode(string code);
		void ClearInput();
	}
}
