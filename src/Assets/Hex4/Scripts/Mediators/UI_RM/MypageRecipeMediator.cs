/*
 * Lists the recipes of the current background with their item icons and an idle animation for each
 * recipe avatar's type. A recipe counts as acquired only when all its items are owned for that
 * background, and icons of missing items get a "!" prefix. Clicking a recipe sends its avatar,
 * items and animation to the animation screen before opening it. Cancelling first resumes dragging
 * on the my-page screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4{
	
	public class MypageRecipeMediator:ManagedMediator<IMypageRecipeView>{
		
		[Inject]
		public IUser user{ get; set; }
		[Inject]
		public IMP_RecipeWeightDic mpRecipeDic{ get; set; }

		[Inject]
		public IAvatarItemDic avatarItemDic{ get; set; }
		[Inject]
		public ICharacterInfoList avatarDic{ get; set; }

		[Inject]
		public IAvatarAnimationList avatarAnimations{ get; set; }

			
		[Inject]
		public ResumeMypageDragSignal resumeMyPageDrag{ get; set; }

		[Inject]
		public ShowMypageRecipeAniSignal showRecipeAni{ get; set; }

		protected override void WireUp ()
		{
			view.onCancel+=OnCancel;
			view.onClickRecipe += OnClickRecipe;
			view.onGacha += OnGacha;
		}

		protected override void TearDown(){
			view.onCancel-=OnCancel;
			view.onClickRecipe -= OnClickRecipe;
			view.onGacha -= OnGacha;
		}

		protected override void OnShow(){
			if (((WireableView)view).gameObject.activeSelf) {
				return;
			}
			audioService.Play(AudioId.MenuAppearance, true);

			base.OnShow ();
		}

		public override void RefreshView ()
		{
			int bg_id = user.myPageData.currentBGID;
			var items =  user.myPageData.GetItemsOfbg (bg_id);
			// Adds one view entry per recipe of the background, then repositions the list once all
			// entries are in.
			var reciepes = mpRecipeDic.GetRecipesOfBG (bg_id);
			for (int i = 0; i < reciepes.Count; i++) {
				IMP_RecipeWeight reciep = reciepes [i];
				var result = GetRecipeItems (reciep, items);
				ICharacterInfo avatar = avatarDic.GetCharacterByID (reciep.avatar_id);
				IAvatarAnimation avanimation = null;
				int avatarType = user.avatarData.GetAvatarType(reciep.avatar_id);
				avanimation = avatarAnimations.GetAnimationOfType (avatarType,new List<int>(), 0, "idle");
				view.AddRecipe (reciep.recipe_id, result.Value, result.Key, avatarType ,new List<int>() , 0, avanimation, reciep.desc);
			}
			view.Reposition ();
		}


		/// <summary>
		/// For example, recipe items {1, 2} with only item 1 owned give (false, [icon of 1, "!" +
		/// icon of 2]). A recipe with no items gives (true, []).
		/// </summary>
		private KeyValuePair<bool , List<string>> GetRecipeItems(IMP_RecipeWeight recipe ,List<int> itemsOfBg ){
			List<string> items = new List<string> ();
			bool ifAquired = true;

			List<int> itemsID = recipe.GetItemIDs ();
			for (int i = 0; i < itemsID.Count; i++) {
				int itemID = itemsID [i];
				IAvatarItem item = avatarItemDic.GetAvatarItemByID (itemID);
				if (itemsOfBg.Contains (itemID) == false) {
					ifAquired = false;
					items.Add ("!" + item.icon_name);
				} else {
					items.Add (item.icon_name);
				}
			}
			return new KeyValuePair<bool, List<string>> (ifAquired, items);
		}
		private void OnCancel(){
			//unlock drag
			resumeMyPageDrag.Dispatch();

			audioService.Play (AudioId.NeutralButton, true);
			managedViewEvent.Dispatch ("!Cancel");
		}

		private void OnClickRecipe(){
			

			// Relies on the view setting clickRecipeID before it raises onClickRecipe. The signal
			// is dispatched before the screen opens, so MypageRecipeAniMediator already holds the
			// data when its OnShow runs.
			var recipe = mpRecipeDic.GetRecipeByID (view.clickRecipeID);
			var translateObj = avatarAnimations.GetAnimationByID (recipe.aninamtion_id);
			showRecipeAni.Dispatch (recipe.avatar_id , recipe.GetItemIDs() , translateObj);

			audioService.Play (AudioId.NeutralButton, true);
			managedViewEvent.Dispatch ("!ShowRecipeAni");
		}

		private void OnGacha(){
			audioService.Play (AudioId.NeutralButton, true);
			managedViewEvent.Dispatch (_screenId + "!ShowGacha");
		}
	}
}
