/*
 * Runs the screen shown before a level starts. RefreshView first calls Refresh, which reads the
 * write-only properties an outside caller fills in (titles, energy, objectives progress,
 * balances). It then picks the special-event or normal layout. The buff slots are set up by
 * SetSkillItem and toggled through ClickBuffItem, which keeps selectedBuff and the pending
 * castCoin/castCurrency totals in step and then raises onUpdateUI so listeners can redraw. Start,
 * cancel, avatar and share actions each take a LockUI guard and, except for avatar switching, fire
 * their events after a delay. The video-ad countdown reschedules itself through Loom while the
 * open date lies ahead, and OnEnable/OnDisable attach and detach the AdService finish handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using shaco;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Most inputs arrive through properties with private getters, so only this class reads them
	/// back; callers must set them before RefreshView or Refresh.
	/// </summary>
	public class PreStartView : WireableView,IObjectivesView,IPreStartView{
	
		public CurveLabel levelTitle;
		public UILabel energyAmountLabel;
		public ObjectiveCollectionView objectiveIconsRoot;
		public UIButton startButton;
		public UIButton closeButton;
		public UIButton energyStartButton;
		public UIWidget targetVisuals;
		public int targetVisualOffset;
		public GameObject reachedStarsGroup;
		public GameObject[] reachedStars;
		public float reachedStarsUpperPos;
		public float reachedStarsLowerPos;
		public GameObject targetStarsGroup;
		public GameObject[] targetStars;
		public GameObject targetFriendScoreGroup;
		public UI2DSprite targetFriendImage;
		public GameObject companionGroup;
		public UILabel targetText;
		public UILabel companionText;
		public UILabel switchBtLabel;
		public UISprite companionIcon;

		public BuffItemStateController[] buffItemController;
		public Sprite defaultImage;

		public UILabel buffDesc;
		public UILabel recommendTalk;
		public UISprite recommendAvatar;
		public GameObject switchAvatar;
		public GameObject noSwithAvatar;
		public UITexture recommendAvatar_1;
		public GameObject recomNode;
		public GameObject avatarShowContainer;

		public GameObject touchMask;
		public GameObject limited;

		public GameObject panelDifficulty;
		public GameObject normalTitleBg;
		public GameObject normalMiddleBg;
		public GameObject normalFrameBg;
		public UILabel subTitleLabel;
		public FacebookContainerView facebookContainerUnity;
		/// <summary>
		/// Exposes the serialized container read-only under the interface's property name.
		/// </summary>
		public FacebookContainerView facebookContainer{
			get{ return facebookContainerUnity;}
		}
		public string subTitle {
			set { 
				subTitleLabel.text = value;
			}
		}

		/// <summary>
		/// Set by RefreshView; OnAvatar checks it to ignore avatar taps on EventSpecial levels.
		/// </summary>
		LevelType.TypeID mLevelType;

		/// <summary>
		/// Stays -1 until RefreshView has run.
		/// </summary>
		int mLevelNum = -1;
		//载入数据
		public void RefreshView(int levelNum)
		{
			// Refresh comes first so the UI lock and buttons are re-enabled before the level-type
			// layout is applied on top.
			Refresh ();
			mLevelNum = levelNum;
			mLevelType = LevelType.GetLevelType(levelNum);
			if (mLevelType == LevelType.TypeID.EventSpecial) {
				
				SetSpecialLevelState();
			} else {
				SetNormalLevelState();
			}
		}


		/// <summary>
		/// The difficulty panel and the three normal backgrounds are always set opposite to each
		/// other, and the objective icons get the same flag.
		/// </summary>
		public void SetDifficultyFlags(bool active)
		{
			panelDifficulty.SetActive (active);
			normalTitleBg.SetActive (! active);
			normalMiddleBg.SetActive (! active);
			normalFrameBg.SetActive (! active);
			objectiveIconsRoot.SetDifficultyFlags (active);
		}

		public override void Refresh()
		{
			UnlockUI ();
			EnableButtons (true);
			switchBtLabel.text = switchBtText;
			levelTitle.SetText(titleText);
			energyAmountLabel.text = energyAmountText;
			// Only an amount below 1 changes the buttons here, so an energy amount of 1 or more
			// leaves whichever start button was visible before.
			if(energyAmount < 1) 
				SetUseEnergy(false);

			// progress must be assigned before Refresh or the icons are built from whatever list
			// was set last.
			objectiveIconsRoot.InitIcons(progress, false);
		}


		/// <summary>
		/// Event-special levels hide the recommendation node and show the limited marker instead.
		/// </summary>
		void SetSpecialLevelState(){

			recomNode.SetActive (false);
			touchMask.SetActive (false);
			limited.SetActive (true);
		}

		void SetNormalLevelState()
		{
			recommendTalk.text = talkText;
			recommendAvatar.spriteName = avatarSprite;
			recommendAvatar.MakePixelPerfect();
			recommendAvatar.transform.localScale = new Vector3 (1.6f, 1.6f, 1f);
			// The recommendation is shown only for a positive avatarID; 0 or a negative value
			// hides it.
			recomNode.SetActive (avatarID > 0);
			touchMask.SetActive (false);
			limited.SetActive (false);

		}
				/// <summary>
				/// Holds selected item IDs; every add is guarded by Contains, so an ID appears at
				/// most once.
				/// </summary>
				private List<int> _selectedBuff = new List<int> ();
		public List<int> selectedBuff{
						get{
								return _selectedBuff;
						}
				}

				/// <summary>
				/// Pairs with OnEnable so a disabled view no longer receives ad-finished callbacks.
				/// </summary>
				private void OnDisable ()
				{
						if (AdService.Instance != null) {
								AdService.Instance.onFinishVedio -= HandleVedioAdFinish;
						}
				}

				#region IPreStartView implementation

				public event System.Action onStart;
				public event System.Action onCancel;
				public event System.Action onAvatar;

				public event System.Action<int> onDice;
				public event System.Action onBuyCurrency;
				public event System.Action onBuyCoin;

				// 刷新本机的钱币
				public event System.Action onUpdateUI;
				public event System.Action onSwitchAvatar;

				public event Action<string> onSNSShareTest;

				public event Action onVedioAdFinish;
				public event Action onShowVedioAd;
			
				public string switchBtText { private get; set; }

				public void OnEsc ()
				{
						OnCancel ();
				}

				public string energyAmountText { private get; set; }

				public int energyAmount { private get; set; }

				public string titleText { private get; set; }

				public string buttonText { private get; set; }

				public string energyButtonText { private get; set; }

				public string talkText { private get; set; }

				public int avatarID { private get; set; }

				public string avatarSprite { private get; set; }

		
				public string objectivesTitleText { private get; set; }

				public string objectivesDescriptionText { private get; set; }

				public string objectivesLabelText { private get; set; }
			
				/// <summary>
				/// itemdesc is the idle description; SetSkillItem copies it into defaultItemDesc,
				/// which is restored whenever a buff is deselected.
				/// </summary>
				public string itemdesc { get; set; }
				string defaultItemDesc {
						get;
						set;
				}

				public IList<ObjectiveProgress> progress { private get; set; }

				/// <summary>
				/// coin and currency are the player's balances; castCoin and castCurrency build up
				/// the pending change. Buying a 50-coin buff moves castCoin from 0 to -50, and
				/// deselecting it moves it back to 0.
				/// </summary>
				public int coin { get; set; }

				public int castCoin { get; set; }

				public int currency { get; set; }

				public int castCurrency { get; set; }
				#endregion

				#region IView implementation

				/// <summary>
				/// A long 4.5 s lock covers the transition into the level; if the lock is already
				/// held the tap is ignored. onUpdateUI is invoked without a null check, so a
				/// subscriber must be attached first.
				/// </summary>
				public void OnStart ()
				{
						if (!LockUI (4.5f))
								return;
						EnableButtons (false);

						onUpdateUI ();

						StartCoroutine (DelayInvoke (onStart, 0.2f));
				}

				/// <summary>
				/// Shows the touch mask to block further input; RefreshView's layout setters hide
				/// it again.
				/// </summary>
				public void BeginLevel ()
				{
						touchMask.SetActive (true);
				}
			
				/// <summary>
				/// Pending costs are zeroed before onUpdateUI so listeners redraw balances with
				/// nothing spent.
				/// </summary>
				public void OnCancel ()
				{
						if (!LockUI (0.4f))
								return;

						castCurrency = 0;
						castCoin = 0;

						onUpdateUI ();
						EnableButtons (false);
						StartCoroutine (DelayInvoke (onCancel, 0.2f));
				}

				/// <summary>
				/// The energy button is switched through the component's enabled flag, while the
				/// other two use the button's isEnabled.
				/// </summary>
				private void EnableButtons (bool enabled)
				{
						startButton.isEnabled = enabled;
						closeButton.isEnabled = enabled;
						energyStartButton.enabled = enabled;
				}

				#endregion

				#region IObjectivesView implementation

				/// <summary>
				/// Needs at least three entries in reachedStars. For example, stars = 2 activates
				/// indices 0 and 1 and hides index 2.
				/// </summary>
				public void SetStars (int stars)
				{
						for (int i=0; i<3; i++) {
								
								NGUITools.SetActive (reachedStars [i], stars >= i + 1);
						}
				}

				public void SetFriendTargetScore (Sprite sprite, string text)
				{
						NGUITools.SetActive (targetStarsGroup, false);
						NGUITools.SetActive (targetFriendScoreGroup, true);
						SetReachedStarPosition (reachedStarsUpperPos);
						SetTargetText (text);

						if (sprite != null) {
								targetFriendImage.sprite2D = sprite;
						} else {
								targetFriendImage.sprite2D = defaultImage;				
						}
				}

				/// <summary>
				/// Only the marker whose index equals currentStars is shown. With currentStars = 1,
				/// only targetStars[1] is active; a value of 3 or more shows none.
				/// </summary>
				public void SetStarTarget (int currentStars, string text)
				{
						NGUITools.SetActive (targetStarsGroup, true);
						NGUITools.SetActive (targetFriendScoreGroup, false);
						SetReachedStarPosition (reachedStarsUpperPos);
						SetTargetText (text);

						for (int i=0; i<3; i++) {
								NGUITools.SetActive (targetStars [i], currentStars == i);
						}
				}

				public void SetNoTarget ()
				{
						NGUITools.SetActive (targetStarsGroup, false);
						NGUITools.SetActive (targetFriendScoreGroup, false);
						SetReachedStarPosition (reachedStarsLowerPos);
						SetTargetText (string.Empty);
				}

				/// <summary>
				/// Exactly one of the two start buttons is visible at a time.
				/// </summary>
				public void SetUseEnergy (bool useEnergy)
				{
						NGUITools.SetActive (startButton.gameObject, !useEnergy);
						NGUITools.SetActive (energyStartButton.gameObject, useEnergy);
				}

				private void SetReachedStarPosition (float y)
				{
				}

				private void SetTargetText (string text)
				{
						targetText.text = text;
				}
		
				#endregion

				/// <summary>
				/// The lock is taken only when a listener exists, so taps with no subscriber never
				/// lock the UI.
				/// </summary>
				public void OnAvatar ()
				{
						if (mLevelType == LevelType.TypeID.EventSpecial)
								return;
						if (onAvatar != null) {
								if (!LockUI (0.4f))
										return;
								StartCoroutine (DelayInvoke (onAvatar, 0.2f));
						}
				}

				/// <summary>
				/// Puts the item into slot 3, so buffItemController needs at least four entries,
				/// and selects it if it is not already selected.
				/// </summary>
				public void SetBuffItem (Custem_Level_Item itemData)
				{
						BuffItemStateController buffItem = buffItemController [3];
						buffItem.SetBuffInfo (itemData, false);
						if (!buffItem.isSelected) {
								ClickBuffItem (buffItem.gameObject, true);
						}
				}

				//buffItem被点击
				public void OnClickBuffItem (GameObject obj)
				{
						// The short lock drops rapid repeat taps on the buff slots.
						if (!LockUI (0.2f))
								return;

						ClickBuffItem (obj, false);
				}

				/// <summary>
				/// Unlike start and cancel, the switch event fires at once without a coroutine
				/// delay.
				/// </summary>
				public void OnSwitcAvatar ()
				{
						if (!LockUI (1))
								return;
						if (onSwitchAvatar != null) {
								onSwitchAvatar ();
						}
				}

				/// <summary>
				/// Built from each controller's isSelected flag rather than from selectedBuff, so
				/// it reflects the slots' own state.
				/// </summary>
				public List<int> getSelectedBuff ()
				{
						List<int> newList = new List<int> ();
						foreach (BuffItemStateController buffItem in buffItemController) {
								if (buffItem.isSelected) {
										newList.Add (buffItem.itemData.item_id);
								}
					
						}
						return newList;
				}

				/// <summary>
				/// Four cases. An ad-enabled dice buff toggles for free. Owned stock (num &gt; 0)
				/// toggles and shows num - 1 while selected. A selected unowned item is refunded.
				/// An unselected unowned item is bought if the matching balance covers its cost,
				/// and otherwise the matching buy event fires.
				/// </summary>
				public void ClickBuffItem (GameObject obj, bool diceResult)
				{
						BuffItemStateController buffItemClicked = obj.GetComponent<BuffItemStateController> ();		
						if (buffItemClicked.itemData != null) {
								// When isAdOpen is true, the dice buff is toggled without touching
								// stock or costs, and the method returns before onUpdateUI fires.
								if (buffItemClicked.itemData.item_id == PreStartMediator.DICE_BUFF_ID && isAdOpen) {
										buffItemClicked.SetBuffToggle (); 
										if (buffItemClicked.isSelected) {
												if (!selectedBuff.Contains (PreStartMediator.DICE_BUFF_ID)) {
														selectedBuff.Add (PreStartMediator.DICE_BUFF_ID);
												}
										} else {
												if (selectedBuff.Contains (PreStartMediator.DICE_BUFF_ID)) {
														selectedBuff.Remove (PreStartMediator.DICE_BUFF_ID);
												}
										}
										return;
								}

								if (buffItemClicked.itemData.num > 0) {
										buffItemClicked.SetBuffToggle (); 

										if (buffItemClicked.currentToggleState == BuffItemStateController.BuffToggleState.Toggle) { //选中debuff
												int itemID = buffItemClicked.itemData.item_id;
												// Shows the count that would remain after use, for
												// example 3 owned displays 2 while selected.
												buffItemClicked.num_label.text = (buffItemClicked.itemData.num - 1).ToString ();
												if (!selectedBuff.Contains (itemID)) {
														selectedBuff.Add (itemID);
												}										
												buffDesc.text = buffItemClicked.itemData.item_desc;
										} else { //取消debuff
												int itemID = buffItemClicked.itemData.item_id;
												buffItemClicked.num_label.text = buffItemClicked.itemData.num.ToString ();
												if (selectedBuff.Contains (itemID)) {
														selectedBuff.Remove (itemID);
												}										
												buffDesc.text = defaultItemDesc;
										}		
								} else {
										if (buffItemClicked.currentToggleState == BuffItemStateController.BuffToggleState.Toggle) { //选中debuff
												buffItemClicked.SetBuffToggle (); 
												int itemID = buffItemClicked.itemData.item_id;
												if (selectedBuff.Contains (itemID)) {
														selectedBuff.Remove (itemID);
												}		
												// A costtype of 1 refunds currency; any other value
												// refunds coin.
												if (buffItemClicked.itemData.costtype == 1) {
														castCurrency += buffItemClicked.itemData.item_cost;
												} else {
														castCoin += buffItemClicked.itemData.item_cost;
												}
												buffDesc.text = defaultItemDesc;
										} else {
												if (buffItemClicked.itemData.costtype == 1) { //使用蓝钱购买
														// The affordability check compares against the raw
														// balance. If it fails, the slot stays unselected
														// and onBuyCurrency is raised instead.
														if (buffItemClicked.itemData.item_cost <= currency) {
																buffItemClicked.SetBuffToggle (); 
																int itemID = buffItemClicked.itemData.item_id;
																if (!selectedBuff.Contains (itemID)) {
																		selectedBuff.Add (itemID);
																}		
																castCurrency -= buffItemClicked.itemData.item_cost;
																buffDesc.text = buffItemClicked.itemData.item_desc;
														} else {														
																onBuyCurrency ();
														}
												} else { //使用绿钱购买
														if (buffItemClicked.itemData.item_cost <= coin) {
																buffItemClicked.SetBuffToggle (); 
																int itemID = buffItemClicked.itemData.item_id;
																if (!selectedBuff.Contains (itemID)) {
																		selectedBuff.Add (itemID);
																}		
																castCoin -= buffItemClicked.itemData.item_cost;
																buffDesc.text = buffItemClicked.itemData.item_desc;
														} else {
																onBuyCoin ();
														}
												}
										}
								}
						} 

						// Runs even when the slot has no item data.
						onUpdateUI ();
				}

				/// <summary>
				/// Highlights the given controller and unhighlights every other slot that has item
				/// data; empty slots are left as they are.
				/// </summary>
				private void SetItemState (BuffItemStateController selectItem)
				{	
						for (int i = 0; i < buffItemController.Length; i ++) {
								BuffItemStateController buffItem = buffItemController [i].GetComponent<BuffItemStateController> ();
								if (buffItem.itemData != null) {
										if (selectItem == buffItem) {
												buffItem.SetBGState (BuffItemStateController.BuffItemBGState.Select);
										} else {
												buffItem.SetBGState (BuffItemStateController.BuffItemBGState.UnSelect);
										}
								}
						}			
				}

				/// <summary>
				/// Resets all selections and the description, then fills slots by index. Slots past
				/// the end of skillItems are emptied and untoggled. A null list empties every slot
				/// without resetting toggles.
				/// </summary>
				public void SetSkillItem (List<Custem_Level_Item> skillItems, bool isNewLevel, int currLevel, List<int> unlockItem)
				{
						selectedBuff.Clear ();

						buffDesc.text = itemdesc;
						defaultItemDesc = itemdesc;
						for (int i = 0; i < buffItemController.Length; i ++) {
							
								BuffItemStateController buffItem = buffItemController [i];	
								buffItem.SetBGState (BuffItemStateController.BuffItemBGState.UnSelect);
				
								if (skillItems == null) {
										buffItem.SetBuffInfo (null, false);					
								} else {
										int skillItemCount = skillItems.Count;
										if (i < skillItemCount) {
												Custem_Level_Item item = skillItems [i];
												bool isNewUnlockItem = false; 
												// unlockItem is read in parallel with skillItems and
												// must be non-null whenever skillItems is. With
												// currLevel 12, unlockItem[0] = 12 and isNewLevel
												// true, slot 0 is marked newly unlocked.
												if (unlockItem.Count > i) {
														isNewUnlockItem = (unlockItem [i] ==  currLevel) && isNewLevel;										
												} 
												buffItem.SetBuffInfo (item, isNewUnlockItem);
												buffItem.SetBuffToggle (BuffItemStateController.BuffToggleState.UnToggle);
										} else {
												buffItem.SetBuffInfo (null, false);
												buffItem.SetBuffToggle (BuffItemStateController.BuffToggleState.UnToggle);
										}
								}
				
						}
				}

				#region Shared resource methods
			
				/// <summary>
				/// Copies each avatar item's id in order, for use in the animation layer lookup.
				/// </summary>
				private List<int> GetItemIDs (List<IAvatarItem> items)
				{
			
						List<int> itemIDs = new List<int> ();
						for (int i = 0; i < items.Count; i++) {
								IAvatarItem itemInfo = items [i];
								itemIDs.Add (itemInfo.id);
						}
						return itemIDs;
				}
			
				private GameObject GetAvatarByID (int id)
				{
						// Loads the prefab at Prefabs/Avatar/<id> and returns a fresh instance;
						// the caller is responsible for parenting it.
						GameObject avatarSource = ResourcesEx.LoadResourcesOrLocal ("Prefabs/Avatar/" + id) as GameObject;
						GameObject avatarInstance = GameObject.Instantiate (avatarSource) as GameObject;
						return avatarInstance;
				
				}
			
				private void RemoveOldAnimation (GameObject gameObj)
				{
						// Unity defers Destroy until the end of the frame, so childCount does not
						// shrink during the loop and every child gets visited.
						for (int i=0; i<gameObj.transform.childCount; ++i) {
								GameObject objChild = gameObj.transform.GetChild (i).gameObject;
								GameObject.Destroy (objChild);
				
						}
				}
		
				#endregion

				#region IAvatarView implementation
			
				public void RefreshShowAvatar (ICharacterInfo avatar, List<IAvatarItem> items, int miniID, IAvatarAnimation animation)
				{
						RemoveOldAnimation (avatarShowContainer);
						AddAvatarTo (avatar.id, items, animation, avatarShowContainer.transform, new Vector3 (0.7f, 0.7f, 1.0f), miniID);
						// The recommendation is shown only when the two IDs fall in different
						// groups under integer division. If the limit were 100, IDs 105 and 120
						// would both give 1, and the recommendation would be hidden.
						ShowRecommendAvatar (!(avatar.id / CharacterConstants.CHARACTER_NUM_LIMIT == avatarID / CharacterConstants.CHARACTER_NUM_LIMIT));
				}

				void ShowRecommendAvatar (bool show)
				{
						recommendTalk.text = talkText;
						if (show) {
								// The talk label is narrowed to 400 when the recommended portrait
								// takes space, and widened to 500 when it is hidden.
								recommendTalk.SetDimensions (400, 106);
						} else {
								recommendTalk.SetDimensions (500, 106);
						}
			
						recommendAvatar.transform.parent.gameObject.SetActive (show);
						if (show) {
								switchAvatar.SetActive (true);
								noSwithAvatar.SetActive (false);
						} else {
								switchAvatar.SetActive (false);
								noSwithAvatar.SetActive (true);
						}
			
						// The shadow texture is loaded only for a positive avatarID.
						if(avatarID>0)
						{
								NGUITools.LoadNGUITexture("AvatarShadow/"+avatarID, recommendAvatar_1);
						}
			
				}
			
			
				/// <summary>
				/// The avatarID parameter shadows the property of the same name; here it is the
				/// shown avatar's id.
				/// </summary>
				private void AddAvatarTo (int avatarID, List<IAvatarItem> items, IAvatarAnimation animation, Transform parent, Vector3 scale, int miniID)
				{	
			
						List<int> itemIDs = GetItemIDs (items);
						GameObject avatarGameObject = GetAvatarByID (avatarID);
						FrameAnimation frameAnimationComp = avatarGameObject.GetComponent<FrameAnimation> ();
			
						IAvatarAnimation avatarAnimationImp = animation;
						// Layers are built from the equipped item IDs and miniID, then handed to
						// the prefab's FrameAnimation.
						Dictionary<int, IAnimationLayer> layers = avatarAnimationImp.GetFrameAnimation (itemIDs, miniID);
						frameAnimationComp.SetAnimationLayer (layers, 70, true);
			
						avatarGameObject.transform.SetParent (parent);
			
						avatarGameObject.transform.localPosition = Vector3.zero;
						avatarGameObject.transform.localScale = scale;
						avatarGameObject.gameObject.SetActive (true);
						// Names the instance after its id; it is placed at the container origin
						// with the given scale.
						avatarGameObject.name = avatarID.ToString ();
				}
				#endregion
	
		public void SetMiniLevelsProgress (List<int> states)
		{
		}

		public void SetAvatatBtn (bool visible)
		{
		}

		/// <summary>
		/// Takes the lock, captures the screen, then passes the saved file path to onSNSShareTest.
		/// </summary>
		void SNSShare ()
		{
				if (!LockUI (0.6f))
						return;
				if (onSNSShareTest != null) {
						StartCoroutine (TakeViewShot (delegate(string path) {
								onSNSShareTest (path);
						}));
				}
		}


		private IEnumerator TakeViewShot (Action<string> done)
		{
				// Waiting for the end of the frame lets ReadPixels read a fully rendered frame.
				yield return new WaitForEndOfFrame ();

				float device_width = Screen.width;
				float device_height = Screen.height;
				float standard_aspect = 0.625f;// 750/1200 = 0.625
				float device_aspect = device_width / device_height;

				float real_width = device_width;
				float real_height = device_height;
				float real_x = 0;
				float real_y = 0;

				float scale = 1.0f;
				// For 1080x1920 the aspect is 0.5625, below 0.625, so scale = 1080 / 1280 =
				// 0.84375.
				if (device_aspect < standard_aspect) {
						scale = device_width / 1280;
				} else {
						scale = device_height / 2048;
				}
				// The region starts at the device size, so the Min and centering steps give x = 0,
				// y = 0 and the full screen.
				real_width = Math.Min (real_width, device_width);
				real_height = Math.Min (real_height, device_height);
				real_x = (device_width - real_width) / 2f;
				real_y = (device_height - real_height) / 2f;
		
				if (real_x < 0) {
						real_width += real_x;
						real_x = 0;
				}
				if (real_y < 0) {
						real_height += real_y;
						real_y = 0;
				}
		
				yield return new WaitForEndOfFrame ();

				Texture2D tex = new Texture2D ((int)real_width, (int)real_height, TextureFormat.RGB24, false);
				tex.ReadPixels (new Rect ((int)real_x, (int)real_y, (int)real_width, (int)real_height), 0, 0);
				tex.Apply ();
				byte[] screenshot = tex.EncodeToPNG ();
				// The file name carries the size and local time, for example
				// screen_1080x1920_<timestamp>.png, and is written under persistentDataPath.
				var filename = string.Format ("screen_{0}x{1}_{2}.png", (int)real_width, (int)real_height, DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss"));
				var path = Application.persistentDataPath + "/" + filename;
				System.IO.File.WriteAllBytes (path, screenshot);

				// The callback fires only after a further 0.2 s wait.
				yield return new WaitForSeconds (0.2f);
				if (done != null) {
						done (path);
				}
		}

				#region IPreStartView implementation

				/// <summary>
				/// When true, ClickBuffItem toggles the dice buff for free and ConfirmShowVedioAd
				/// takes its grant branch.
				/// </summary>
				public bool isAdOpen{ get; set; }
				#endregion

				private void OnEnable ()
				{
						if (AdService.Instance != null) {
								AdService.Instance.onFinishVedio += HandleVedioAdFinish;
						}
				}

				/// <summary>
				/// Forwards AdService's finish notification to this view's own subscribers.
				/// </summary>
				private void HandleVedioAdFinish ()
				{
						if (onVedioAdFinish != null) {
								onVedioAdFinish ();
						}
				}
			
				public Collider vedioAdCollider;
				public UILabel vedioAdCD;
				public UILabel vedioAdOK;
			
				/// <summary>
				/// The date and the realtimeSinceStartup value are captured together, so
				/// UpdateVedioCD can work out the current date locally without a fresh time source.
				/// </summary>
				private DateTime _lastRefreshDate;
				private DateTime _nextOpenDate;
				private float _lastRefreshGameTime = 0;
				/// <summary>
				/// The collider's object is shown or hidden by active, but its tap is enabled only
				/// once nowDate has reached openDate.
				/// </summary>
				public void SetVedioAdActive (bool active, DateTime nowDate, DateTime openDate)
				{
						_lastRefreshGameTime = Time.realtimeSinceStartup;
						_lastRefreshDate = nowDate;
						_nextOpenDate = openDate; 
			
						vedioAdCollider.gameObject.SetActive (active);

			
						if (nowDate >= openDate) {
								vedioAdCD.gameObject.SetActive (false);
								vedioAdOK.gameObject.SetActive (true);	
								vedioAdCollider.enabled = true;
				
								UISprite sprite = vedioAdCollider.GetComponent<UISprite> ();
								sprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						} else {
								vedioAdCD.gameObject.SetActive (true);
								vedioAdOK.gameObject.SetActive (false);	
				
								TimeSpan tempSpan = openDate - nowDate;
								TimeSpan offSet = new TimeSpan (0, 1, 0);

								// Adding one minute rounds the display up. A remaining 1h 4m 30s
								// becomes 1h 5m 30s, shown as 1:05 with minutes zero-padded; only
								// the Hours component is shown for hours.
								tempSpan = tempSpan.Add (offSet);
								string minutes = tempSpan.Minutes >= 10 ? tempSpan.Minutes.ToString () : "0" + tempSpan.Minutes;
								vedioAdCD.text = tempSpan.Hours + ":" + minutes;

								// Schedules the next countdown update through Loom; each update
								// reschedules itself while time remains.
								Loom.QueueOnMainThread (UpdateVedioCD, 60);
								vedioAdCollider.enabled = false;
				
								UISprite sprite = vedioAdCollider.GetComponent<UISprite> ();
								sprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				
						}
			
				}
		
				void UpdateVedioCD ()
				{
						// Any exception is caught and discarded; if it happens before the
						// reschedule, the countdown stops.
						try {
								// If the object is inactive, nothing is rescheduled and the
								// countdown chain stops.
								if (this.gameObject != null && this.gameObject.activeInHierarchy) {	
										// Example: refreshed at 10:00:00 with realtime 50, and
										// called at realtime 110, gives 10:01:00.
										DateTime nowDate = _lastRefreshDate.AddSeconds (Time.realtimeSinceStartup - _lastRefreshGameTime);
					
										if (nowDate >= _nextOpenDate) {
												vedioAdCD.gameObject.SetActive (false);
												vedioAdOK.gameObject.SetActive (true);	
												vedioAdCollider.enabled = true;
						
												UISprite sprite = vedioAdCollider.GetComponent<UISprite> ();
												sprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						
										} else {
												vedioAdCD.gameObject.SetActive (true);
												vedioAdOK.gameObject.SetActive (false);	
						
												TimeSpan tempSpan = _nextOpenDate - nowDate;

												TimeSpan offSet = new TimeSpan (0, 1, 0);
												tempSpan = tempSpan.Add (offSet);
												string minutes = tempSpan.Minutes >= 10 ? tempSpan.Minutes.ToString () : "0" + tempSpan.Minutes;
												vedioAdCD.text = tempSpan.Hours + ":" + minutes;

												Loom.QueueOnMainThread (UpdateVedioCD, 60);
												vedioAdCollider.enabled = false;
						
												UISprite sprite = vedioAdCollider.GetComponent<UISprite> ();
												sprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						
										}
					
								}			
						} catch (Exception) {
							
						}
			
				}
		
				/// <summary>
				/// Works on slot 2. If it is already selected while isAdOpen is false, its stock
				/// display is restored or its cost refunded. Otherwise it is forced on and its ID
				/// added. Either way its cost label then reads Free.
				/// </summary>
				public void ConfirmShowVedioAd ()
				{
			
						BuffItemStateController buffItemClicked = buffItemController [2];
						if (buffItemClicked.isSelected && !isAdOpen) {
				
								if (buffItemClicked.itemData.num > 0) {
										buffItemClicked.num_label.text = buffItemClicked.itemData.num.ToString ();
										buffDesc.text = buffItemClicked.itemData.item_desc;
								} else {
										if (buffItemClicked.itemData.costtype == 1) {
												castCurrency += buffItemClicked.itemData.item_cost;
										} else {
												castCoin += buffItemClicked.itemData.item_cost;
										}
										buffDesc.text = defaultItemDesc;
								}
						} else {
								buffItemController [2].SetBuffToggle (BuffItemStateController.BuffToggleState.Toggle);
								int itemID = buffItemController [2].itemData.item_id;
								if (!selectedBuff.Contains (itemID)) {
										selectedBuff.Add (itemID);
								}		
						}
						buffItemController [2].cost.text = "Free";
				}

				public void SetAdBtnState ()
				{

				}
		
				/// <summary>
				/// Only raises onShowVedioAd; playing the ad is left to the subscriber.
				/// </summary>
				public void OnPlayAd ()
				{
						if (onShowVedioAd != null) {
								onShowVedioAd ();
						}
		}
	}
}
