/*
 * Drives a shared pop-up dialog. Callers first set the label texts, iconStr, num, state and
 * imageTextureName, then call Refresh. Refresh loads the item picture, writes the count, hides
 * every panel, shows the one panel picked by state and toggles the tip icons. The state code picks
 * the panel, the sound and the button layout, and it also decides whether SetSprite loads the
 * unlock texture. Confirm and cancel clicks pass through LockUI and then raise OnConfirm or
 * OnClose after ViewExitTime through DelayInvoke.
 */
using Alsanor.UI;
using shaco;
using System;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class CommonView : WireableView, ICommonView {
		/// <summary>
		/// State codes read by SetState, SetSprite and SetTipIcon; a value outside 0 to 11 falls to
		/// the default case and leaves every panel hidden.
		/// </summary>
		public const int STATE_MESSAGE			= 0;
		public const int STATE_ITEM				= 1;
		public const int STATE_BUY				= 2;
		public const int STATE_UNLOCK         	= 3;
		public const int STATE_REWARD         	= 4;
		public const int STATE_FAILED         	= 5;
		public const int STATE_UPDATE         	= 6;
		public const int STATE_CHOOSE         	= 7;
		public const int STATE_MESSAGE_ONE_BT   = 8;
		public const int STATE_CHOOSE_ONE_BT   	= 9;
		public const int STATE_MESSAGE_ICON_ONE_BT   	= 10;
		public const int STATE_MESSAGE_IMAGE   	= 11; // fullscreen with texture mode

		public UILabel[] confirmLabels;
		public UILabel[] cancelLabels;
        public UILabel[] descLabels;
        public UILabel[] titleLabels;
        public UISprite[] itemSprites;
		public UITexture itemTexture;
        public UILabel[] numLabels;
		public UnityEngine.GameObject[] tipIcons;
        public UISprite messageSprite;
        public UISprite messageIconSprite;
        public UnityEngine.GameObject closeBtn;

        #region UI references
        public GameObject itemConfirmView;
        public GameObject msgConfirmView;
        public GameObject buyConfirmView;
        public GameObject unlockConfirmView;
        public GameObject rewardConfirmView;
		public GameObject messageView;
        public GameObject[] confirmBt;
        public GameObject[] confirmCancleBt;

        // image message mode resource
        public GameObject imageMessageView;
        public UITexture imageTexture;

        public UITexture itemIconTexture;
		#endregion

		public event Action OnClose;
		public event Action OnConfirm;

		#region ICommonView implementation
		/// <summary>
		/// Setter only: a null or empty value keeps the current texts, otherwise every non-null
		/// entry of confirmLabels gets the value; the cancel, desc and title setters below follow
		/// the same rule.
		/// </summary>
		public string confirmStr { 
			set {
				if (string.IsNullOrEmpty(value)) {
					return;
				}   				
				for (int i = 0; i < confirmLabels.Length; ++i) {
					UILabel label = confirmLabels[i];
					if (label != null) {
						label.text = value;
					}
				}
			}
		}

	    public void SetCloseBtn(bool visible)
	    {
	        closeBtn.SetActive(visible);
	    }

		public string cancelStr { 
			set {
				if (string.IsNullOrEmpty(value)) {
					return;
				}   				
				for (int i = 0; i < cancelLabels.Length; ++i) {
					UILabel label = cancelLabels[i];
					if (label != null) {
						label.text = value;
					}
				}
			}
		}

		public string descStr { 
			set {
				if (string.IsNullOrEmpty(value)) {
					return;
				}   				
				for (int i = 0; i < descLabels.Length; ++i) {
					UILabel label = descLabels[i];
					if (label != null) {
						label.text = value;
					}
				}
			}
		}

		public string titleStr { 
			set {
				if (string.IsNullOrEmpty(value)) {
					return;
				}   				
				for (int i = 0; i < titleLabels.Length; ++i) {
					UILabel label = titleLabels[i];
					if (label != null) {
						label.text = value;
					}
				}
			}
		}

		/// <summary>
		/// Read by SetSprite on every Refresh, and by SetState as the sprite name in the icon and
		/// choose states.
		/// </summary>
		public string iconStr { get; set; }
		/// <summary>
		/// Zero hides the count labels and, in the buy and item states, shows the tip icons.
		/// </summary>
		public int num { get; set; }
		public int state { get; set; }

		#endregion

		public string imageTextureName { get; set;}

		#region WireableView implementation
		/// <summary>
		/// SetSprite runs before SetState but already reads state, so state must be assigned before
		/// Refresh is called.
		/// </summary>
		public override void Refresh () {
			SetSprite(iconStr);
			SetNumText();
			SetState();
			SetTipIcon();
		}
		#endregion

		#region Button events
		public void OnCancelClick() {
			// When LockUI(ViewCloseTime) returns false the click is dropped and OnClose is not
			// raised.
			if (!LockUI(ViewCloseTime))
			{
				return;
			}

			StartCoroutine(DelayInvoke(OnClose, ViewExitTime));
        }
        
		public void OnConfirmClick() {
			// Same gate as OnCancelClick, ending in OnConfirm instead of OnClose.
			if (!LockUI(ViewCloseTime))
			{
				return;
			}
            
			StartCoroutine(DelayInvoke(OnConfirm, ViewExitTime));
		}
		#endregion

		private void SetTipIcon() {
			for (int i = 0; i < tipIcons.Length; ++i) {
				var tipIcon = tipIcons[i];
				// Only the buy and item states touch the tip icons; in every other state they keep
				// the activity they already had. Example: STATE_BUY with num 0 shows them, and
				// with num 3 hides them.
				if (state == STATE_BUY || state == STATE_ITEM) {
					if (num == 0) {
						tipIcon.SetActive(true);
					} else {
						tipIcon.SetActive(false);
					}
				}
			}
		}

		private void HideAll() {
			// Turning all seven panels off first means at most one panel is active after SetState.
			buyConfirmView.SetActive(false);
			msgConfirmView.SetActive(false);
			itemConfirmView.SetActive(false);
			unlockConfirmView.SetActive(false);
			rewardConfirmView.SetActive(false);
			messageView.SetActive(false);
            imageMessageView.SetActive(false);
		}
      
		private void SetState() {
			HideAll();
			switch (state) {
				case STATE_BUY:
					// The sound is queued through LoomEx with a 0.5f argument, while the buy panel
					// is shown at once.
					LoomEx.QueueOnMainThread(delegate
											{
												DefaultButton.audioService.Play(AudioId.Pity, true);
											}, 0.5f);
					buyConfirmView.SetActive(true);
					break;
				case STATE_ITEM:
					LoomEx.QueueOnMainThread(delegate
											{
												DefaultButton.audioService.Play(AudioId.Congrations, true);
											}, 0.5f);
					itemConfirmView.SetActive(true);
					break;
				// Only the message and choose states call ShowButtons; the buy, item, unlock,
				// reward and image states keep the button layout left by an earlier Refresh.
				case STATE_MESSAGE:
					msgConfirmView.SetActive(true);
					ShowButtons(true);
					break;
				case STATE_MESSAGE_ONE_BT:
					// STATE_MESSAGE leaves messageIconSprite as it was, whereas this state forces
					// a fixed error sprite.
					SetMessageIconSprite("common_icon_error");
					msgConfirmView.SetActive(true);
					ShowButtons(false);
					break;
				case STATE_MESSAGE_ICON_ONE_BT:
					SetMessageIconSprite(iconStr);
					msgConfirmView.SetActive(true);
					ShowButtons(false);
					break;

				case STATE_UNLOCK:
					unlockConfirmView.SetActive(true);
					break;

				case STATE_REWARD:
					LoomEx.QueueOnMainThread(delegate
											{
												DefaultButton.audioService.Play(AudioId.Congrations, true);
											}, 0.5f);
					rewardConfirmView.SetActive(true);
					break;
				
				// The failed and update states show fixed sprites in messageView; the two choose
				// states take the sprite name from iconStr.
				case STATE_FAILED:
					SetMessageSprite("common_failed");
					messageView.SetActive(true);
					ShowButtons(false);
					break;
				case STATE_UPDATE:
					SetMessageSprite("common_freeze");
					messageView.SetActive(true);
					ShowButtons(false);
					break;
				case STATE_CHOOSE:
					SetMessageSprite(iconStr);
					messageView.SetActive(true);
					ShowButtons(true);
					break;
				case STATE_CHOOSE_ONE_BT:
					SetMessageSprite(iconStr);
					messageView.SetActive(true);
					ShowButtons(false);
					break;
				case STATE_MESSAGE_IMAGE:
					// Only imageMessageView is shown, through SetTexture, and ShowButtons is not
					// called.
					SetTexture(imageTextureName);
					break;
				default:
					break;
			}
		}

        void SetTexture(string texture) {
            imageMessageView.SetActive(true);
            // Example: an imageTextureName of "abc" loads "ImageMessageCover/abc".
            imageTexture.mainTexture = ResourcesEx.LoadResourcesOrLocal<Texture>(string.Format("ImageMessageCover/{0}", texture));
        }

		//是否显示两个确认按钮
		private void ShowButtons(bool tow_bt) {
			// The two groups are always set to opposite states: true shows only confirmCancleBt,
			// and false shows only confirmBt.
			foreach (var bt in confirmBt) {
				bt.SetActive(!tow_bt);
			}
			foreach (var bt in confirmCancleBt) {
				bt.SetActive(tow_bt);
			}
		}

		private void SetMessageIconSprite(string iconName) {
			// An empty name keeps the previous icon.
			if (string.IsNullOrEmpty(iconName)) {
				return;
			}

			var sprite = messageIconSprite;
			if (sprite != null) {
				sprite.spriteName = iconName;
				// Free aspect lets MakePixelPerfect reset the widget to the sprite's native size.
				sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				sprite.MakePixelPerfect();
			}
		}

        bool HasSprite(string spriteName) {
            // The lookup uses the atlas of messageIconSprite, so SetSprite takes the sprite branch
            // only for names found in that atlas.
            var atlas = messageIconSprite.atlas;
            var uiSprite = atlas.GetSprite(spriteName);
            return uiSprite != null;
        }

        private void SetMessageSprite(string iconName) {
			if (string.IsNullOrEmpty(iconName)) {
				return;
			}

			var sprite = messageSprite;
			if (sprite != null) {
			    sprite.spriteName = iconName;
				sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				sprite.MakePixelPerfect();
			    // The order matters: the sprite is sized natively under Free before the switch to
			    // BasedOnHeight, so the final height of 360 is applied to the sprite's native
			    // proportions.
			    sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                sprite.height = 360;
			}
		}

        private void SetTitleText(string txt) {
		}

		private void SetSprite(string iconName) {
			if (string.IsNullOrEmpty(iconName)) {
				return;
			}

		    // Both previous textures are unloaded on every non-empty refresh, before either branch
		    // loads a new one.
		    Resources.UnloadAsset(itemIconTexture.mainTexture);
		    Resources.UnloadAsset(itemTexture.mainTexture);

		    // Unlock loads "unlock/" plus iconStr into itemTexture and returns without touching
		    // itemSprites or itemIconTexture.
		    if (state == STATE_UNLOCK)
		    {
                itemTexture.mainTexture = ResourcesEx.LoadResourcesOrLocal<Texture>("unlock/" + iconName);
                return;
            }

            // A name found in the atlas takes the sprite path and clears the icon texture; any
            // other name loads "mail_texture/" plus iconStr and blanks the sprites, so only one of
            // the two carries a picture.
            if (HasSprite(iconName))
		    {
                itemIconTexture.mainTexture = null;

			for (int i = 0; i < itemSprites.Length; ++i) {
				var sprite = itemSprites[i];
				if (sprite != null) {
				
					sprite.spriteName = iconName;
					sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
					sprite.MakePixelPerfect();
                    // Width 250 is set after the switch to BasedOnWidth, so it is applied to the
                    // native proportions.
                    sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
					sprite.width = 250;
				}
			}
            }else
            {
                itemIconTexture.mainTexture = ResourcesEx.LoadResourcesOrLocal<Texture>("mail_texture/" + iconName);

                for (int i = 0; i < itemSprites.Length; ++i)
                {
                    var sprite = itemSprites[i];
                    if (sprite != null)
                    {
                        sprite.spriteName = string.Empty;
                    }
			}
		}
		}

		private void SetNumText() {
			string countText;
			// Example: num 5 gives "X5" on every count label and num 0 hides them; any nonzero
			// value is shown, so -2 gives "X-2".
			if (num == 0) {
				countText = string.Empty;
			} else {
				countText = "X" + num;
			}

			for (int i = 0; i < numLabels.Length; ++i) {
				UILabel label = numLabels[i];
				if (label != null) {
					if (string.IsNullOrEmpty(countText)) {
						label.gameObject.SetActive(false);
					} else {
						label.gameObject.SetActive(true);
						label.text = countText;
					}
				}
			}
		}

		public void ShowMessage(){
		}

		public void HideMessage(){
		}
    }
} // namespace Alsanor.Hex4
