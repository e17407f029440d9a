/*
 * Keeps a selected avatar ID and steps through the user's avatars of the same type in ascending ID
 * order. The previous and next buttons are enabled only where a neighbour exists. Theme names are
 * copied from the theme list onto character info, and a helper checks whether every item state of
 * an avatar is complete.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{

	public class AvatarDetailMediator : ManagedMediator<IAvatarDetailView>
	{
		
		[Inject]
		public IUser user { get; set; }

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
		public IAvatarAnimationList avatarAnimations{ get; set; }
		[Inject]
		public IThemeLevelList themeList { get; set; }

		int currentSelectAvatarID = 0;
		void RefreshAvatar (int avatarID, bool refreshAvatars = false)
		{
				

		}

		/// <summary>
		/// Copies themeName as it is on the theme object, without looking up a localized text
		/// first.
		/// </summary>
		void SetAvatarThemeName(ICharacterInfo avatarInfo){
			IThemeLevel showAvatarThemeLevel = themeList.getThemeByID (avatarInfo.themeID);
			avatarInfo.themeName = showAvatarThemeLevel.themeName;
		}

		/// <summary>
		/// Returns true only for a non-empty list whose every Value is true; null, empty and any
		/// incomplete item all give false.
		/// </summary>
		bool IsMiniCharAvaliable (ICharacterInfo showAvatar, List<KeyValuePair<IAvatarItem, bool>> itemState)
		{
			//no items or item count is 0
			if (itemState == null || itemState.Count == 0) {
				return false;
			}
				
			//not all is finished.
			for (int i = 0; i < itemState.Count; i++) {
				if (!itemState [i].Value) {
					return false;
				}
			}

			return true;
				
			
		}

		void OnCancel ()
		{
			audioService.Play (AudioId.NeutralButton, true);
			managedViewEvent.Dispatch ("!Cancel");
		}
	
		void OnPre(){
			int avatarType = user.avatarData.GetAvatarType (currentSelectAvatarID);
			int neiborAvatar = GetNeiborAvatar(currentSelectAvatarID, -1);
			if (neiborAvatar > 0) {
				RefreshAvatar (neiborAvatar, true);
				currentSelectAvatarID = neiborAvatar;
				RefreshBtns ();
			}
		}

		void OnNext(){
			int avatarType = user.avatarData.GetAvatarType (currentSelectAvatarID);
			int neiborAvatar = GetNeiborAvatar(currentSelectAvatarID, 1);
			if (neiborAvatar > 0) {
				currentSelectAvatarID = neiborAvatar;
				RefreshAvatar (neiborAvatar, true);
				RefreshBtns ();
			}
		}

		/// <summary>
		/// A button is shown only when GetNeiborAvatar returns a positive ID in its direction.
		/// </summary>
		void RefreshBtns(){
			bool preIn = false;
			bool nextIn = false;
			int neiborAvatarPre = GetNeiborAvatar (currentSelectAvatarID, -1);
			int neiborAvatarNext = GetNeiborAvatar (currentSelectAvatarID, 1);
			if (neiborAvatarPre > 0) {
				preIn = true;
			}
			if (neiborAvatarNext > 0) {
				nextIn = true;
			}

			view.RefreshBtns (preIn, nextIn);
		}

		/// <summary>
		/// Returns the ID before or after avatarID among its type's IDs sorted ascending, or -1 at
		/// either end or when direction is 0. For IDs 1001, 1002, 1005 and avatarID 1002, direction
		/// 1 gives 1005 and -1 gives 1001. If avatarID is absent, IndexOf gives -1, so direction 1
		/// returns the first ID and -1 returns -1.
		/// </summary>
		int GetNeiborAvatar(int avatarID, int direction){
			int ret = -1;
			List<int> avatarTypes = user.avatarData.GetAvatarIDOfType (avatarID);
			avatarTypes.Sort ();
			int selectIndex = avatarTypes.IndexOf (avatarID);
			if (direction>0) {
				selectIndex++;
				if(selectIndex < avatarTypes.Count){
					return avatarTypes [selectIndex];
				}
			}else if(direction<0){
				selectIndex -= 1;
				if (selectIndex >= 0) {
					return avatarTypes [selectIndex];
				}
			}
			return ret;
		}

		void SetAvatarID (int avatarID)
		{
			currentSelectAvatarID = avatarID;
		}

	}
}
