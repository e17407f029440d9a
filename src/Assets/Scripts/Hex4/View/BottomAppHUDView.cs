/*
 * Drives the home-screen bottom HUD. It shows or hides entry buttons, badges and lock masks based
 * on activity config, unlock levels and counts passed in by callers, and turns button clicks into
 * public events. Most click handlers first take a UI lock from NGUIMask and then raise their event
 * through a DelayInvoke coroutine. UnlockEntry sets the lock flags that the badge setters read, so
 * badges only reflect current locks after it has run. The video-ad button shows a countdown that
 * re-queues itself through Loom while the open date is still ahead. Entering or leaving the event
 * map re-runs SetEventBt later to swap the event, shop, rank and theme buttons.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	
	public class BottomAppHUDView : WireableView, IBottomAppHUDView
	{
		public GameObject newAvatarTip;

		public GameObject missionButton,gachaMask,puzzleMask, eventMask, diamondPackagesShopMask;
		public Collider vedioAdCollider;
		public UILabel vedioAdCD;
		public GameObject vedioOpen;
		public MailView mailView;
		public MissionView missionView;
		public GameObject newTip;
		public UILabel starNumLabel;
		public UILabel starTotalLabel;
		public UISprite themeBg;
		public UILabel themeNameLabel;
		public GameObject themeJumpObj;
		public UITexture currentAvatar;
		public GameObject gachaTip;

		public UILabel num_label;
		public GameObject num_tip;
		public GameObject ten_plus;

		public GameObject gachaActivity, diamondPackagesShopSale, puzzleNew, puzzleShareAward, eventNew, eventInBt, eventOutBt;
		public GameObject officialRankBtn;
		public GameObject inEventShopButton, outEventShopButton;
		public UILabel outEventShopLabel, inEventShopLabel;

		public GameObject bottomButton;
		public GameObject topButton;
		public GameObject leftButton;
		public GameObject leftButton2;
		public GameObject rightButton;
		public GameObject leftPanel;
		/// <summary>
		/// Used only by ForIPhoneX to raise buttons on tall screens. top_Y_Offset keeps its default
		/// of 0, so the top button does not move.
		/// </summary>
		private float bottom_Y_Offset = 50;
		private float top_Y_Offset;
		private float left_Y_Offset = 40;
		private float right_Y_Offset = 40;

		/// <summary>
		/// Each flag is true while the player's level is below that entry's unlock level. The badge
		/// setters below read these flags, so UnlockEntry must run before them.
		/// </summary>
		private bool puzzleLock, gachaLock, eventLock,diamondPackagesShopLock;
		public UIButton buttonDiamondPackagesShop;
		private bool eventMapEnable;
		private bool inEventShopEnable;
		private bool outEventShopEnable;

		private AdService adService;

		/// <summary>
		/// This date and _lastRefreshGameTime are captured together, so UpdateVedioCD can estimate
		/// the current date without a new one being passed in. For example, a refresh at 12:00
		/// followed by 90 s of realtime gives 12:01:30.
		/// </summary>
		private DateTime _lastRefreshDate;
		private DateTime _nextOpenDate;
		private float _lastRefreshGameTime;

		public event Action onJumpTheme;
		public event Action onShowInbox;
		public event Action onShowBoostShop;
		public event Action onGacha;
		public event Action onMission;
		public event Action onAvatar;
		public event Action onPuzzle;
		public event Action onFriend;
		public event Action onEventIn;
		public event Action onEventOut;
		public event Action onSetting;
		public event Action onEventShop;
		public event Action onVedioAdFinish;
		public event Action onShowVedioAd;
		public event Action onClickDiamondPackagesShopCallBack;
		public event Action onOfficialRank;


		/// <summary>
		/// Write-only. Both the in-event and out-of-event shop labels show the same value.
		/// </summary>
		public int eventShopCurrency
		{
			set
			{
				outEventShopLabel.text = value.ToString();
				inEventShopLabel.text = value.ToString();
			}
		}

		public void Start ()
		{
			eventMapEnable = false;
			Mediate (mailView);
			Mediate (missionView);
			NGUITools.SetActive (gameObject, true);
			adService=FindObjectOfType<AdService>();
			if(adService!=null)
			{
				// Adds whatever handlers are attached to onVedioAdFinish at this moment. Handlers
				// added to it after Start are not passed on to the ad service.
				adService.onFinishVedio+=onVedioAdFinish;
			}

			ForIPhoneX();
		}

		private void ForIPhoneX()
		{
			// Both values are ints, so the ratio is truncated. A 2436×1125 screen gives 2 and is
			// adjusted, a 1920×1080 screen gives 1 and is not, and any landscape size gives 0.
			if (Screen.height / Screen.width >= 2)
			{
				var bottom = bottomButton.transform.localPosition;
				var top = topButton.transform.localPosition;

				var l = leftButton.transform.localPosition;
				var l2 = leftButton2.transform.localPosition;

				var r = rightButton.transform.localPosition;
				
				bottomButton.transform.localPosition = new Vector3(bottom.x, bottom.y+bottom_Y_Offset, bottom.z);
				
				topButton.transform.localPosition = new Vector3(top.x, top.y+top_Y_Offset, top.z);

				leftButton.transform.localPosition = new Vector3(l.x, l.y+left_Y_Offset, l.z);
				// The two-argument Vector3 constructor sets z to 0.
				leftButton.transform.localScale = new Vector3(0.9f, 0.9f);
				leftButton2.transform.localPosition = new Vector3(l2.x, l2.y+left_Y_Offset, l2.z);
				leftButton2.transform.localScale = new Vector3(0.9f, 0.9f);
				leftPanel.transform.localScale = new Vector3(0.9f, 0.9f);
				
				rightButton.transform.localPosition = new Vector3(r.x, r.y+right_Y_Offset, r.z);
				rightButton.transform.localScale = new Vector3(0.9f, 0.9f);
			}
		}

		private void OnEnable()
		{
			
		}

		private void OnDisable()
		{
			// Releases the avatar texture that SetAvatar loaded. Stopping coroutines also cancels
			// any DelayInvoke still waiting, so a click made just before hiding never raises its
			// event.
			Resources.UnloadAsset (currentAvatar.mainTexture);
			StopAllCoroutines ();
		}

		public void OnInbox ()
		{
			if (null != onShowInbox) {
				onShowInbox ();
			}
		}

		public void SetActivity(IActivityConfig activity)
		{
			eventMapEnable = activity.eventMap;
			var isNewGacha = ModelInstance.Instance.user.gachaData.HasNewItemInCurrentGachaPool();
			// The gacha badge needs all three: an active gacha promotion, an unlocked gacha entry,
			// and a new item in the current pool.
			var isShowGacha = (activity.discountGacha || activity.rateUpAvatar > 0 || activity.creditUp) && !gachaLock &&
			                  isNewGacha;
			gachaActivity.SetActive(isShowGacha);
			// The sprite name is built from the id; an eventMapId of 3 selects
			// "hud_button_event3".
			eventInBt.GetComponent<UISprite>().spriteName = "hud_button_event" + activity.eventMapId;
		}

		public void SetEventShopActivity(IActivityConfig activity)
		{
			inEventShopEnable = activity.inEventMapShop;
			outEventShopEnable = activity.outEventMapShop;
		}

		public void SetOfficialRankActivity(IActivityConfig activity, bool isInActivity)
		{
			// The rank button shows when ranking is open and either the player is inside the event
			// or there is no event map.
			if (activity.openOfficialRank)
			{
				if (isInActivity)
				{
					officialRankBtn.SetActive(true);
				}
				else
				{
					if (activity.eventMap)
					{
						officialRankBtn.SetActive(false);
					}
					else
					{
						officialRankBtn.SetActive(true);
					}
				}
			}
			else
			{
				officialRankBtn.SetActive(false);
			}
		}

		public void SetPuzzleNew(bool hasNew, bool hasSharePuzzleAward)
		{
			// A new puzzle takes priority over the share-award badge, so at most one of the two is
			// shown. Both stay hidden while the puzzle entry is locked.
			if (hasNew)
			{
				puzzleNew.SetActive(hasNew && !puzzleLock);
				puzzleShareAward.SetActive(false);
			}
			else
			{
				puzzleNew.SetActive(false);
				puzzleShareAward.SetActive(hasSharePuzzleAward && !puzzleLock);
			}
		}

		public void SetEventNew(bool hasNew)
		{
			eventNew.SetActive(hasNew && !eventLock);
		}

		public void OnBoostShop ()
		{
			// The event fires only when a handler exists and LockUI grants the lock. It is then
			// raised by a coroutine, which OnDisable can cancel.
			if (null != onShowBoostShop && NGUIMask.CurrentInstance.LockUI(1f))
			{
				StartCoroutine(DelayInvoke(onShowBoostShop, 0.2f));
			}
		}

		public void ShowGachaTip(bool show)
		{
			if (gachaTip != null)
				gachaTip.SetActive(show && !gachaLock && ModelInstance.Instance.user.gachaData.HasNewItemInCurrentGachaPool());
		}

		public void OnGacha ()
		{
			if (null != onGacha && NGUIMask.CurrentInstance.LockUI(1f))
			{
				StartCoroutine(DelayInvoke(onGacha, 0.2f));
			}
		}

		public void OnAvatar ()
		{
			if (null != onAvatar && NGUIMask.CurrentInstance.LockUI(1f))
			{
				SetAvatarTip(false);
				StartCoroutine(DelayInvoke(onAvatar, 0.2f));
			}
		}

		public void OnMission ()
		{
			if (null != onMission && NGUIMask.CurrentInstance.LockUI(1f))
			{
				StartCoroutine(DelayInvoke(onMission, 0.2f));
			}
		}

		public void OnPuzzle ()
		{
			if (null != onPuzzle && NGUIMask.CurrentInstance.LockUI(1f))
			{
				StartCoroutine(DelayInvoke(onPuzzle, 0.2f));
			}
		}

		public void OnFriend ()
		{
			if (null != onFriend && NGUIMask.CurrentInstance.LockUI(1f))
			{
				StartCoroutine(DelayInvoke(onFriend, 0.2f));
			}
		}

		public void OnEventShop()
		{
			// Unlike the coroutine-based handlers, this one fires immediately with a shorter lock.
			if (null != onEventShop && NGUIMask.CurrentInstance.LockUI(0.6f))
			{
				onEventShop();
			}
		}
        
        public void OnOfficialRank()
		{
			if (null != onOfficialRank && NGUIMask.CurrentInstance.LockUI(0.6f))
			{
				onOfficialRank();
			}
		}

		public void SetVedioAdActive(bool active,DateTime nowDate,DateTime openDate)
		{
			// These values anchor the countdown that UpdateVedioCD computes later.
			_lastRefreshGameTime = Time.realtimeSinceStartup;
			_lastRefreshDate=nowDate;	
			_nextOpenDate=openDate;
			vedioAdCollider.gameObject.SetActive(active);
			if(nowDate>=openDate)
			{
				vedioOpen.SetActive(true);
				vedioAdCD.gameObject.SetActive(false);
				vedioAdCollider.enabled=true;
				var sprite = vedioAdCollider.GetComponent<UISprite>();
				sprite.color=new Color(1,1,1,1);
			}
			else
			{
				vedioOpen.SetActive(false);
				vedioAdCD.gameObject.SetActive(true);
				var ts = openDate-nowDate;
				// Adding one minute rounds the display up. With 1h 29m 30s left the label reads
				// "1:30", never "0:00" while time remains. Hours is the 0–23 component of the
				// TimeSpan.
				ts=ts.Add(new TimeSpan(0,1,0));
				// Pads the minutes to two digits, so 5 becomes "05".
				string s = ts.Minutes>=10?ts.Minutes+"":"0"+ts.Minutes;
				vedioAdCD.text =ts.Hours+":"+ s;
				// Schedules the next countdown update through Loom. Each update schedules another
				// one until the open date is reached.
				Loom.QueueOnMainThread(UpdateVedioCD, 60);
				vedioAdCollider.enabled=false;
				var sprite = vedioAdCollider.GetComponent<UISprite>();
				sprite.color=new Color(1,1,1,0.4f);
			}
		}

		void UpdateVedioCD()
		{
			// Here this != null uses Unity's destroyed-object check. If the HUD is destroyed or
			// inactive, the callback does nothing and the chain stops until SetVedioAdActive runs
			// again.
			if (this != null && gameObject!=null && gameObject.activeInHierarchy == true)
			{
				// Estimates the current date from the stored date plus the realtime that has
				// passed since it was stored.
				var nowDate = _lastRefreshDate.AddSeconds(Time.realtimeSinceStartup - _lastRefreshGameTime);
				if (nowDate >= _nextOpenDate)
				{
					vedioOpen.SetActive(true);
					vedioAdCD.gameObject.SetActive(false);
					vedioAdCollider.enabled = true;
					var sprite = vedioAdCollider.GetComponent<UISprite>();
					sprite.color = new Color(1, 1, 1, 1);
				}
				else
				{
					vedioOpen.SetActive(false);
					vedioAdCD.gameObject.SetActive(true);
					var ts = _nextOpenDate - nowDate;
					ts = ts.Add(new TimeSpan(0, 1, 0));
					string s = ts.Minutes >= 10 ? ts.Minutes + "" : "0" + ts.Minutes;
					vedioAdCD.text = ts.Hours + ":" + s;
					Loom.QueueOnMainThread(UpdateVedioCD, 60);
					vedioAdCollider.enabled = false;
					var sprite = vedioAdCollider.GetComponent<UISprite>();
					sprite.color = new Color(1, 1, 1, 0.4f);
				}
			}
		}

		public void ConfirmShowVedioAd()
		{

		}

		public void OnShowVedioAd()
		{
			// The click only counts while the ready icon is showing, that is, after the cooldown
			// has ended.
			if(vedioOpen.activeInHierarchy && NGUIMask.CurrentInstance.LockUI(0.6f))
			{
				onShowVedioAd();
			}
		}

		public void SetEventBt(bool isInEvent)
		{
			// Reads the event-map flag straight from the activity config service, replacing the
			// value SetActivity stored.
			eventMapEnable = ModelInstance.Instance.acitivtyConfigService.eventMap;
			SetOfficialRankActivity(ModelInstance.Instance.acitivtyConfigService, isInEvent);
			eventInBt.SetActive (eventMapEnable && !isInEvent);
			eventOutBt.SetActive (eventMapEnable && isInEvent);
			SetEventShop(isInEvent);
			SetThemeJump(isInEvent);

		}

		public void SetEventShop(bool isInEvent)
		{
			outEventShopButton.SetActive(!isInEvent && outEventShopEnable);
			inEventShopButton.SetActive(isInEvent && inEventShopEnable);
		}

		public void SetDiamondPackagesShop(bool isOpened, bool shouldShowSale)
		{
			buttonDiamondPackagesShop.gameObject.SetActive(isOpened);
			diamondPackagesShopSale.SetActive(isOpened && shouldShowSale && !diamondPackagesShopLock);
		}

		private void SetThemeJump(bool isInEvent)
		{
			themeJumpObj.SetActive(!isInEvent);
		}

		public void OnEventIn ()
		{
			// The lock is held for 1 when the event entry is locked and 2.8 otherwise.
			if (null != onEventIn && NGUIMask.CurrentInstance.LockUI(eventLock ? 1f : 2.8f))
			{
				StartCoroutine(DelayInvoke(onEventIn, 0.2f));
				// While the event entry is masked, the buttons are not swapped into the in-event
				// state.
				if (eventMask.activeSelf) return;
				// The button swap is queued through Loom with a delay of 1, after the transition
				// has started. OnEventOut uses a delay of 3.
				Loom.QueueOnMainThread(() => SetEventBt(true), 1);
			}
		}

		public void OnEventOut ()
		{
			if (null != onEventOut && NGUIMask.CurrentInstance.LockUI(2.8f))
			{
				StartCoroutine(DelayInvoke(onEventOut, 0.2f));
				Loom.QueueOnMainThread(() => SetEventBt(false), 3);
			}
		}

		public void UnlockEntry (IUnlockConfigList config, int curr_level)
		{
			// An entry counts as unlocked when the current level reaches its unlock level; an
			// unlock level of 10 at level 10 is unlocked.
			puzzleLock = config.GetUnlockLevel (UnlockEntryType.PuzzleEntry) > curr_level;
			gachaLock = config.GetUnlockLevel (UnlockEntryType.GachaEntry) > curr_level;
			eventLock = config.GetUnlockLevel (UnlockEntryType.EventEntry) > curr_level;
			diamondPackagesShopLock = config.GetUnlockLevel(UnlockEntryType.DiamondPackagesShopEntry) > curr_level;

			puzzleMask.SetActive (puzzleLock);
			gachaMask.SetActive (gachaLock);
			eventMask.SetActive (eventLock);
			// The mission button is hidden outright instead of being covered by a mask like the
			// other entries.
			missionButton.SetActive ((config.GetUnlockLevel (UnlockEntryType.MissionEntry)) <= curr_level);
			diamondPackagesShopMask.SetActive(diamondPackagesShopLock);
		}

		public void OnSetting ()
		{
			if (NGUIMask.CurrentInstance.LockUI(1f))
				StartCoroutine (DelayInvoke (onSetting, 0.2f));
		}

		public void OnJumpTheme()
		{
			// Uses the LockUI from the base class rather than NGUIMask.
			if (!LockUI(0.4f))
			{
				return;	
			}
			onJumpTheme();
		}

		public void ShowNewTip (bool visible)
		{
			newTip.SetActive (visible);
		}

		public void SetStarNum (int starNum, IThemeLevel theme, int startLevel)
		{
			starNumLabel.text = starNum.ToString ();
			// The total is shown as a suffix, for example "/45" next to the earned count.
			starTotalLabel.text = "/" + theme.star;

			themeBg.spriteName = "map_star_bg_t" + theme.themeID;
			UpdateThemeName(startLevel);
		}

		public void UpdateThemeName(int eventStartLevel)
		{
			// The theme is looked up from a level number, so callers pass the level where the
			// theme starts.
			var newTheme = ModelInstance.Instance.themeLevelList.getThemeByLevel(eventStartLevel);
			themeNameLabel.text = ModelInstance.Instance.localizationService.GetText(newTheme.themeName_key);
		}

		public void SetAvatarTip (bool visible)
		{
			newAvatarTip.SetActive (visible);
		}

		public void RefreshMissionNum (int num)
		{
			// A count of zero or less hides the badge. Counts from 1 to 9 are shown as they are,
			// and 10 or more shows "9" with the ten_plus marker; 12 displays as "9" with the plus.
			if(num <= 0)
			{
				num_tip.SetActive (false);
				ten_plus.SetActive (false);
			}
			else
			{
				num_tip.SetActive (true);
				num_label.text = num.ToString ();
				if (num >= 10)
				{
					num_label.text = "9";
					ten_plus.SetActive (true);
				}
				else
				{
					ten_plus.SetActive (false);
				}
			}
		}

		public void OnClickDiamondPackagesShop()
		{
			if (NGUIMask.CurrentInstance.LockUI(0.8f))
			{
				onClickDiamondPackagesShopCallBack.Invoke();
			}
		}

		public void SetAvatar (string icon)
		{
			// The texture loaded into currentAvatar here is unloaded again in OnDisable.
			NGUITools.LoadNGUITexture ("AvatarShadow/" + icon, currentAvatar);
		}
	}

}
