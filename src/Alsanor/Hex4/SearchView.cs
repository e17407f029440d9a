/*
 * Friend-search dialog that turns button clicks into events and fills a single result card. Each
 * click handler runs only when LockUI(0.4f) returns true, and it raises its event 0.2 s later
 * through DelayInvoke. RefreshFriends shows a found friend, and AddFriend later sends that
 * friend's uid.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4 {
	public class SearchView : WireableView, ISearchView {	
	
		public GameObject itemObj;
		public UIInput searchInput;
		public UILabel name;
		public UILabel starNum;

		public UILabel invite_code_label;

		public string invite_code{ get; set; }

		public string search_default_txt {
			get;
			set;
		}

		public UI2DSprite picture;
		public UISprite localPicture;
		
		public FriendData data {
			get;
			set;
		}

		public event Action onCancel;
		public event Action<string> onSearch;
		public event Action<string> onAddFriend;
		public event Action onFaceBook;
		public event Action onInviteOther;
		public event Action onLine;
		public event Action onTwitter;
		public event Action onMessage;

		public GameObject addbtn;
		
		public void OnCancel(){
			if (LockUI(0.4f)) {
				StartCoroutine (DelayInvoke(onCancel, 0.2f));
			}
		}

		void Awake(){
			invite_code_label.text = string.Empty;
			itemObj.SetActive (false);
			// search_default_txt must already be set when Awake runs, or the placeholder text
			// stays empty.
			searchInput.defaultText = search_default_txt;
			searchInput.value = string.Empty;
		}

		public void StartSearch(){
			if (LockUI(0.4f)) {
				StartCoroutine (
					DelayInvoke(delegate() {
						onSearch(searchInput.value);
					}, 0.2f));
			}			
		}

		public void AddFriend( GameObject itemView ){
			// The itemView argument is ignored; this uses the friend stored by the last
			// RefreshFriends call and does nothing before one has been shown.
			if (data != null) {
				if (LockUI(0.4f)) {
					StartCoroutine (DelayInvoke (delegate () {
						onAddFriend (data.uid);
					}, 0.2f));
				}	
			}						
		}

		public void RefreshFriends (FriendData friend, IImageCachingService imageCache, IUser user, bool isInviteOK = false)
		{
			itemObj.SetActive (true);
			data = friend;
			name.text = friend.name;
			starNum.text = friend.stars.ToString ();
			
			// Try to load head from FB.
			var tempSprite = imageCache.GetImage ("fb" + friend.fb_id);
			if (tempSprite != null) {
				picture.sprite2D = tempSprite;
				localPicture.spriteName = string.Empty;
			} else {
				var iconName = friend.avatar.ToString ();
				if (localPicture.atlas != null) {
					var spriteData = localPicture.atlas.GetSprite (iconName);
					// An avatar id with no sprite in the atlas falls back to sprite "1"; without
					// an atlas the name is used unchecked.
					if (spriteData == null) {
						iconName = "1";
					}
				}
				localPicture.spriteName = iconName;
				picture.sprite2D = null;
			}

			// The add button is hidden when isInviteOK is true.
			if (isInviteOK) {
				addbtn.gameObject.SetActive(false);
			}else{
				addbtn.gameObject.SetActive(true);
			}
		}

		public void RefreshInviteCode(string code)
		{
			invite_code_label.text = code ;
		}

		public void ClearInput(){
			searchInput.value = string.Empty;
			searchInput.defaultText = "ID:";
		}

		


		public void OnFaceBook(){
			if (LockUI(0.4f)) {
				StartCoroutine (DelayInvoke(onFaceBook, 0.2f));
			}
		}

		public void OnInviteOther(){
			if (LockUI(0.4f)) {
				StartCoroutine (DelayInvoke(onInviteOther, 0.2f));
			}
		}

		public void OnLine(){
			if (LockUI(0.4f)) {
				StartCoroutine (DelayInvoke(onLine, 0.2f));
			}
		}

		public void OnTwitter(){
			if (LockUI(0.4f)) {
				StartCoroutine (DelayInvoke(onTwitter, 0.2f));
			}
		}

		public void OnMessage(){
			if (LockUI(0.4f)) {
				StartCoroutine (DelayInvoke(onMessage, 0.2f));
			}
		}
	}
}
