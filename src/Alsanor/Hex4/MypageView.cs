/*
 * Shows a page built from a background prefab, with items and avatars placed on its position grid,
 * and switches between a main menu, an item editor and a background editor. Edits are staged in
 * tmpSelectItems and tmpCurrentBgID and copied into selectItems and currentBgID only on save,
 * which also sets isModified and raises onSave. Cancelling drops the staged copy. Most buttons
 * lock the UI, then run a delayed step that raises an event for the outside listener. SetBg must
 * run before anything that touches positionGrid, and a tantou row animates in and then cycles a
 * speech tip through timed invokes.
 */
using System;
using System.Collections.Generic;
using GAF.Assets;
using shaco;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public class MypageView : WireableView, IMypageView
	{
		const int X_OFFSET = 400;
		const int Y_OFFSET = 100;
		/// <summary>
		/// The values double as indexes into uis, so the array order must be MainMenu 0, ItemUI 1,
		/// BGUI 2.
		/// </summary>
		private enum UI_TYPE
		{
			MainMenu,
			ItemUI,
			BGUI
		};
		
		public UnityEngine.GameObject bgContainer;
		/// <summary>
		/// Indexed by UI_TYPE; GotoUI keeps exactly one entry active.
		/// </summary>
		public UnityEngine.GameObject[] uis;
		public UIGrid tantouGrid;
		public UnityEngine.GameObject tantouTip;
		public UILabel tantouTipLabel;
		/// <summary>
		/// Taken from the loaded background prefab in SetBg, so it is null until SetBg runs and is
		/// replaced on every background change.
		/// </summary>
		private PositionGrid positionGrid;
		/// <summary>
		/// SetItemNum reads indexes 0 to item_upper_limit - 1, so this array needs at least that
		/// many entries.
		/// </summary>
		public MypageIndex[] num_index_grid;
		public UnityEngine.GameObject num_limit_tip;
		public UnityEngine.GameObject recipeBoxCollider;
		public NewTip itemEditBtn;
		public NewTip bgEditBtn;
		public MypageAvatarEffect avatarEffectCollider;
		public UnityEngine.GameObject avatarEffectPanel;
		public UnityEngine.GameObject animationTest;

		public event Action onBack;
		public event Action onSave;
		public event Action<SocialType> onShare;
		public event Action onRecipe;
		public event Action onTantou;
		public event Action<int> onChangeBg;
		public event Action<int> onClickRecipeAnimation;
		public event Action<int> onClickAvatarReward;
		public event Action onResetData;
		public event Action onGacha;
		public event Action onTestAnimation;


		

		/// <summary>
		/// Staging copy of the selection while the item editor is open. Saves compare it with
		/// selectItems and then clear it.
		/// </summary>
		private List<int> tmpSelectItems = new List<int>();
		public int item_upper_limit { get; set; }
		/// <summary>
		/// Set by a save that changed something and cleared by Refresh. Remove reads it to decide
		/// whether onResetData fires.
		/// </summary>
		private bool isModified { get; set; }
		public List<int> selectItems{ get; set; }
		public List<IAvatarItem> allItemsOfBg{ get; set; }
		public List<KeyValuePair<int,string>> bgThums{ get; set; }

		/// <summary>
		/// Maps an avatar id to the name of its position object, so later SetAvatarAnimation calls
		/// put the same avatar back on the same spot.
		/// </summary>
		private Dictionary<int, string> _last_avatar_pos_map = new Dictionary<int, string>();
		public Dictionary<int, string> last_avatar_pos_map{
			get{
				return _last_avatar_pos_map;
			}
		}

		private List<string> _tantouTal = new List<string>();
		public List<string> tantouTalk {
			get{
				return _tantouTal;
			}
		}


		public int currentBgID{ get; set; }
		/// <summary>
		/// Staged background id. It is reset to 0 after every background save or cancel.
		/// </summary>
		private int tmpCurrentBgID{ get; set; }

		public int newBg{ get; set; }
		public int newItem{ get; set; }

		
		/// <summary>
		/// The only value ShouldProcessTouch returns. OnRecipe sets it false and ResumeDrag sets it
		/// back to true.
		/// </summary>
		[UnityEngine.HideInInspector]
		public bool IsFingerGestureOk = true;

		public bool isShowAvatar{ get; set; }

		/// <summary>
		/// Only turns the new-marks on when a counter is positive. It never turns them off.
		/// </summary>
		public override void Refresh ()
		{
			if (newBg > 0) {
				bgEditBtn.SetState(true);
			}
			if (newItem > 0) {
				itemEditBtn.SetState(true);
			}

			isModified = false;
			animationTest.SetActive (false);
		}

		public override void Remove()
		{
			// Drops pending Invoke calls such as HideNumLimitTip, HideTantouTip and RandomTalk, so
			// none run after removal.
			CancelInvoke();

			// the screen is removed after its mediator left (OrientatedMediator.OnRemove: TearDown, then Remove)
			if (isModified && onResetData != null) {
				onResetData();
			}
		}
		
		/// <summary>
		/// Ignores finger and position. While installed as the global filter, every touch is
		/// accepted or refused as a whole by IsFingerGestureOk.
		/// </summary>
		private bool ShouldProcessTouch(int fingerIndex, UnityEngine.Vector2 position) {
			return IsFingerGestureOk;
		}

		/// <summary>
		/// The id gets a BG_ prefix, so SetBg("3") loads Prefabs/MyPage/BG/BG_3. The old background
		/// is destroyed first, so items and avatars placed on it go with it.
		/// </summary>
		public void SetBg(string bg_name){
			UnityEngine.GameObject bg_prefab = GetBgPrefab ("BG_"+bg_name);
		
			NGUITools.DestroyChildren (bgContainer.transform);
			bg_prefab.transform.SetParent (bgContainer.transform);
			bg_prefab.transform.localPosition = UnityEngine.Vector3.zero;
			bg_prefab.transform.localScale = UnityEngine.Vector3.one;
			bg_prefab.gameObject.SetActive (true);

			// From here on, all item and avatar placement uses this prefab's grid.
			positionGrid = bg_prefab.GetComponent<PositionGrid> ();
		}

		/// <summary>
		/// Lights the first num markers. With item_upper_limit 5 and num 2, markers 0 and 1 are on
		/// and 2 to 4 are off.
		/// </summary>
		private void SetItemNum(int num){
			for(int i=0;i<item_upper_limit;++i){
				MypageIndex index = num_index_grid[i];
				if(i<num){
					index.SetIndexState(true);
				}else{
					index.SetIndexState(false);
				}
			}
		}

		/// <summary>
		/// The i-th icon goes to the i-th item slot of the grid, so list order decides the slots. A
		/// null list places nothing.
		/// </summary>
		public void ArrangeItemsByName(List<string> itemIcons)
		{
			int i = 0;
			for (i = 0; itemIcons != null && i < itemIcons.Count; i++) {
				UnityEngine.GameObject itemGameObject = GetItemPrefab ("Item");
				UnityEngine.Transform parentTransform = positionGrid.itemPositions [i].transform;
				itemGameObject.transform.SetParent (parentTransform);
				itemGameObject.transform.localPosition = UnityEngine.Vector3.zero;
				itemGameObject.transform.localScale = UnityEngine.Vector3.one;
				itemGameObject.SetActive (true);
				UISprite itemSprite = itemGameObject.GetComponent<UISprite> ();
				itemSprite.spriteName = itemIcons [i];
			}
		}

		/// <summary>
		/// Works on a copy, so the caller's list is not changed. It appends one entry with id 0 and
		/// empty names, which OnClickItem treats as the gacha entry. A null or empty list leaves
		/// the scroll view as it was.
		/// </summary>
		public void SetItemScrollView (List<IAvatarItem> items, List<int> selectItemsParam, int newItem)
		{
			if (items != null && items.Count > 0) {
				UnityEngine.GameObject itemUI = GetUI (UI_TYPE.ItemUI);
				MypageScrollView itemScrollView = itemUI.GetComponentInChildren<MypageScrollView> ();
				List<IAvatarItem> tmp = new List<IAvatarItem> ();
				tmp.AddRange (items);
				IAvatarItem cancel_op = new AvatarItem ();
				cancel_op.attach_name = string.Empty;
				cancel_op.icon_name = string.Empty;
				cancel_op.id = 0;
				tmp.Insert (items.Count, cancel_op);
				itemScrollView.SetItems (tmp, selectItemsParam, newItem);
			}
		}

		private void ClearScrollView(UI_TYPE type)
		{
			UnityEngine.GameObject itemUI = GetUI(type);
			MypageScrollView itemScrollView = itemUI.GetComponentInChildren<MypageScrollView> ();
			itemScrollView.Clear ();
		}

		/// <summary>
		/// The new-mark count passed on is the newBg field, not a parameter. The view is cleared
		/// before it is refilled.
		/// </summary>
		public void SetBGThumbs (List<KeyValuePair<int,string>> bgThumbs, int currentbg)
		{
			if (bgThumbs != null && bgThumbs.Count > 0) {
				UnityEngine.GameObject bgUI = GetUI (UI_TYPE.BGUI);
				MypageScrollView BGScrollView = bgUI.GetComponentInChildren<MypageScrollView> ();
				BGScrollView.Clear ();
				BGScrollView.SetItems (bgThumbs, currentbg,newBg);
			}
		}			

		public void SetSpecialAnimation(IAvatarAnimation animation, List<int> forbiddenPos){
			ShowAvatarGroup ();
			// Null items is fine here, because AddAvatar replaces it with an empty list.
			AddAvatar (0, null, animation, GetPositionOfCurrentBg(forbiddenPos, animation.space));
		}

		/// <summary>
		/// Draws a random free position that fits space, then removes it from the grid so later
		/// calls cannot pick it again. A null or empty forbidden list uses the overload without
		/// exclusions. The result is null when nothing fits.
		/// </summary>
		private AStartIndex GetPositionOfCurrentBg(List<int> forbiddenPos, int space)
		{
			if (forbiddenPos == null || forbiddenPos.Count == 0) {
				AStartIndex postion = positionGrid.GetRandomPosition (space);
				if (postion != null) {
					positionGrid.RemovePosition (postion, space);
				}
				return postion;
			}
			AStartIndex pos = positionGrid.GetRandomPosition (space, forbiddenPos);
			if (pos != null) {
				positionGrid.RemovePosition (pos, space);
			}
			return pos;
		}
			
		/// <summary>
		/// A known avatar reuses its stored position name and takes that position out of the free
		/// set. An unknown avatar draws a new spot and records its name. If no spot is free, the
		/// avatar is skipped and stays unrecorded.
		/// </summary>
		public void SetAvatarAnimation (int avatar_id, List<int> items, IAvatarAnimation animation, List<int> forbiddenPos, int recipeID, int reward)
		{
			ShowAvatarGroup ();
			if (last_avatar_pos_map.ContainsKey (avatar_id)) {
				string posname = last_avatar_pos_map [avatar_id];
				AStartIndex pos = positionGrid.GetPositionByName (posname);
				if(pos != null){
					positionGrid.RemovePosition (pos, animation.space);
				}
				AddAvatar (avatar_id, items, animation, pos,recipeID, reward);
			} else {
				AStartIndex pos = GetPositionOfCurrentBg (forbiddenPos, animation.space);
				if (pos == null) {
					return;
				}
				last_avatar_pos_map.Add (avatar_id, pos.gameObject.name);
				AddAvatar (avatar_id, items, animation, pos,recipeID, reward);
			}
		}

		/// <summary>
		/// Same placement as SetAvatarAnimation, but it never reads or writes last_avatar_pos_map,
		/// so each call draws a fresh spot.
		/// </summary>
		public void SetAvatarAnimationTest (int avatar_id, List<int> items, IAvatarAnimation animation, List<int> forbiddenPos, int recipeID, int reward)
		{
			ShowAvatarGroup ();
			AStartIndex pos = GetPositionOfCurrentBg (forbiddenPos, animation.space);
			if (pos == null) {
				return;
			}
			AddAvatar (avatar_id, items, animation, pos,recipeID, reward);
		}


		private void AddAvatar(int avatarID, List<int> items, IAvatarAnimation animation, AStartIndex parent, int receipID = 0, int reward = 0)
		{			
			// the avatar (0: the background's stack animation) at its place, in the animation's layers, as AvatarView.AddAvatarTo draws it
			UnityEngine.GameObject avatar = GetPrefab ("Prefabs/Avatar/", avatarID.ToString ());
			avatar.GetComponent<FrameAnimation> ().SetAnimationLayer (animation.GetFrameAnimation (items ?? new List<int> (), 0), 70, true);
			avatar.transform.SetParent (parent.transform);
			avatar.transform.localPosition = UnityEngine.Vector3.zero;
			// X and y take the slot's scale; z stays 1.
			avatar.transform.localScale = new UnityEngine.Vector3 (parent.scale, parent.scale, 1);
			avatar.SetActive (true);
			// The numeric name matters for the effect object named the same way below, because
			// OnClickAvatar parses the name back with int.Parse.
			avatar.name = avatarID.ToString ();
			// a tap on it: the recipe's animation, or the avatar's reward
			if (receipID > 0 || reward > 0) {
				AddRecipeColliderBox (receipID, parent, avatarID);
			}
			// The effect is a child of avatarEffectPanel rather than of the slot, and it copies
			// the slot's local position.
			AddAvatarEffect (parent).name = avatarID.ToString ();
		}

		/// <summary>
		/// Each call clones the recipeBoxCollider template under the slot and stores the ids
		/// OnClickRecipe later reads.
		/// </summary>
		private UnityEngine.GameObject AddRecipeColliderBox(int recipeID, AStartIndex parent, int avatar_id = 0)
		{
			UnityEngine.GameObject recipeGameObject = NGUITools.AddChild (parent.gameObject, recipeBoxCollider);
			MypageRecipeData recipeData = recipeGameObject.GetComponent<MypageRecipeData> ();
			recipeData.recipeID = recipeID;
			recipeData.avatar_id = avatar_id;
			recipeGameObject.SetActive (true);
			recipeGameObject.transform.localScale = new UnityEngine.Vector3 (parent.scale, parent.scale, 1);
			return recipeGameObject;
		}

		private UnityEngine.GameObject AddAvatarEffect(AStartIndex parent)
		{
			UnityEngine.GameObject avatarEffectGameObject = NGUITools.AddChild (avatarEffectPanel, avatarEffectCollider.gameObject);
			avatarEffectGameObject.SetActive (true);
			avatarEffectGameObject.transform.localPosition = parent.transform.localPosition;
			avatarEffectGameObject.transform.localScale = new UnityEngine.Vector3 (parent.scale, parent.scale, 1);
			return avatarEffectGameObject;
		}

		/// <summary>
		/// A recipe id above 0 takes precedence; otherwise the avatar's reward is raised.
		/// Destroying the collider makes each box answer one tap.
		/// </summary>
		public void OnClickRecipe(MypageRecipeData recipeData)
		{
			if (recipeData.recipeID > 0) {
				onClickRecipeAnimation (recipeData.recipeID);
			} else {
				onClickAvatarReward(recipeData.avatar_id);
			}
			UnityEngine.GameObject.Destroy(recipeData.gameObject);
		}

		public void OnClickAvatar(MypageAvatarEffect collider)
		{
			string objectName = collider.name;
			int avatar_id = int.Parse(objectName.Trim());
			// Only plays the effect; the parsed id goes nowhere else.
			collider.Play();
		}
		
		private UnityEngine.GameObject GetItemPrefab(string itemName)
		{
			return GetPrefab("Prefabs/MyPage/Item/", itemName);
		}
		
		private UnityEngine.GameObject GetBgPrefab(string bg_name)
		{
			return GetPrefab ("Prefabs/MyPage/BG/", bg_name);
		}

		private UnityEngine.GameObject GetTantouPrefab(int avatar_id)
		{
			return GetPrefab ("Prefabs/MyPage/Tantou/", "tantou_"+avatar_id);
		}

		/// <summary>
		/// Loads by path plus name and returns a new instance on every call, so the caller owns and
		/// positions it.
		/// </summary>
		private UnityEngine.GameObject GetPrefab (string path, string prefabname)
		{
			string filePath = path + prefabname;
			UnityEngine.GameObject gafPrefab = shaco.ResourcesEx.LoadResourcesOrLocal (filePath) as UnityEngine.GameObject;
			UnityEngine.GameObject gafGameObject = UnityEngine.Object.Instantiate (gafPrefab) as UnityEngine.GameObject;
			return gafGameObject;
		}

		//back button on current ui
		public void OnBack ()
		{
			//wait to finish previous anim
			if(!LockUI(0.4f)){
				return;
			}
			// If LockUI refuses, the tap is dropped. Otherwise the step runs 0.2 s later through
			// DelayInvoke.
			StartCoroutine(DelayInvoke(DelayOnBack, 0.2f));
		}

		private void DelayOnBack()
		{
			tantouTip.gameObject.SetActive (false);
			// Avatar effects live on avatarEffectPanel rather than on the background, so they are
			// destroyed separately before leaving.
			NGUITools.DestroyChildren (avatarEffectPanel.transform);
			onBack ();
		}

		//go to next ui
		private void GotoUI (UI_TYPE type)
		{
			int index = (int)type;
			// Activates only the panel at the enum's index and deactivates all others.
			for (int i = 0; i < uis.Length; i++) {
				if (i == index) {
					uis[i].gameObject.SetActive (true);
				} else {
					uis[i].gameObject.SetActive (false);
				}
			}
		}

		private UnityEngine.GameObject GetUI(UI_TYPE type)
		{
			int index = (int)type;
			return uis [index];
		}

		//edit item button
		public void OnEditItem()
		{
			//wait to finish previous anim
			if(!LockUI(0.4f)){
				return;
			}
			StartCoroutine(DelayInvoke(DelayOnEditItem, 0.2f));
		}

		/// <summary>
		/// Order matters. The committed selection is drawn first, then copied into the staging
		/// list, which the scroll view then edits with newItem marks.
		/// </summary>
		private void DelayOnEditItem()
		{
			HideTantouAvatar ();
			ArrangeItems (selectItems);
			tmpSelectItems.Clear ();
			tmpSelectItems.AddRange (selectItems);
			GotoUI (UI_TYPE.ItemUI);
			SetItemNum (selectItems.Count);
			SetItemScrollView (allItemsOfBg, tmpSelectItems, newItem);
		}
		
		//bg button
		public void OnEditBG()
		{
			//wait to finish previous anim
			if(!LockUI(0.4f)){
				return;
			}
			StartCoroutine(DelayInvoke(DelayOnEditBG, 0.2f));
		}

		/// <summary>
		/// Staging starts equal to the committed id, so IsBgModify stays false until a different
		/// thumbnail is clicked.
		/// </summary>
		private void DelayOnEditBG()
		{
			HideTantouAvatar ();
			tmpCurrentBgID = currentBgID;
			GotoUI (UI_TYPE.BGUI);
			SetBGThumbs (bgThums, tmpCurrentBgID);
		}
		
		//item scene save button
		public void OnItemSave()
		{
			HideTantouAvatar ();
			ClearScrollView (UI_TYPE.ItemUI);
			// Four outcomes. If something changed, it commits, marks modified and raises onSave
			// and onTantou. If nothing changed but an earlier save did, it redraws and raises
			// onTantou again. Otherwise it shows either the avatar group or the tantou row with
			// the items.
			if (IsItemModify ()) {
				isModified = true;
				selectItems.Clear ();
				selectItems.AddRange (tmpSelectItems);
				ArrangeItems (selectItems);

				GotoUI (UI_TYPE.MainMenu);
				onSave ();
				onTantou();
			} else if (isModified) {
				ArrangeItems (selectItems);
				GotoUI (UI_TYPE.MainMenu);
				onTantou();
			} else if (isShowAvatar) {
				ShowAvatarGroup();
				GotoUI (UI_TYPE.MainMenu);
			} else {
				ShowTantouAvatar();
				ArrangeItems (selectItems);
				GotoUI (UI_TYPE.MainMenu);
			}
			// Staging is emptied whatever branch ran.
			tmpSelectItems.Clear ();
		}

		//item scene cancel button
		public void OnItemCancel()
		{
			HideTantouAvatar ();
			// The committed selection is kept; only the staged picks are thrown away.
			tmpSelectItems.Clear ();
			ClearScrollView (UI_TYPE.ItemUI);

			if (isModified) {
				ArrangeItems (selectItems);
				GotoUI (UI_TYPE.MainMenu);
				onTantou();
			} else if (isShowAvatar) {
				ShowAvatarGroup();
				GotoUI (UI_TYPE.MainMenu);
			} else {
				ShowTantouAvatar();
				ArrangeItems (selectItems);
				GotoUI (UI_TYPE.MainMenu);
			}
		}

		//bg scene save button
		public void OnBGSave()
		{
			HideTantouAvatar ();
			ClearScrollView (UI_TYPE.BGUI);
			if (IsBgModify ()) {
				isModified = true;
				currentBgID = tmpCurrentBgID;
				// A background change drops every selected item, committed and staged. onChangeBg
				// receives the new id after onSave and onTantou.
				selectItems.Clear ();
				tmpSelectItems.Clear ();
				ArrangeItems (selectItems);

				GotoUI (UI_TYPE.MainMenu);

				onSave ();
				onTantou();
				onChangeBg (currentBgID);
			} else if (isModified) {
				ArrangeItems (selectItems);
				GotoUI (UI_TYPE.MainMenu);
				onTantou();
			} else if (isShowAvatar) {
				ShowAvatarGroup();
				GotoUI (UI_TYPE.MainMenu);
			} else {
				ShowTantouAvatar();
				ArrangeItems (selectItems);
				GotoUI (UI_TYPE.MainMenu);
			}

			tmpCurrentBgID = 0;
		}
		
		//bg scene cancel button
		public void OnBGCancel()
		{
			HideTantouAvatar ();
			// OnClickBGItem already loaded the previewed background, so the committed one is
			// reloaded when they differ.
			if (IsBgModify ()) {
				SetBg (currentBgID.ToString ());
			}
			tmpCurrentBgID = 0;

			ClearScrollView (UI_TYPE.BGUI);
			if (isModified) {
				ArrangeItems (selectItems);
				GotoUI (UI_TYPE.MainMenu);
				onTantou();
			} else if (isShowAvatar) {
				ShowAvatarGroup();
				GotoUI (UI_TYPE.MainMenu);
			}else {
				ShowTantouAvatar();
				ArrangeItems (selectItems);
				GotoUI (UI_TYPE.MainMenu);
			}
		}

		//line button
		public void OnShare()
		{
			//wait to finish previous anim
			if(!LockUI(0.4f)){
				return;
			}
			StartCoroutine(DelayInvoke(DelayOnShare, 0.2f));
		}

		private void DelayOnShare()
		{
			onShare (SocialType.Line);
		}
	
		//arrange items on bg
		public void ArrangeItems(List<int> items)
		{
			// Switches the grid to the item group, which hides the avatar effects, then clears the
			// slots. Each id is mapped to its icon, and an id not found in allItemsOfBg yields an
			// empty sprite name.
			ShowItemGroup ();
			ClearItems ();
			if (items.Count > 0) {
				List<string> iconNames = new List<string>();
				for (int i = 0; i < items.Count; ++i) {
					string icon_name = GetItemIcon (items [i]);
					iconNames.Add(icon_name);
				}			
				ArrangeItemsByName(iconNames);
			}
		}

		private bool IsBgModify()
		{
			if (currentBgID != tmpCurrentBgID) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares the lists as multisets and ignores order. [1,2,2] against [2,1,2] gives false.
		/// [1,2] against [1,3] gives true when 3 is not found.
		/// </summary>
		private bool IsItemModify()
		{
			if (tmpSelectItems.Count != selectItems.Count) {
				return true;
			}

			List<int> temp = new List<int> ();
			temp.AddRange (selectItems);			
			for (int i = 0; i < tmpSelectItems.Count; i++) {
				int itemId = tmpSelectItems[i];				
				if (temp.Contains (itemId)) {
					temp.Remove (itemId);
				} else {
					return true;
				}
			}
			if (temp.Count != 0) {
				return true;
			}
			return false;
		}

		//open recipe scene
		public void OnRecipe()
		{
			// The filter is installed and then told to refuse, so touches are blocked until
			// ResumeDrag.
			FingerGestures.GlobalTouchFilter = new FingerGestures.GlobalTouchFilterDelegate(ShouldProcessTouch);
			IsFingerGestureOk = false;
			onRecipe ();
		}
		
		//click a item to select it
		public void OnClickItem(MyPage_UI_Item item)
		{
			// Id 0 is the entry SetItemScrollView appends, so it opens gacha instead of selecting.
			if (item.itemID == 0) {
				onGacha();
				return;
			}
			
			//cancel selected
			if (item.currentState == MyPage_UI_Item.SelectState.Select) {
				item.SetState (MyPage_UI_Item.SelectState.Unselect);
				tmpSelectItems.Remove (item.itemID);
				SetItemNum (tmpSelectItems.Count);
			}else if (tmpSelectItems.Count >= item_upper_limit) {
				if(!num_limit_tip.activeSelf){
					num_limit_tip.gameObject.SetActive(true);
					Invoke("HideNumLimitTip", 2.5f);
				}
			} else {
				item.SetState (MyPage_UI_Item.SelectState.Select);
				tmpSelectItems.Add (item.itemID);
				SetItemNum (tmpSelectItems.Count);
			}
			// The preview is redrawn from the staged list in every branch, including when the
			// limit was hit.
			ArrangeItems (tmpSelectItems);
		}

		private void HideNumLimitTip()
		{
			num_limit_tip.gameObject.SetActive (false);
		}

		/// <summary>
		/// Id 0 is ignored. Every thumbnail is reset before this one is marked. A different id
		/// loads its background at once as a preview, while currentBgID keeps the committed one.
		/// </summary>
		public void OnClickBGItem(MyPage_UI_Item item)
		{
			if (item.itemID == 0) {
				return;
			}
			UnityEngine.GameObject bgUI = GetUI (UI_TYPE.BGUI);
			MypageScrollView BGScrollView = bgUI.GetComponentInChildren<MypageScrollView> ();
			BGScrollView.ResetState ();

			item.SetState (MyPage_UI_Item.SelectState.Select);

			if (item.itemID != tmpCurrentBgID) {
				tmpCurrentBgID = item.itemID;
				ClearItems();
				ClearAvatars();
				SetBg(tmpCurrentBgID.ToString());
			}
		}

		/// <summary>
		/// Linear search that returns the first match, or an empty string.
		/// </summary>
		private string GetItemIcon(int id)
		{
			int i = 0;
			for (i = 0; i < allItemsOfBg.Count; i++) {
				IAvatarItem item = allItemsOfBg [i];
				if (item.id == id) {
					return item.icon_name;
				}
			}
			return string.Empty;
		}

		//end select recipe
		public void ResumeDrag()
		{
			FingerGestures.GlobalTouchFilter = null;
			IsFingerGestureOk = true;
		}
		
		//set tantou
		public void SetTantou (List<int> avatar_ids)
		{
			ClearTantouAvatar ();
			ShowTantouAvatar ();
			for (int i = 0; i < avatar_ids.Count; i++) {
				int avatar_id = avatar_ids[i];
				UnityEngine.GameObject tantouGameObject = GetTantouPrefab(avatar_id);
				tantouGrid.AddChild(tantouGameObject.transform);
				tantouGameObject.gameObject.SetActive(false);
				tantouGameObject.transform.localScale = new UnityEngine.Vector3(200, 200,1);
			}	
			
			tantouGrid.Reposition ();
			StartCoroutine ("DelayTantou");
		}

		/// <summary>
		/// Reveals children from last to first, 0.15 s apart, and tracks the highest
		/// localPosition.y, starting from 0. The tip goes 300 above that plus the grid's y:
		/// children at y 0 and 120 with grid y -50 put the tip at 370.
		/// </summary>
		private System.Collections.IEnumerator DelayTantou ()
		{
			yield return new UnityEngine.WaitForSeconds(0.15f);
			List<UnityEngine.Transform> children = tantouGrid.GetChildList ();
			int i = 0;
			float y_offset = 0f;
			for (i = children.Count -1 ; i >= 0; i--) {
				UnityEngine.Transform child = children[i];
				if(y_offset < child.localPosition.y){
					UnityEngine.Vector3 position = child.localPosition;
					y_offset = position.y;
				}
				child.gameObject.SetActive (true);
				
				foreach (UnityEngine.SpriteRenderer render in children[i].GetComponentsInChildren<UnityEngine.SpriteRenderer>()) {
					render.sortingLayerID = 4;
					// Later children in the list get higher sorting orders: child 0 gets 5 and
					// child 2 gets 7.
					render.sortingOrder = 5 + i;
				}
				
				UnityEngine.Animation ani = child.GetComponentInChildren<UnityEngine.Animation> ();
				ani.wrapMode = UnityEngine.WrapMode.Once;
				ani.Play ("New Animation");
				yield return new UnityEngine.WaitForSeconds(0.15f);
			}
			yield return new UnityEngine.WaitForSeconds(0.6f);
			if (children.Count > 0) {
				UnityEngine.Vector3 position2 = tantouGrid.transform.localPosition;
				float y_base = position2.y;
				tantouTip.transform.localPosition = new UnityEngine.Vector3(tantouTip.transform.localPosition.x, y_offset + y_base + 300 , 0);
				tantouTip.SetActive(true);
				UnityEngine.Animation tantouani = tantouTip.GetComponent<UnityEngine.Animation> ();
				tantouani ["tantou_tip"].speed = 1;
				tantouani ["tantou_tip"].time = 0;
				tantouani.wrapMode = UnityEngine.WrapMode.Once;
				tantouani.Play ("tantou_tip");
				Invoke("HideTantouTip", 2.5f);
			}
		}
		
		private void RandomTalk()
		{
			// Random.Range with ints excludes the upper bound, so any entry of tantouTalk can be
			// chosen.
			int index = UnityEngine.Random.Range(0, tantouTalk.Count);
			tantouTipLabel.text = tantouTalk[index];

			UnityEngine.Animation tantouani = tantouTip.GetComponent<UnityEngine.Animation> ();
			tantouani ["tantou_tip"].speed = 1;
			tantouani ["tantou_tip"].time = 0;
			tantouani.wrapMode = UnityEngine.WrapMode.Once;
			tantouani.Play ("tantou_tip");

			Invoke("HideTantouTip", 2.5f);
		}
		
		/// <summary>
		/// Plays the tip clip backward from its end to hide it, then queues RandomTalk in 5 s.
		/// Together with RandomTalk's 2.5 s hide, this loops until the invokes are cancelled.
		/// </summary>
		private void HideTantouTip()
		{
			UnityEngine.Animation tantouani = tantouTip.gameObject.GetComponent<UnityEngine.Animation> ();
			tantouani ["tantou_tip"].speed = -1;
			tantouani ["tantou_tip"].time = tantouani ["tantou_tip"].length;
			tantouani.wrapMode = UnityEngine.WrapMode.Once;
			tantouani.Play ("tantou_tip");
			Invoke("RandomTalk", 5f);
		}

		/// <summary>
		/// Ignored while avatars are shown, when the row is empty, or while the tip clip is
		/// playing. Otherwise the queued RandomTalk is cancelled and a line is shown now.
		/// </summary>
		public void OnClickTantou ()
		{
			if (isShowAvatar)
			{
				return;
			}
			List<UnityEngine.Transform> children = tantouGrid.GetChildList ();
			if (children.Count <= 0) {
				return;
			}

			UnityEngine.Animation tantouani = tantouTip.gameObject.GetComponent<UnityEngine.Animation> ();
			if (tantouani.isPlaying) {
				return;
			}else {
				tantouani.Stop();
				CancelInvoke("RandomTalk");
				RandomTalk();
			}
		}

		public void GiveUpAward()
		{
		}

		/// <summary>
		/// Item and avatar groups are shown one at a time, and the effect panel follows the avatar
		/// group.
		/// </summary>
		private void ShowItemGroup()
		{
			positionGrid.itemPositionGroup.SetActive(true);
			positionGrid.avatarPositionGroup.SetActive(false);

			avatarEffectPanel.SetActive(false);
		}

		private void ShowAvatarGroup()
		{
			positionGrid.itemPositionGroup.SetActive(false);
			positionGrid.avatarPositionGroup.SetActive(true);

			avatarEffectPanel.SetActive(true);
		}

		public void ClearItems()
		{
			positionGrid.ClearItems ();
		}

		public void ClearAvatars()
		{
			positionGrid.ClearAvatar ();
			NGUITools.DestroyChildren (avatarEffectPanel.transform);
		}

		/// <summary>
		/// Destroys the row, while HideTantouAvatar only deactivates it so ShowTantouAvatar can
		/// bring it back.
		/// </summary>
		public void ClearTantouAvatar()
		{
			tantouTip.SetActive (false);
			NGUITools.DestroyChildren (tantouGrid.transform);
		}

		private void HideTantouAvatar()
		{
			tantouTip.SetActive (false);
			tantouGrid.gameObject.SetActive (false);
		}

		private void ShowTantouAvatar()
		{
			tantouGrid.gameObject.SetActive (true);
		}

		private void ResetMypageData()
		{
			onResetData ();
		}

		public void onAnimationTest()
		{
			ClearAvatars ();
			// Clearing avatars and resetting the grid first gives the test animation a full set of
			// free positions.
			positionGrid.ResetGrid ();
			onTestAnimation ();
		}

		private void OnDestroy()
		{
			ResourcesReloadManager.RemoveAllGafMovies(this.gameObject);
		}
	}
}
