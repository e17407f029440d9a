/*
 * Shows the result popup after a mini-game. RefreshView plays the get sound and, when a current
 * mini id is set, looks up the mini, its linked avatar, the recipe weight for that avatar and its
 * item ids, and the recipe's animation. It then hands the animation, the mini's icon, the
 * localized skill text and the mini's detail to the view. The cancel and avatar buttons play the
 * button sound and dispatch "!Cancel" or "!ShowAvatar".
 */
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MiniResultMediator : ManagedMediator<IMiniResultView>
    {
        public MiniResultMediator ()
        {
        }

		[Inject]
		public IUser user { get; set;}

		[Inject]
		public IMP_RecipeWeightDic mp_recipe_dic { get; set;}

		[Inject]
		public ICharacterInfoList avatar_dic { get; set;}

		[Inject]
		public IAvatarAnimationList avatarAnimations { get; set;}

        [Inject]
        public IMiniCharDic miniChars {get; set;}

		[Inject]
		public SaveUserSignal saveUser { get; set;}

        protected override void WireUp ()
        {
            view.onCancel += OnCancel;
			view.onAvatar += OnAvatar;
        }

        protected override void TearDown ()
        {
            view.onCancel -= OnCancel;
			view.onAvatar -= OnAvatar;
        }

        private void OnCancel ()
        {
            audioService.Play (AudioId.NeutralButton, true);
            managedViewEvent.Dispatch ("!Cancel");
        }

		private void OnAvatar() {
			audioService.Play (AudioId.NeutralButton, true);

            int avatarLevel = user.miniLevelData.currentMiniID;
            int avatarID = avatar_dic.GetCharacterByMiniID(avatarLevel).id;
            managedViewEvent.Dispatch ("!ShowAvatar");
		}

		public override void RefreshView ()
		{
			audioService.Play (AudioId.MinikkoGet, true);
			int miniID = user.miniLevelData.currentMiniID;
			// A negative currentMiniID means there is no mini; the sound has already played, but
			// the view is not filled.
			if (miniID < 0) {
				return;
			}


			IMiniChar miniChar = miniChars.getMiniCharByID(miniID);

			ICharacterInfo avatarInfoData = avatar_dic.GetCharacterByMiniID (miniID);


			// The recipe is chosen by avatar id together with the avatar's item ids, and its
			// aninamtion_id then selects the animation.
			IMP_RecipeWeight recipe=mp_recipe_dic.GetRecipeByAvatarID(avatarInfoData.id,avatarInfoData.getItemsID());
            IAvatarAnimation animation = avatarAnimations.GetAnimationByID(recipe.aninamtion_id);


            view.AddAnimation(avatarInfoData.id, avatarInfoData.getItemsID(), animation);
            // The "miniresult_skill" text is formatted with the mini's name.
            string miniStr= localizationService.GetText("miniresult_skill",miniChar.minichar_name);
            view.SetMiniData(miniChar.icon,miniStr, miniChar.detail);
		}
    }
}
