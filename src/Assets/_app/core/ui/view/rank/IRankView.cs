using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	// The friends' ranking: a page of friends by stars, hearts to send and receive, invites, the
	// friend point.
	public interface IRankView : IWireableView
	{
		event Action onCancel;
		event Action onInvite;
		event Action onNextPage;
		event Action onLastPage;
		event Action onLoadData;
		event Action onUpdateInviteData;
		event Action onSearch;
		event Action onInputCode;
		event Action<IRankItemView> onSendHeart;
		event Action<IRankItemView> onReceiveHeart;
		event Action<RankItemView> onDeleteFriend;
		event Action onFacebookLogin;
		event Action onBannerSetting;
		// minutes between two hearts sent to a friend
		int send_interval { set; }
		string friendPoint { set; }
		int PageNum { get; set; }
		List<FriendData> friends { get; set; }
		void OnEsc();
		void SetRankBanner(string bannerID, string userID);
		void SetInviteProgress(int inviteNum, List<int> inviteGift, ILocalizationService localizationService);
		void ShowInputCodeBt(bool show, bool invited);
		// shows the current page of friends (friend_send_cd: the time a heart was last sent, by friend uid)
		void RefreshFriends(IImageCachingService imageCache, IUser user, FacebookState facebookState, Dictionary<string, string> friend_send_cd);
		void PlayFriendPointAnim(string uid, string friendPoint);
		void ConfirmDeleteFriend(string uid);
		void RemoveFacebook();
	}
}
