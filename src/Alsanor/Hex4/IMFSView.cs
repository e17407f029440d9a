/*
 * A view that takes title, ask and select-all texts and a friend list with request_cd and
 * request_interval, and raises send with a string list, and close.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMFSView : IWireableView
	{
		event Action<List<string>> onSend;
		event Action onClose;
		string titleText { set; }
		string askText { set; }
		string selectAllText { set; }
		void SetFriends(List<FriendData> friendList, Dictionary<string, string> request_cd, int request_interval);
	}
}
