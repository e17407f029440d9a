/*
 * Shows one recipe animation. The show signal stores the avatar ID, items and animation, and
 * OnShow later passes them to the view. The signal must therefore be dispatched before the screen
 * opens, which MypageRecipeMediator does. Cancel plays a sound and closes the screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class MypageRecipeAniMediator:ManagedMediator<IMypageRecipeAniView>
	{
		[Inject]
		public IUser user{ get; set; }

		[Inject]
		public ShowMypageRecipeAniSignal recipeAni{ get; set; }
		private int avatarID { get; set; }
		private List<int> items{ get; set; }
		private IAvatarAnimation animation{ get; set; }

		protected override void WireUp ()
		{
			view.onCancel+=OnCancel;
			recipeAni.AddListener (OnRecipeAni);
		}

		protected override void TearDown ()
		{
			view.onCancel-=OnCancel;
			recipeAni.RemoveListener (OnRecipeAni);
		}

		public void OnRecipeAni(int param_avatarID,List<int> param_items , IAvatarAnimation param_animation){
			this.avatarID = param_avatarID;
			this.items = param_items;
			this.animation = param_animation;
		}

		/// <summary>
		/// Skipped when the view is already active, so the stored animation is added once per
		/// opening.
		/// </summary>
		protected override void OnShow(){
			if (((WireableView)view).gameObject.activeSelf) {
				return;
			}
			audioService.Play (AudioId.MenuAppearance, true);
			view.AddAnimation (avatarID , items, animation);

			base.OnShow ();
		}

		protected override void OnHide ()
		{
			base.OnHide ();
		}
		private void OnCancel(){
			audioService.Play (AudioId.NeutralButton, true);
			managedViewEvent.Dispatch ("!Cancel");
		}
	}
}
