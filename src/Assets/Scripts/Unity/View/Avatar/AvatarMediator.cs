/*
 * Mediates an avatar selection screen. WireUp subscribes to the view's events and takes one-shot
 * hand-off values from uiState. Each RefreshView then rebuilds the shown avatar, its mini
 * character, items, buffs, tabs and scroll list from the user's avatar data and several lookup
 * dictionaries. RefreshAvatar is the central routine, and tab changes and scroll selections call
 * back into it or into RefreshAvatarTab and RefreshAvatarScroll. The fields currentSelectAvatarID,
 * recommdnAvatarID, getNewAvatar and getNewItem carry state between these calls. OnFight writes
 * the selection into the user's data, saves it, dispatches update signals and a screen event to
 * leave.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{

	/// <summary>
	/// Localized texts are written into shared definition objects (skill detail, mini character
	/// story, theme name) before they reach the view, so those objects are changed in place on
	/// every refresh.
	/// </summary>
	public class AvatarMediator : ManagedMediator<IAvatarView>
	{
		const string UI_EVENT_SHOW_AVATAR = "!ShowAvatar";
		[Inject]
		public IUser user { get; set; }

		[Inject]
		public ManagedViewEventSignal managedViewEvent{ get; set; }
		[Inject]
		public ICharacterInfoList characterInfoList{ get; set; }
		[Inject]
		public IMiniCharDic miniCharDic{ get; set; }
		[Inject]
		public IAvatarItemDic avatarItemDic{ get; set; }
		[Inject]
		public ISkillDic skillDic{ get; set; }
		[Inject]
		public IBuffDic buffDic{ get; set; }
		[Inject]
		public SaveUserSignal saveUser{ get; set; }
		[Inject]
		public ILocalizationService localizationService{ get; set; }

		[Inject]
		public UpdateGachaDataSignal updateGachaData { get; set; }

		[Inject]
		public IAvatarAnimationList avatarAnimations{ get; set; }

		[Inject]
		public IThemeLevelList themeList { get; set; }
		[Inject]
		public IUnlockConfigList unlockConfig { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public IUIState uiState { get; set; }

		[Inject]
		public UpdateFightAvatarSignal updateFightAvatarSignal { get; set; }

		[Inject]
		public UpdateAvatarProfileSignal updateAvatarProfileSignal { get; set; }

		[Inject]
		public IActivityConfig activityConfig { get; set; }

		const float BASE = 10000f;
		/// <summary>
		/// Set in RefreshAvatarScroll to the type of the avatar whose list is being shown.
		/// </summary>
		int currentShowAvatarType = 0;
		/// <summary>
		/// Avatar picked on this screen. RefreshView starts it at the current fight avatar, and
		/// OnFight saves it only when it is greater than zero.
		/// </summary>
		int currentSelectAvatarID = 0;
		/// <summary>
		/// Taken from uiState in WireUp and reset to 0 in OnHide. Its type is passed to the view as
		/// the recommended avatar type.
		/// </summary>
		int recommdnAvatarID = 0;
		bool isCancel = true;
		/// <summary>
		/// Avatar ID read from uiState on each RefreshView to mark a newly obtained avatar. It is
		/// reset to 0 when the player opens that avatar's tab.
		/// </summary>
		int getNewAvatar = 0;
		/// <summary>
		/// Item ID taken from uiState.gachaState in WireUp, passed to the detail view, and zeroed
		/// in OnHide.
		/// </summary>
		int getNewItem = 0;

		/// <summary>
		/// Every subscription here is removed one for one in TearDown. After requesting gacha data,
		/// the recommendation and new-item values are taken from uiState and reset there, so a
		/// later opening does not see them again.
		/// </summary>
		protected override void WireUp ()
		{
			view.onFight += OnFight;
			view.onCancel += OnCancel;
			view.onRefreshShowAvatar += OnRefreshShowAvatar;
			view.onGacha += OnGacha;
			view.onGetMiniChar += OnGetMiniChar;
			view.onTabChange += OnTabChange;
			view.onApplicationQuit += OnApplicationQuit;
			view.onGetScoreUp += GetScoreUp;
			updateGachaData.Dispatch ();
			CheckRecommandAvatarID ();
			CheckNewItem ();


		
		}

		protected override void OnEsc ()
		{
			base.OnEsc ();
			view.OnEsc ();
		}

		protected override void TearDown ()
		{
			view.onFight -= OnFight;
			view.onCancel -= OnCancel;
			view.onRefreshShowAvatar -= OnRefreshShowAvatar;
			view.onGacha -= OnGacha;
			view.onGetMiniChar -= OnGetMiniChar;
			view.onTabChange -= OnTabChange;
			view.onApplicationQuit -= OnApplicationQuit;
			view.onGetScoreUp -= GetScoreUp;

		}

		/// <summary>
		/// Resets the per-visit hand-off values. getNewAvatar is left alone because RefreshView
		/// reads it from uiState again.
		/// </summary>
		protected override void OnHide ()
		{
			recommdnAvatarID = 0;
			isCancel = true;
			getNewItem = 0;

			base.OnHide ();
		}

		/// <summary>
		/// While a loading screen instance exists, the view is hidden and nothing is rebuilt.
		/// Otherwise the screen opens on the current fight avatar with the scroll list rebuilt.
		/// </summary>
		public override void RefreshView ()
		{
			if (LoadingHandler.CurrentInstance != null) {
				view.HideWhenLoading ();
				return;
			}
			CheckNewAvatar ();
			view.ShowAfterLoading ();

			audioService.Play (AudioId.MenuAppearance, true);
			currentSelectAvatarID = user.avatarData.currentFightAvatarID;
			RefreshAvatar (currentSelectAvatarID, true);
			view.UnlockEntry (unlockConfig, user.maxLevelIndex);


		
		}

		/// <summary>
		/// Rebuilds the detail panel for avatarID. With refreshAvatars true, an ID whose
		/// GetAvatarType matches the fight avatar's type is swapped for the fight avatar, and the
		/// scroll list is rebuilt as well.
		/// </summary>
		void RefreshAvatar (int avatarID, bool refreshAvatars = false)
		{
			if (refreshAvatars) {
				int showMenuAvatarType = user.avatarData.GetAvatarType (user.avatarData.currentFightAvatarID);
				int showAvatarType = user.avatarData.GetAvatarType (avatarID);
				if (showAvatarType == showMenuAvatarType) {
					avatarID = user.avatarData.currentFightAvatarID;
				}
			}

			IAvatarAnimation currentAvatarAnimation;
		
			int avatarType = user.avatarData.GetAvatarType (avatarID);
			ICharacterInfo showAvatar = characterInfoList.GetCharacterByID (avatarID);
		
			//main skill
			ISkill avatarSkill = skillDic.getSkillByID (showAvatar.default_skill);
			// The localized detail is stored on the shared skill object, so every later reader of
			// this skill sees the same string.
			avatarSkill.detail = localizationService.GetText (avatarSkill.detailKey);
		
			SetAvatarThemeName (showAvatar);
		
			//avatar items
			List<int> avatarItems = user.avatarData.GetItemIDOfAvatar (avatarID);
		
			//mini char
			bool isMiniGot = user.miniLevelData.isMapMiniGot (showAvatar.miniChar);
			IMiniChar miniCharForAvatar = miniCharDic.getMiniCharByID (showAvatar.miniChar);
			miniCharForAvatar.story_desc = localizationService.GetText (miniCharForAvatar.story_key);
			ISkill miniSkill = skillDic.getSkillByID (miniCharForAvatar.skill_id);
			miniSkill.detail = localizationService.GetText (miniSkill.detailKey);
			view.RefreshMiniAvatar (miniCharForAvatar, miniSkill, isMiniGot);
		
			string titleText = localizationService.GetText ("avatar_miniko_tip_title", new object[] { miniCharForAvatar.minichar_name});
			string contentText = localizationService.GetText ("avatar_miniko_tip_desc");
			view.SetMiniAnimation (miniCharForAvatar.id, isMiniGot);
		
			List<IBuff> buffList = new List<IBuff> ();
			// One buff is added per item state in the same order, so buffList[i] belongs to
			// itemStates[i].
			List<KeyValuePair<IAvatarItem, bool>> itemStates = avatarItemDic.GetAvatarItemState (showAvatar, avatarItems);

			for (int i = 0; i < itemStates.Count; i++) {
				KeyValuePair<IAvatarItem, bool> item = itemStates [i];
				IBuff buff = buffDic.getBuffById (item.Key.skill_id);
				buffList.Add (buff);
			}
		
			// The mini character's skill replaces the avatar's default skill once that mini is
			// collected.
			ISkill mainSkill = isMiniGot ? miniSkill : avatarSkill;

			view.RefreshShowAvatarDetail (showAvatar, mainSkill, itemStates, localizationService, getNewItem, isMiniGot, buffList);

			// The mini ID passed to the animation lookup is 0 when the mini is collected and the
			// avatar's miniChar when it is not.
			if (isMiniGot) {
				currentAvatarAnimation = avatarAnimations.GetAnimationOfType (avatarID, avatarItems, 0, "idle");
			} else {
				currentAvatarAnimation = avatarAnimations.GetAnimationOfType (avatarID, avatarItems, showAvatar.miniChar, "idle");
			}

			List<int> allItems = showAvatar.getItemsID ();
			int miniCharID = user.miniLevelData.GetMiniIDByAvatar (showAvatar);
			// The final flag is true only when the mini is collected and the user owns as many
			// items as the avatar defines.
			if (isMiniGot && allItems.Count == avatarItems.Count) {
				view.RefreshShowAvatar (showAvatar, avatarItems, miniCharID, currentAvatarAnimation, true);
			} else {
				view.RefreshShowAvatar (showAvatar, avatarItems, miniCharID, currentAvatarAnimation, false);
			}

		

		
			RefreshRecommondAvatar (avatarType);
			RefreshAvatarTab (avatarType);

			if (refreshAvatars) {
				RefreshAvatarScroll (showAvatar);
			}

			//set score up
			avatarItems = user.avatarData.GetItemIDOfAvatar (avatarID);
			// Only owned items count. Each total is the plain sum over every buff of every owned
			// item; for example, buffs with (score, skill, speed) of (5,0,2) and (3,1,0) give 8, 1
			// and 2, and 11 overall.
			List<IAvatarItem> avatarItemGots = avatarItemDic.GetAvatarGotItems (avatarItems);
			IBuff buffItem = null;
			int score = 0;
			int scoreSkillScore = 0;
			int scoreSkillSkill = 0;
			int scoreSkillSpeed = 0;

			for (int i = 0; i < avatarItemGots.Count; i++) {
				List<int> buffList1 = avatarItemGots [i].GetBuffList ();
				for (int j = 0; j < buffList1.Count; j++) {
					buffItem = buffDic.getBuffById (buffList1 [j]);
					scoreSkillScore += buffItem.score_up;
					scoreSkillSkill += buffItem.skill_up;
					scoreSkillSpeed += buffItem.speed_up;
				}
			}

			score = scoreSkillScore + scoreSkillSkill + scoreSkillSpeed;

			// After the totals, the name key is built from the ID rounded down to a multiple of
			// 1000 by integer division, so ID 2034 looks up sumikko_name_2000.
			view.SetScoreUp (score, scoreSkillScore, scoreSkillSkill, scoreSkillSpeed);

			//set avatar name
			view.SetAvatarName (localizationService.GetText ("sumikko_name_" + ((avatarID / 1000) * 1000).ToString ()), showAvatar.themeName);
		}

		/// <summary>
		/// When no recommendation was handed over, recommdnAvatarID is 0 and the type passed is
		/// whatever GetAvatarType returns for 0.
		/// </summary>
		void RefreshRecommondAvatar (int avatarType)
		{
			int recommondAvatarType = user.avatarData.GetAvatarType (recommdnAvatarID);
			view.RefreshRecommandAvatarView (avatarType, recommondAvatarType);
		}

		/// <summary>
		/// The tab bar always lists five fixed character entries in this order: bear, dragon,
		/// penguin, pig, cat. Types come from the avatars the user has through items or collected
		/// minis. The active tab and the tab holding a newly obtained avatar are then flagged.
		/// </summary>
		void RefreshAvatarTab (int avatarType)
		{
			List<ICharacterInfo> avatarList = new List<ICharacterInfo> ();
			var tempCharInfo = characterInfoList.GetCharacterByID (CharacterConstants.CHARACTER_TYPE_ID_BEAR);
			avatarList.Add (tempCharInfo);
			tempCharInfo = characterInfoList.GetCharacterByID (CharacterConstants.CHARACTER_TYPE_ID_DRAGON);
			avatarList.Add (tempCharInfo);
			tempCharInfo = characterInfoList.GetCharacterByID (CharacterConstants.CHARACTER_TYPE_ID_PENGUIN);
			avatarList.Add (tempCharInfo);
			tempCharInfo = characterInfoList.GetCharacterByID (CharacterConstants.CHARACTER_TYPE_ID_PIG);
			avatarList.Add (tempCharInfo);
			tempCharInfo = characterInfoList.GetCharacterByID (CharacterConstants.CHARACTER_TYPE_ID_CAT);
			avatarList.Add (tempCharInfo);

			List<int> allAvatarID = user.avatarData.GetAllAvatarIDByItem ();
			List<int> miniCharID = user.miniLevelData.GetAllMini ();

			List<int> allAvatars = characterInfoList.GetAllAvatarID (allAvatarID, miniCharID);
			List<int> avatarTypes = characterInfoList.GetAvatarTypes (allAvatars);

			view.RefreshAvatarTabBar (avatarType, avatarList, avatarTypes);

			int currentAvatarType = user.avatarData.GetAvatarType (currentSelectAvatarID);
			view.RefreshAvatarTabBarActive (currentAvatarType, avatarType);

			int newAvatarType = user.avatarData.GetAvatarType (getNewAvatar);
			view.RefreshAvatarTabBarNew (newAvatarType);
		}

		/// <summary>
		/// Lists every avatar of the same type as avatar. For each one it gathers owned items, an
		/// idle animation and a 1/0 state for whether its mini is collected, with the states in the
		/// same order as avatars. The skill passed along is avatar's default skill.
		/// </summary>
		void RefreshAvatarScroll (ICharacterInfo avatar)
		{
			ISkill skill = skillDic.getSkillByID (avatar.default_skill);
			List<int> avatarStates = new List<int> ();
			Dictionary<int,List<IAvatarItem>> avatarItems = new Dictionary<int, List<IAvatarItem>> ();
			Dictionary<int,IAvatarAnimation> avatarAnimationDict = new Dictionary<int, IAvatarAnimation> ();

			currentShowAvatarType = user.avatarData.GetAvatarType (avatar.id);

			//current type
			List<int> avatarsOfType = user.avatarData.GetAvatarIDOfType (avatar.id);
			List<int> miniList = user.miniLevelData.GetAllMini ();

			List<KeyValuePair<ICharacterInfo,bool>> avatars = characterInfoList.GetAvatarMapOfType (avatarsOfType, miniList, avatar.id);

			//get avatar animations and items
			for (int i = 0; i < avatars.Count; i++) {
				KeyValuePair<ICharacterInfo,bool> pairs = avatars [i];
				ICharacterInfo tmpAvatar = pairs.Key;
				int avatarID = tmpAvatar.id;
				List<int> tmpAvatarItem = user.avatarData.GetItemIDOfAvatar (avatarID);
				int miniID = user.miniLevelData.GetMiniIDByAvatar (tmpAvatar);
				List<IAvatarItem> itemList = avatarItemDic.GetAvatarGotItems (tmpAvatarItem);
				avatarItems [avatarID] = itemList;

				IAvatarAnimation animation = avatarAnimations.GetAnimationOfType (avatarID, tmpAvatarItem, miniID, "idle");
				avatarAnimationDict [avatarID] = animation;

				bool miniCharGot = user.miniLevelData.isMapMiniGot (tmpAvatar.miniChar);
				avatarStates.Add (miniCharGot ? 1 : 0);
			}

			// A second pass localizes each listed avatar's default skill detail and theme name,
			// changing the shared info objects before the view reads them.
			for (int i = 0; i < avatars.Count; i++) {
				ICharacterInfo tmpAvatar = avatars [i].Key;
				ISkill defaultSkill = skillDic.getSkillByID (tmpAvatar.default_skill);
				defaultSkill.detail = localizationService.GetText (defaultSkill.detailKey);
				SetAvatarThemeName (tmpAvatar);
			}
			view.RefreshAvatars (avatars, avatarItems, avatarAnimationDict, currentSelectAvatarID, skill, avatarStates);
		}

		/// <summary>
		/// The localized theme name is stored on both the theme object and the character info. A
		/// character's themeName is only set after this call.
		/// </summary>
		void SetAvatarThemeName(ICharacterInfo avatarInfo){
			IThemeLevel showAvatarThemeLevel = themeList.getThemeByID (avatarInfo.themeID);
			showAvatarThemeLevel.themeName = localizationService.GetText (showAvatarThemeLevel.themeName_key);
			avatarInfo.themeName = showAvatarThemeLevel.themeName;
		}

		bool IsMiniCharAvaliable (ICharacterInfo showAvatar, List<KeyValuePair<IAvatarItem, bool>> itemState)
		{
			return true;


		}

		void OnCancel ()
		{		
			managedViewEvent.Dispatch ("!Cancel");
		}

		/// <summary>
		/// Opening the tab that holds the newly obtained avatar clears that marker locally and in
		/// uiState, where it becomes -1. The scroll then shows the type's auto_got_avatar_id, and
		/// currentSelectAvatarID stays as it was.
		/// </summary>
		public void OnTabChange (int avatarType)
		{
			audioService.Play (AudioId.NeutralButtonReal, true);
			int avatarID = characterInfoList.GetCharacterByID (avatarType).auto_got_avatar_id;
			int getNewType = user.avatarData.GetAvatarType (getNewAvatar);
			if (getNewType == avatarType) {
				getNewAvatar = 0;
				uiState.avatarState.getNewAvatarID = -1;
			}
			ICharacterInfo showAvatar = characterInfoList.GetCharacterByID (avatarID);
			RefreshAvatarTab (avatarType);
			RefreshAvatarScroll (showAvatar);

		}

		public void OnApplicationQuit(){
			OnCancel ();
		}

		/// <summary>
		/// Every call dispatches the fight avatar signals, even when nothing new was chosen. With a
		/// pending event level above 0 whose activity binds levels to avatars, the screen closes
		/// only if the fight avatar's type matches that level's avatar; otherwise it goes to the
		/// event world map. The pending level index is cleared in every case.
		/// </summary>
		public void OnFight ()
		{
			if (currentSelectAvatarID > 0) {
				user.avatarData.currentFightAvatarID = currentSelectAvatarID;
				saveUser.Dispatch (true);
			}
			updateFightAvatarSignal.Dispatch (user.avatarData.currentFightAvatarID);
			updateAvatarProfileSignal.Dispatch (user.avatarData.currentFightAvatarID);

			if (uiState.avatarState.currentLevelIndex > 0 && LevelType.IsEventLevel (uiState.avatarState.currentLevelIndex) && activityConfig.levelBindToAvatar) {
				int ava = activityConfig.GetAvatarByLevel (uiState.avatarState.currentLevelIndex);
				int avatarType = user.avatarData.GetAvatarType (user.avatarData.currentFightAvatarID);
				if (ava == avatarType) {
					managedViewEvent.Dispatch ("!Cancel");
				} else {
					managedViewEvent.Dispatch ("!ShowEventWorldMap");
				}


			} else {
				managedViewEvent.Dispatch ("!Cancel");
			}
			uiState.avatarState.currentLevelIndex = 0;

		}

		public void OnGacha ()
		{
			// This event name is prefixed with the screen ID, unlike the other events dispatched
			// here.
			managedViewEvent.Dispatch (_screenId + "!ShowGacha");
		}

		/// <summary>
		/// A selection from the scroll list updates only the detail panel, without the type swap or
		/// scroll rebuild done on open.
		/// </summary>
		public void OnRefreshShowAvatar (int avatarID)
		{
			currentSelectAvatarID = avatarID;
			RefreshAvatar (avatarID);
		}

		public void OnGetMiniChar (IMiniChar miniChar)
		{

		}

		/// <summary>
		/// Resets the values in uiState to 0 and true after reading them, so a recommendation
		/// applies to a single opening.
		/// </summary>
		void CheckRecommandAvatarID ()
		{
			recommdnAvatarID = uiState.avatarState.recommandAvatarID;
			isCancel = uiState.avatarState.isCancel;
			uiState.avatarState.recommandAvatarID = 0;
			uiState.avatarState.isCancel = true;
		}

		/// <summary>
		/// The ID is left in uiState here; only OnTabChange clears it.
		/// </summary>
		void CheckNewAvatar ()
		{
			getNewAvatar = uiState.avatarState.getNewAvatarID;
		}

		void CheckNewItem ()
		{
			getNewItem = uiState.gachaState.newItemID;
			uiState.gachaState.newItemID = 0;
		}

		/// <summary>
		/// Fills the caller's list with one item's buff sums as [score, skill, speed]. For an
		/// unknown item ID it returns without touching the list, so the list keeps its earlier
		/// contents.
		/// </summary>
		void GetScoreUp (int itemID, List<int> scoreUp)
		{
			IAvatarItem avatarItemByID = avatarItemDic.GetAvatarItemByID (itemID);

			if (avatarItemByID == null) {
				return;
			}

			IBuff buffItem = null;
			int score = 0;
			int scoreSkillScore = 0;
			int scoreSkillSkill = 0;
			int scoreSkillSpeed = 0;

			List<int> buffList1 = avatarItemByID.GetBuffList ();
			for (int j = 0; j < buffList1.Count; j++) {
				buffItem = buffDic.getBuffById (buffList1 [j]);
				scoreSkillScore += buffItem.score_up;
				scoreSkillSkill += buffItem.skill_up;
				scoreSkillSpeed += buffItem.speed_up;
			}

			scoreUp.Clear ();

			scoreUp.Add (scoreSkillScore);
			scoreUp.Add (scoreSkillSkill);
			scoreUp.Add (scoreSkillSpeed);
		}

	}
}
