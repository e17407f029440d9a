/*
 * Shows one page of friends as RankItemView rows cloned from a hidden prefab and rebuilt on every
 * RefreshFriends call. Button handlers do little themselves and mostly raise events for a mediator
 * to act on. Refresh starts a cycle: it resets to page 1 and raises onLoadData and
 * onUpdateInviteData, and the data then comes back through the friends list and RefreshFriends.
 * RefreshFriends keeps its arguments, so ConfirmDeleteFriend can remove a friend, renumber the
 * ranks and rebuild the page on its own. Each row runs its own cooldown coroutine, fed with the
 * last heart-send time looked up by uid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	// The friends' ranking (RankMediator): a page of friends by stars with their heart and delete
	// buttons, the friend point, the invites, the search and invite code buttons.
	public class RankView : WireableView, IRankView
	{
		/// <summary>
		/// RefreshFriends derives the page count from this, e.g. 23 friends give (23 + 9) / 10 = 3
		/// pages.
		/// </summary>
		private const int PageSize = 10;

		public RankItemView itemPrefab;
		public UIGrid grid;
		public UILabel friendPointLabel;
		public UILabel pageLabel;
		public UILabel inviteProgressLabel;
		public GameObject nextPageButton;
		public GameObject lastPageButton;
		public GameObject inputCodeButton;
		public GameObject invitedSprite;
		public GameObject facebookLoginButton;

		public event Action onCancel;
		public event Action onInvite;
		public event Action onNextPage;
		public event Action onLastPage;
		public event Action onLoadData;
		public event Action onUpdateInviteData;
		public event Action onSearch;
		public event Action onInputCode;
		public event Action<IRankItemView> onSendHeart;
		public event Action<IRankItemView> onReceiveHeart;
		public event Action<RankItemView> onDeleteFriend;
		public event Action onFacebookLogin;
		public event Action onBannerSetting;

		private int _sendInterval;
		/// <summary>
		/// Rows for the current page only; each RefreshFriends call destroys and rebuilds all of
		/// them.
		/// </summary>
		private List<RankItemView> _items = new List<RankItemView>();
		/// <summary>
		/// Arguments of the last RefreshFriends call, kept so ConfirmDeleteFriend can rebuild the
		/// page with the same inputs.
		/// </summary>
		private IImageCachingService _imageCache;
		private IUser _user;
		private FacebookState _facebookState;
		private Dictionary<string, string> _friendSendCD;

		public int send_interval { set { _sendInterval = value; } }

		public string friendPoint { set { friendPointLabel.text = value; } }

		public int PageNum { get; set; }

		public List<FriendData> friends { get; set; }

		void Awake()
		{
			// The prefab serves as a hidden template in the scene; each clone is activated after
			// AddChild.
			itemPrefab.gameObject.SetActive(false);
		}

		public override void Refresh()
		{
			// Resets to the first page before raising the load events, so the data requested
			// afterwards is shown from page 1.
			PageNum = 1;
			if (onLoadData != null)
			{
				onLoadData();
			}
			if (onUpdateInviteData != null)
			{
				onUpdateInviteData();
			}
		}

		public void RefreshFriends(IImageCachingService imageCache, IUser user, FacebookState facebookState, Dictionary<string, string> friend_send_cd)
		{
			_imageCache = imageCache;
			_user = user;
			_facebookState = facebookState;
			_friendSendCD = friend_send_cd;

			for (int i = 0; i < _items.Count; i++)
			{
				NGUITools.Destroy(_items[i].gameObject);
			}
			_items.Clear();
			if (friends == null)
			{
				return;
			}

			// Max keeps at least one page for an empty list, so the label reads 1/1. PageNum is
			// clamped when the list shrinks, e.g. on page 3 with 21 friends, deleting one leaves
			// 20 friends, so 2 pages and PageNum becomes 2.
			int pages = Math.Max(1, (friends.Count + PageSize - 1) / PageSize);
			if (PageNum > pages)
			{
				PageNum = pages;
			}
			// First friend index of the page, e.g. page 2 covers indices 10 to 19.
			int start = (PageNum - 1) * PageSize;
			for (int i = start; i < friends.Count && i < start + PageSize; i++)
			{
				FriendData data = friends[i];
				RankItemView item = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject).GetComponent<RankItemView>();
				item.gameObject.SetActive(true);
				// Stays null when friend_send_cd has no entry for this friend's uid.
				string cd = null;
				if (friend_send_cd != null && data.uid != null)
				{
					friend_send_cd.TryGetValue(data.uid, out cd);
				}
				// The bool passed here is true only for FacebookState.LoggedIn.
				item.Init(data, imageCache, user, facebookState == FacebookState.LoggedIn, cd, _sendInterval);
				DateTime lastSendTime;
				// A missing or unparsable time becomes DateTime.MinValue before it goes to the
				// cooldown coroutine.
				if (string.IsNullOrEmpty(cd) || !DateTime.TryParse(cd, out lastSendTime))
				{
					lastSendTime = DateTime.MinValue;
				}
				// The coroutine runs on the row's own GameObject, so destroying the row on the
				// next refresh stops it.
				item.StartCoroutine(item.RefreshCD(lastSendTime, _sendInterval));
				_items.Add(item);
			}
			grid.Reposition();

			pageLabel.text = PageNum + "/" + pages;
			lastPageButton.SetActive(PageNum > 1);
			nextPageButton.SetActive(PageNum < pages);
		}

		public void SetRankBanner(string bannerID, string userID)
		{
			for (int i = 0; i < _items.Count; i++)
			{
				// Besides the row matching userID, the local player's row (is_local) is updated
				// too, whatever uid is passed.
				if (_items[i].data.uid == userID || _items[i].data.is_local)
				{
					_items[i].data.banner = bannerID;
					_items[i].bannerSprite.mainTexture = shaco.ResourcesEx.LoadResourcesOrLocal<Texture2D>("RankBanner/" + bannerID);
				}
			}
		}

		public void SetInviteProgress(int inviteNum, List<int> inviteGift, ILocalizationService localizationService)
		{
			// next is the first gift threshold greater than inviteNum, in list order, e.g. 3
			// invites with gifts [1, 5, 10] show 3/5. With no larger threshold or no list, the
			// label shows inviteNum over itself.
			int next = inviteNum;
			for (int i = 0; inviteGift != null && i < inviteGift.Count; i++)
			{
				if (inviteGift[i] > inviteNum)
				{
					next = inviteGift[i];
					break;
				}
			}
			inviteProgressLabel.text = inviteNum + "/" + next;
		}

		public void ShowInputCodeBt(bool show, bool invited)
		{
			inputCodeButton.SetActive(show);
			invitedSprite.SetActive(invited);
		}

		public void PlayFriendPointAnim(string uid, string friendPoint)
		{
			friendPointLabel.text = friendPoint;
			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i].data.uid == uid)
				{
					_items[i].PlayFriendPointAni(_sendInterval);
				}
			}
		}

		public void ConfirmDeleteFriend(string uid)
		{
			if (friends != null)
			{
				// Ranks are rewritten as 1..n after removal, so the remaining rows stay numbered
				// without gaps.
				friends.RemoveAll(f => f.uid == uid);
				for (int i = 0; i < friends.Count; i++)
				{
					friends[i].rank = i + 1;
				}
			}
			RefreshFriends(_imageCache, _user, _facebookState, _friendSendCD);
		}

		public void RemoveFacebook()
		{
			facebookLoginButton.SetActive(false);
		}

		public void OnEsc()
		{
			// Esc takes the same path as the cancel button, including the UI lock.
			OnCancel();
		}

		public void OnCancel()
		{
			// When LockUI returns false the close is dropped; otherwise onCancel is raised later
			// through the DelayInvoke coroutine.
			if (!LockUI())
			{
				return;
			}
			StartCoroutine(DelayInvoke(onCancel));
		}

		public void OnInvite()
		{
			if (onInvite != null)
			{
				onInvite();
			}
		}

		public void OnNextPage()
		{
			if (onNextPage != null)
			{
				onNextPage();
			}
		}

		public void OnLastPage()
		{
			if (onLastPage != null)
			{
				onLastPage();
			}
		}

		public void OnSearch()
		{
			if (onSearch != null)
			{
				onSearch();
			}
		}

		public void OnInputCode()
		{
			if (onInputCode != null)
			{
				onInputCode();
			}
		}

		public void OnFacebookLogin()
		{
			if (onFacebookLogin != null)
			{
				onFacebookLogin();
			}
		}

		public void OnBannerSetting()
		{
			if (onBannerSetting != null)
			{
				onBannerSetting();
			}
		}

		/// <summary>
		/// Row buttons call these with their RankItemView, which is passed on to the subscribers.
		/// </summary>
		public void OnSendHeart(RankItemView item)
		{
			if (onSendHeart != null)
			{
				onSendHeart(item);
			}
		}

		public void OnReceiveHeart(RankItemView item)
		{
			if (onReceiveHeart != null)
			{
				onReceiveHeart(item);
			}
		}

		public void OnDeleteFriend(RankItemView item)
		{
			if (onDeleteFriend != null)
			{
				onDeleteFriend(item);
			}
		}
	}
}
