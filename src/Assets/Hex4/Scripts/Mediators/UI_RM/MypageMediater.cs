/*
 * Runs the my-page screen. On show, it rebuilds the current background's owned items from the
 * gacha items and drops selected items that are no longer owned. It then either lays out the
 * selected items or picks avatars to show and plays their animations. The chosen avatar set is
 * stored in user.myPageData, and later shows replay it until a save clears it. Each avatar's
 * chance to appear starts from its configured weights, is raised by matched recipes or owned
 * items, and is rolled against a random number from 0 to 99. View buttons lead to screen
 * navigation, reward payouts that save the user and refresh the app UI, and saving, which records
 * the preferred avatar types used by the tantou path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pitaya.Services;

using Alsanor.Hex4;

namespace Alsanor.Hex4{
	public class MypageMediater:ManagedMediator<IMypageView>{

		/// <summary>
		/// Reward ID given to each avatar shown in a freshly picked set (not a replayed one).
		/// OnClickAvatarReward pays it out once and then sets it to 0.
		/// </summary>
		private const int Normal_Avatar_Reward_ID = 5;

		[Inject]
		public IUser user{ get; set; }

		[Inject]
		public SaveUserSignal saveuser { get; set; } 

		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }


		[Inject]
		public IMP_bgDic mp_bgDic{ get; set; }

		[Inject]
		public IMP_ItemWeightDic itemWeightDic{ get; set; }

		[Inject]
		public IMP_AvatarWeightDic avatarWeightDic{ get; set; }

		[Inject]
		public IMP_Position_ForbiddenDic posForbidDic{ get; set; }

		[Inject]
		public IMP_RecipeWeightDic reciepDic{ get; set; }

		[Inject]
		public ICharacterInfoList avatarDic{ get; set; }

		[Inject]
		public IAvatarItemDic avatarItemDic{ get; set; }

		[Inject]
		public IAvatarAnimationList avatarAnimationList{ get; set; }

		[Inject]
		public ResumeMypageDragSignal resumeDrag{ get; set; }

		[Inject]
		public ICommonConfirm commonConfirmContext{ get; set; }

		[Inject]
		public IRewardDic rewardDic{ get; set; }

		[Inject]
		public UpdateAppUISignal updateUI { get; set; }

		[Inject]
		public SaveUserSignal saveUser { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public Pitaya.Services.IPitayaService pitayaService { get; set; }

		[Inject]
		public Pitaya.Services.IPitayaService pitaya { get; set; }
		/// <summary>
		/// Subscribes to the view events and the resume-drag signal. TearDown detaches the same
		/// handlers, so a torn-down mediator gets no more calls.
		/// </summary>
		protected override void WireUp ()
		{
			resumeDrag.AddListener(OnResumeDrag);
			view.onBack += onBack;
			view.onSave += onSave;
			view.onRecipe += onRecipe;
			view.onShare += onShare;
			view.onTantou += onTantou;
			view.onChangeBg+=onChangeBg;
			view.onResetData+=onResetData;

			view.onClickRecipeAnimation+=OnClickRecipeAnimation;
			view.onClickAvatarReward+=OnClickAvatarReward;

			view.onGacha += OnGacha;

			view.onTestAnimation += OnTestAnimation;
		}
		protected override void TearDown(){
			resumeDrag.RemoveListener(OnResumeDrag);
			view.onBack -= onBack;
			view.onSave -= onSave;
			view.onRecipe -= onRecipe;
			view.onShare -= onShare;
			view.onTantou -= onTantou;
			view.onChangeBg-=onChangeBg;
			view.onClickRecipeAnimation-=OnClickRecipeAnimation;
			view.onClickAvatarReward-=OnClickAvatarReward;
			view.onResetData-=onResetData;
			view.onGacha -= OnGacha;
			view.onTestAnimation -= OnTestAnimation;
		}

		/// <summary>
		/// Returns early if the view object is already active, so a repeated show request neither
		/// rebuilds the scene nor replays the appearance sound.
		/// </summary>
		protected override void OnShow(){
			if (((WireableView)view).gameObject.activeSelf) {
				return;
			}
			audioService.Play(AudioId.MenuAppearance, true);

			// Recomputes this background's items from all gacha items before reading them, so
			// items won since the last visit are included.
			user.myPageData.SetItemsOfBg (user.myPageData.currentBGID, user.gachaData.GetAllItems ());
			var items =  user.myPageData.GetItemsOfbg (user.myPageData.currentBGID);
			view.allItemsOfBg =  avatarItemDic.GetAvatarGotItems(items);
			view.currentBgID = user.myPageData.currentBGID;
			view.SetBg (view.currentBgID.ToString ());

			user.myPageData.UpdateAvatarItemMapOfBg (avatarItemDic);
			view.selectItems = user.myPageData.selectItems;
			// Walks backward so RemoveAt does not shift entries that have not been visited yet. It
			// drops selected items the background no longer has.
			for (int i = view.selectItems.Count - 1; i >= 0; i--) {
				int itemID = view.selectItems [i];
				if (items.Contains (itemID) == false) {
					view.selectItems.RemoveAt (i);
				}
			}
			var bgThums = user.myPageData.GetBgThums (this.mp_bgDic);
			view.bgThums = bgThums;
			view.item_upper_limit = 5;
			// new tip
			view.newBg = user.myPageData.newBg;
			view.newItem = user.myPageData.newItem;
			user.myPageData.InitMypageTipData ();
			// There are three outcomes. A triggered tip forgets the stored avatars so SetAvatars
			// picks a fresh set. A non-empty stored set is replayed by SetAvatars. Otherwise only
			// the selected items are arranged and no avatars are shown.
			if (user.myPageData.IsTiggerTip ()) { 
				user.myPageData.SetLastShowAvatars(null);
				view.last_avatar_pos_map.Clear ();
				view.isShowAvatar = true;
				view.ClearItems ();
				view.ClearTantouAvatar ();
				SetAvatars (user.myPageData.currentBGID);
			} else if (user.myPageData.GetLastShowAvatars ().Count > 0) {
				view.isShowAvatar = true;
				view.ClearItems ();
				view.ClearTantouAvatar ();
				SetAvatars (user.myPageData.currentBGID);
			} else {
				view.isShowAvatar = false;
				view.ArrangeItems (view.selectItems);
			}
			
			base.OnShow ();
			// Tip data is reset only after the new-background and new-item values have been copied
			// into the view above.
			onResetData ();

			view.Refresh ();
		}

		protected override void OnHide ()
		{
			base.OnHide ();
			// Clears the new markers that OnShow copied into the view, after the base hide has
			// run.
			user.myPageData.ClearNewTip ();
		}


		/// <summary>
		/// Builds the avatar types that the tantou path later filters by. It takes every non-zero
		/// type of the avatar_1 and avatar_2 of each given item, then adds each other avatar type
		/// of the current background with a 50% chance: Random.Range(0,100) returns 0 to 99, and 50
		/// to 99 passes. Types are not duplicated and type 0 is skipped. A null item list gives
		/// only the random part.
		/// </summary>
		private List<int> GetLeanAvatarID(List<int> items){

			var avatars = avatarWeightDic.GetAvatarsOfBg (user.myPageData.currentBGID);

			// 记录已激活avatar的类型
			List<int> map_activate_avatar_type = new List<int> ();
			if (items != null) {
				for (int i = 0; i < items.Count; i++) {
					int itemID = items [i];
					int avatar_1 = itemWeightDic.GetItemWeight (itemID).avatar_1;
					int avatar_2 = itemWeightDic.GetItemWeight (itemID).avatar_2;

					int type1 = user.avatarData.GetAvatarType (avatar_1);
					int type2 = user.avatarData.GetAvatarType (avatar_2);

					if (type1 != 0 && map_activate_avatar_type.Contains (type1) == false) {
						map_activate_avatar_type.Add (type1);
					}
					if (type2 != 0 &&  map_activate_avatar_type.Contains (type2) == false) {
						map_activate_avatar_type.Add (type2);
					}
				
				}
			}
			// 未激活的avatar 增加一定几率 得到 type
			for (int i = 0; i < avatars.Count; i++) {
				IMP_AvatarWeight avatar = avatars [i];
				int type = user.avatarData.GetAvatarType (avatar.avatar_id);
				if (type != 0 && map_activate_avatar_type.Contains (type) == false) {


					int random = UnityEngine.Random.Range (0, 100);
					// 几率  触发avatar
					if (random >= 50) {
						map_activate_avatar_type.Add (type);
					}

				}
			}
			return map_activate_avatar_type;
		}	

		/// <summary>
		/// Step counters used by OnTestAnimation. The first 4 steps show one per-item or init
		/// animation list for all avatars; the next avatar-count steps rotate all five lists across
		/// the avatars.
		/// </summary>
		private int TestAnimationThreshHold_1 = 4;
		private int TestAnimationThreshHold_2;
		private int testAnimationIndex;

		/// <summary>
		/// Decides which avatars of bg_id appear and with which recipe or items. The avatar with
		/// the highest appear_weight is fixed at 100%. The others start at init_percent and, when
		/// items are selected, gain weight from a matched recipe or from their owned items, clamped
		/// to 0 to 100. Each percent is then rolled, unless a stored set is replayed.
		/// </summary>
		private void SetAvatars(int bg_id){
			List<int> items = user.myPageData.selectItems;	 	   
			Dictionary<int,int> avatar_percent_map = new Dictionary<int, int>();
			Dictionary<int,List<int>> avatar_items_map = new Dictionary<int, List<int>> ();
			Dictionary<int,IMP_RecipeWeight> avatar_recipe_map = new Dictionary<int, IMP_RecipeWeight> ();

			List<IMP_AvatarWeight> avatars = avatarWeightDic.GetAvatarsOfBg (bg_id);
			// Sorts by appear_weight in descending order (b is compared with a), so index 0 is the
			// guaranteed avatar. This assumes the background has at least one avatar.
			avatars.Sort (delegate(IMP_AvatarWeight a , IMP_AvatarWeight b) {
				return b.appear_weight.CompareTo(a.appear_weight);
			});
			// init share
			avatar_percent_map [avatars [0].avatar_id] = 100;

			var result =  GetRecipeAndItems(avatars[0].avatar_id);

			avatar_items_map [avatars [0].avatar_id] = result.Key;
			avatar_recipe_map [avatars [0].avatar_id] = result.Value;

			// Removed from the list so the loops below neither overwrite its 100 nor look up its
			// recipe twice. It can still receive item weights through another avatar's items at
			// the AddItemPercent calls below.
			avatars.RemoveAt (0);

			for (int i = 0; i < avatars.Count; i++) {
				avatar_percent_map [avatars [i].avatar_id] = avatars [i].init_percent;
			}


			// With nothing selected, recipes and items are still resolved for the animations, but
			// every percent stays at its init_percent.
			if (items.Count == 0) {
				for (int i = 0; i < avatars.Count; i++) {
					int avatar_id = avatars [i].avatar_id;
					var r = GetRecipeAndItems (avatar_id);

					avatar_recipe_map[avatar_id] = r.Value;
					avatar_items_map[avatar_id] = r.Key;
				}
			} else {
				
				for (int i = 0; i < avatars.Count; i++) {
					int avatar_id = avatars [i].avatar_id;
					var recipe_items_tuple = GetRecipeAndItems (avatar_id);
					// A matched recipe adds its recipe_weight. For example, init_percent 30 with
					// recipe_weight 50 gives 80, while a weight of 90 would clamp to 100.
					if (recipe_items_tuple.Value != null) {
						avatar_recipe_map [avatar_id] = recipe_items_tuple.Value;
						avatar_items_map [avatar_id] = recipe_items_tuple.Key;

						int weight = recipe_items_tuple.Value.recipe_weight;
						AddItemPercent (avatar_id, weight, avatar_percent_map);
					} else {
						avatar_recipe_map [avatar_id] = recipe_items_tuple.Value;
						avatar_items_map [avatar_id] = recipe_items_tuple.Key;
						// With no recipe, each owned item's two avatar weights go to whichever
						// avatars the item links to. These may be other avatars in the map,
						// including the guaranteed one. Linked IDs that are not in the map are
						// ignored by AddItemPercent.
						List<int> got_items = user.myPageData.GetAvatatItems (avatar_id);
						if (got_items == null || got_items.Count == 0) {
							continue;
						}
						int avatar_1 = 0;
						int avatar_2 = 0;
						int weight_1 = 0;
						int weight_2 = 0;
						int itemID = 0;
						for (int j = 0; j < got_items.Count; j++) {
							itemID = got_items [j];
							avatar_1 = this.itemWeightDic.GetItemWeight(itemID).avatar_1;
							avatar_2 = this.itemWeightDic.GetItemWeight(itemID).avatar_2;
							weight_1 = this.itemWeightDic.GetItemWeight(itemID).avatar_weight_1;
							weight_2 = this.itemWeightDic.GetItemWeight(itemID).avatar_weight_2;

							AddItemPercent (avatar_1, weight_1, avatar_percent_map);
							AddItemPercent (avatar_2, weight_2, avatar_percent_map);
						}
					}
				}
			} 
			// 计算share
			// 得到 avatar id
			List<int> showAvatarIDs = new List<int> ();

			// Fresh pick: an avatar is shown when a roll from 0 to 99 is at most its percent. So
			// 100 always shows, and 0 still shows on a roll of 0, which is a 1-in-100 chance.
			if (user.myPageData.GetLastShowAvatars().Count == 0) {
				List<int> avatars4Show = new List<int> ();
				foreach (var id in avatar_percent_map.Keys) {
					int default_percent = avatar_percent_map [id];
					int percent = UnityEngine.Random.Range (0,100);

					if (percent <= default_percent) {
						avatars4Show.Add (id);
					}
				}
				// With no saved preference, every rolled avatar is shown. Otherwise only rolled
				// avatars whose type is in leanAvatarIDs are shown. The set is stored after
				// SetAnimation, because SetAnimation assigns rewards only while the stored set is
				// still empty.
				if (user.myPageData.leanAvatarIDs.Count == 0) {
					
					SetAnimation (avatars4Show,avatar_recipe_map,avatar_items_map,bg_id);

					user.myPageData.SetLastShowAvatars (avatars4Show);
				} else {
					// 根据偏好 转给tantou
					List<int> Tantou_types = user.myPageData.leanAvatarIDs;
					List<int> avatars_tantou = new List<int> ();
					for (int i = 0; i < avatars4Show.Count; i++) {
						int avatarID = avatars4Show [i];
						int type = user.avatarData.GetAvatarType (avatarID);
						if (Tantou_types.Contains (type)) {
							avatars_tantou.Add (avatarID);
						}
					}
					SetAnimation (avatars_tantou, avatar_recipe_map, avatar_items_map, bg_id);

					user.myPageData.SetLastShowAvatars (avatars_tantou);
				}
				
				
			} else {
				// Replay: reuses the stored IDs. Recipe and item picks were just redone and may
				// differ, but rewards are not reassigned because the stored set is not empty.
				showAvatarIDs.AddRange (user.myPageData.GetLastShowAvatars ());
				SetAnimation (showAvatarIDs, avatar_recipe_map, avatar_items_map, bg_id);
			}

		}

		private void AddToExcludeItems(List<int> items){
			excludeItems.AddRange (items);
		}

		private List<int> excludeItems=new List<int>();


		/// <summary>
		/// When the number of avatars to show equals the background's avatar count, the
		/// background's single stack animation replaces all per-avatar animations and the method
		/// returns.
		/// </summary>
		private void SetAnimation(List<int> showAvatarIDs , Dictionary<int,IMP_RecipeWeight> avatar_recipe_map, Dictionary<int,List<int>> avatar_items_map , int bg_id){
	
			var avatarsbgdata = avatarWeightDic.GetAvatarsOfBg (bg_id);
			if (showAvatarIDs.Count == avatarsbgdata.Count) {
				var bg_data = mp_bgDic.GetBgByID (bg_id);
				int aniID = bg_data.stack_ani_id;
				var ani = avatarAnimationList.GetAnimationByID (aniID);
				var pos_forbid = posForbidDic.GetForbiddenPosition (aniID, bg_id);
				view.SetSpecialAnimation (ani, pos_forbid.GetForbiddenPos());

				return;
			}
			List<int> items = null;
			IAvatarAnimation ani1 = null;
				 
			// Each avatar's animation comes from its matched recipe, else from the first of its
			// chosen items, else from its own init_animation. The avatar ID must be a key in both
			// maps, which SetAvatars fills for every avatar of the background.
			for (int i = 0; i < showAvatarIDs.Count; i++) {
				int avatarID = showAvatarIDs [i];
				IMP_RecipeWeight recipe = null;
				recipe = avatar_recipe_map [avatarID];
				IMP_Position_Forbidden pos_forbid = null;

				int recipeID = 0;
				if (recipe != null) {
					ani1 = avatarAnimationList.GetAnimationByID (recipe.aninamtion_id);
					ani1.space = 2;

					items = avatar_items_map [avatarID];
					pos_forbid = posForbidDic.GetForbiddenPosition (recipe.aninamtion_id, user.myPageData.currentBGID);

					// The recipe ID is passed to the view only while the recipe reward is
					// unclaimed. After OnClickRecipeAnimation sets the reward state, 0 is passed
					// instead.
					if (user.myPageData.GetRecipeRewardState () == false) {
						recipeID = recipe.recipe_id;
					} else {
						recipeID = 0;
					}
				} else {
					recipeID = 0;
					items = avatar_items_map [avatarID];
					if (items.Count > 0) {
						var item_weight = itemWeightDic.GetItemWeight (items [0]);
						ani1 = avatarAnimationList.GetAnimationByID (item_weight.animation_id);
						pos_forbid = posForbidDic.GetForbiddenPosition (item_weight.animation_id, user.myPageData.currentBGID);
					} else {
						var avatar_weight = this.avatarWeightDic.GetAvatarWeightByID (avatarID);
						ani1 = avatarAnimationList.GetAnimationByID (avatar_weight.init_animation);
						pos_forbid = posForbidDic.GetForbiddenPosition (avatar_weight.init_animation, user.myPageData.currentBGID);
					}

				}
				if (user.myPageData.GetLastShowAvatars ().Count == 0) {
					user.myPageData.SetRewardID (avatarID, Normal_Avatar_Reward_ID);	
				}
				int rewardID = user.myPageData.GetRewardID (avatarID);
				// An avatar with no forbidden-position entry passes null positions to the view.
				view.SetAvatarAnimation (avatarID , items, ani1, pos_forbid == null ? null : pos_forbid.GetForbiddenPos (), recipeID ,rewardID);
			}
		}




		/// <summary>
		/// Steps through animations for every avatar of the current background, one step per call.
		/// Each avatar needs a recipe for its character's items and at least three items. Steps 0
		/// to 3 apply lists 1 to 4 (first, second and third item animation, then init animation) to
		/// all avatars. Later steps rotate: list k goes to avatar (step - 4 + k) mod count, and the
		/// loop stops once k reaches the count. For example, with 3 avatars, step 5 plays avatar
		/// 1's recipe animation, avatar 2's first-item animation and avatar 0's second-item
		/// animation.
		/// </summary>
		private void OnTestAnimation(){
			List<IMP_AvatarWeight> avatars = avatarWeightDic.GetAvatarsOfBg (user.myPageData.currentBGID);
			TestAnimationThreshHold_2 = avatars.Count + TestAnimationThreshHold_1;

			List<int> avatarsID = new List<int> ();
			List<int> recipeAnimation  = new List<int> ();
			List<int> itemsAnimation_1 = new List<int> ();
			List<int> itemsAnimation_2 = new List<int> ();
			List<int> itemsAnimation_3 = new List<int> ();
			List<int> directAnimation  = new List<int> ();

			List<List<int>> lists = new List<List<int>> ();
			int index = 0;
			for (index = 0; index < avatars.Count; index++) {
				IMP_AvatarWeight avatar = avatars [index];
				avatarsID.Add(avatar.avatar_id);
				IMP_RecipeWeight recipe = reciepDic.GetRecipeByAvatarID (avatar.avatar_id,avatarDic.GetCharacterByID(avatar.avatar_id).getItemsID());
				recipeAnimation.Add(recipe.aninamtion_id);
				List<int> items = avatarDic.GetCharacterByID (avatar.avatar_id).getItemsID ();
				IMP_ItemWeight weigtht = itemWeightDic.GetItemWeight(items[0]);
				itemsAnimation_1.Add(weigtht.animation_id);
			
				weigtht = itemWeightDic.GetItemWeight(items[1]);
				itemsAnimation_2.Add(weigtht.animation_id);
				weigtht = itemWeightDic.GetItemWeight(items[2]);
				itemsAnimation_3.Add(weigtht.animation_id);
				directAnimation.Add(avatar.init_animation);
			}
			lists.Add (recipeAnimation);
			lists.Add (itemsAnimation_1);
			lists.Add (itemsAnimation_2);
			lists.Add (itemsAnimation_3);
			lists.Add (directAnimation);

			// Wraps to step 0 after avatarCount + 4 steps.
			if (this.testAnimationIndex >= this.TestAnimationThreshHold_2)
				this.testAnimationIndex = 0;
			
			int testIndex = 0;

			if (this.testAnimationIndex < this.TestAnimationThreshHold_1) {
				testIndex = this.testAnimationIndex + 1;
				List<int> aniIDs = lists [testIndex];
				for (index = 0; index < aniIDs.Count; index++) {
					int aniID = aniIDs [index];
					IAvatarAnimation aniObj = avatarAnimationList.GetAnimationByID (aniIDs[index]);
					List<int> posForbiddenPairs = posForbidDic.GetForbiddenPosition ( aniIDs[index], user.myPageData.currentBGID).GetForbiddenPos();
					view.SetAvatarAnimationTest (avatarsID [index], null, aniObj, posForbiddenPairs, 0, 0);
				}
			} else {
				testIndex = this.testAnimationIndex - this.TestAnimationThreshHold_1;
				for (index = 0; index < lists.Count; index++) {
					List<int> aniIDs = lists [index];
					if (index >= aniIDs.Count) {
						break;
					}
					int resultIndex = (testIndex + index) % aniIDs.Count;
					int aniID = aniIDs [resultIndex];
					IAvatarAnimation aniObj = avatarAnimationList.GetAnimationByID (aniID);
					List<int> posForbiddenPairs = posForbidDic.GetForbiddenPosition ( aniID, user.myPageData.currentBGID).GetForbiddenPos();
					view.SetAvatarAnimationTest (avatarsID [resultIndex], null, aniObj, posForbiddenPairs, 0, 0);
				}
			}

			this.testAnimationIndex++;
		}




		private List<string> GetAllItems4Show(List<int> items){
			List<string> items_return = new List<string> (); 
			for (int i = 0; i < items.Count; i++) {
				items_return.Add (avatarItemDic.GetAvatarItemByID (items [i]).icon_name);
			}

			return items_return;
		}

		/// <summary>
		/// Returns (items, recipe) for one avatar from the items it owns. A recipe matching those
		/// items gives the recipe's item IDs. Otherwise one owned item is chosen at random (the
		/// upper bound is exclusive, so the index is 0 to Count-1) and the recipe is null. No owned
		/// items gives an empty list and a null recipe. Callers test for the null recipe to choose
		/// between recipe and item handling.
		/// </summary>
		private KeyValuePair<List<int> , IMP_RecipeWeight> GetRecipeAndItems(int avatar_id ){

			List<int> items_got = user.myPageData.GetAvatatItems (avatar_id);
			if (items_got != null && items_got.Count > 0) {

				var result = reciepDic.GetRecipeByAvatarID (avatar_id, items_got);
				if (result != null) {
					List<int> ids = result.GetItemIDs();
					AddToExcludeItems (ids);
					return new KeyValuePair<List<int> , IMP_RecipeWeight> (ids , result);
				} else {
					List<int> tmp_list = new List<int> ();
					int index = UnityEngine.Random.Range (0, items_got.Count);
					int itemID = items_got [index];
					tmp_list.Add (itemID);
					AddToExcludeItems (tmp_list);
					return new KeyValuePair<List<int> , IMP_RecipeWeight> (tmp_list , null);
				}

			}
			return new KeyValuePair<List<int>, IMP_RecipeWeight> (new List<int>() , null);
		}


		/// <summary>
		/// Changes only avatars already in the map. The sum is clamped to 0 to 100: 90 + 25 gives
		/// 100, and 10 - 30 gives 0.
		/// </summary>
		private void AddItemPercent(int avatar_id , int percent,Dictionary<int,int> avatar_percent_map){
			if (avatar_percent_map.ContainsKey (avatar_id)) {
				int value = avatar_percent_map [avatar_id];
				value += percent;
				if (value > 100) {
					value = 100;
				}
				if (value < 0) {
					value = 0;
				}

				avatar_percent_map [avatar_id] = value;
			}
		}


		public void onBack(){
			managedViewEvent.Dispatch ("!Cancel");
		}
		/// <summary>
		/// Commits the background chosen in the view and recomputes leanAvatarIDs from the selected
		/// items. That has a random part, so two saves can differ. It then forgets the shown
		/// avatars so the next OnShow picks a fresh set, and saves.
		/// </summary>
		public void onSave(){
			user.myPageData.currentBGID = view.currentBgID;
			user.myPageData.leanAvatarIDs.Clear ();

			user.myPageData.leanAvatarIDs = GetLeanAvatarID (user.myPageData.selectItems);

			user.myPageData.SetLastShowAvatars(null);
			saveuser.Dispatch (true);
		}
		public void onRecipe(){
			managedViewEvent.Dispatch ("!ShowMypageRecipe");
		}
		public void onShare(SocialType type){
			audioService.Play (AudioId.NeutralButton, true);
			managedViewEvent.Dispatch (_screenId+"!ShowMypageShare");
		}
		public void OnResumeDrag()
		{
			view.ResumeDrag();
		}
		/// <summary>
		/// Does nothing until a save has stored at least one preferred type. The talk lines are
		/// filled before the view is told to show the tantou.
		/// </summary>
		public void onTantou(){
			if (user.myPageData.leanAvatarIDs.Count > 0) {
				AddTantouTalk ();
				view.SetTantou (user.myPageData.leanAvatarIDs);
			}
		}

		private void AddTantouTalk(){
			view.tantouTalk.Clear ();

            string temp = localizationService.GetText("mypage_tantou_talk2");
			view.tantouTalk.Add (temp);
            temp = localizationService.GetText("mypage_tantou_talk3");
			view.tantouTalk.Add (temp);
            temp = localizationService.GetText("mypage_tantou_talk4");
			view.tantouTalk.Add (temp);
            temp = localizationService.GetText("mypage_tantou_talk5");
			view.tantouTalk.Add (temp);
		}

		/// <summary>
		/// Fills the shared confirm context with state 0, where the reward notices use 1, and opens
		/// the common dialog. Confirming runs GiveUpRecipeAward.
		/// </summary>
		public void onConfirmRecipeAward(){
			this.commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
			this.commonConfirmContext.descLabel = localizationService.GetText("UI_mypage_modifyconfirm");
			this.commonConfirmContext.titleLabel = localizationService.GetText("code_Msg");
			this.commonConfirmContext.callback = GiveUpRecipeAward;
			this.commonConfirmContext.state = 0;
			managedViewEvent.Dispatch ("!ShowCommonView");
		}

		public void GiveUpRecipeAward(){
			view.GiveUpAward ();
		}
		/// <summary>
		/// Only refreshes the item list for the background being viewed. currentBGID is committed
		/// later, in onSave, from view.currentBgID.
		/// </summary>
		private void onChangeBg(int bg){
			user.myPageData.SetItemsOfBg (bg, user.gachaData.GetAllItems ());
			var items =  user.myPageData.GetItemsOfbg (bg);
			view.allItemsOfBg =  avatarItemDic.GetAvatarGotItems(items);
		}

		/// <summary>
		/// Pays the recipe's prize. Coins go through HandleCoin and are synced with "MypageR" plus
		/// the reward ID, and energy is added directly; other reward types grant nothing here.
		/// Setting the reward state makes SetAnimation pass recipe ID 0 from then on. The user is
		/// saved and the UI refreshed before the notice dialog opens.
		/// </summary>
		public void OnClickRecipeAnimation(int recipeID){
			IMP_RecipeWeight recipe = reciepDic.GetRecipeByID (recipeID);

			IReward reward = rewardDic.GetItemByID (recipe.prize_id);

			if (reward.type == RewardType.Coin) {
				pitaya.syncEcnomicLaw ( user.HandleCoin (0, 0, reward.num), "MypageR"+reward.id);
			} else if (reward.type == RewardType.Energy) {
				user.energy += reward.num;
			}
				

			user.myPageData.SetRecipeRewardState (true);
			this.saveUser.Dispatch (true);		
			updateUI.Dispatch ();

			this.commonConfirmContext.Reset ();
			int num = reward.num;
			reward.desc = localizationService.GetText(reward.desc_key);
			string desc = string.Format (reward.desc, num.ToString ());
			this.commonConfirmContext.descLabel = localizationService.GetText("mypage_reward_des");
			this.commonConfirmContext.titleLabel = localizationService.GetText("mypage_reward_title");
			this.commonConfirmContext.icon = reward.icon;
			this.commonConfirmContext.num = reward.num;
			this.commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
			this.commonConfirmContext.state = 1;
			managedViewEvent.Dispatch ("!ShowCommonView");
		}

		/// <summary>
		/// The stored reward is cleared before it is checked, so a second click reads 0 and
		/// returns. Only positive IDs pay out, through the same coin or energy path as recipe
		/// rewards.
		/// </summary>
		private void OnClickAvatarReward(int avatarID){
			if (avatarID > 0) {
				int item_id = user.myPageData.GetRewardID (avatarID);

				user.myPageData.SetRewardID (avatarID, 0);

				//0 means already get reward
				if (item_id <= 0)
					return;
				IReward reward = rewardDic.GetItemByID (item_id);
				if (reward.type == RewardType.Coin) {
					pitaya.syncEcnomicLaw ( user.HandleCoin (0, 0, reward.num), "MypageR"+reward.id);
				} else if (reward.type == RewardType.Energy) {
					user.energy += reward.num;
				}
				this.saveUser.Dispatch (true);		
				updateUI.Dispatch ();

				this.commonConfirmContext.Reset ();
				int num = reward.num;
				reward.desc = localizationService.GetText(reward.desc_key);
				string desc = string.Format (reward.desc, num.ToString ());
				this.commonConfirmContext.descLabel = localizationService.GetText("mypage_reward_des");
				this.commonConfirmContext.titleLabel = localizationService.GetText("mypage_reward_title");
				this.commonConfirmContext.icon = reward.icon;
				this.commonConfirmContext.num = reward.num;
				this.commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
				this.commonConfirmContext.state = 1;
				managedViewEvent.Dispatch ("!ShowCommonView");
			}
		}

		private void onResetData(){
			user.myPageData.ResetMypageTipData ();
		}

		private void OnGacha(){
			audioService.Play (AudioId.NeutralButton, true);
			managedViewEvent.Dispatch (_screenId + "!ShowGacha");
		}
	}
}
