/*
 * The my page view: a background on which avatars are shown with selected items. Its mediator sets
 * the background, item limit and lists, thumbnails and tantou avatars, and starts avatar or
 * special animations with forbidden positions, a recipe id and a reward; the view raises back,
 * save, share, recipe, tantou, background change, recipe animation, avatar reward, reset, gacha
 * and test events.
 */
using System;
using System.Collections.Generic;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public interface IMypageView : IWireableView
	{
		event Action onBack;
		event Action onSave;
		event Action<SocialType> onShare;
		event Action onRecipe;
		event Action onTantou;
		event Action<int> onChangeBg;
		event Action<int> onClickRecipeAnimation;
		event Action<int> onClickAvatarReward;
		event Action onResetData;
		event Action onGacha;
		event Action onTestAnimation;
		int item_upper_limit { get; set; }
		List<int> selectItems { get; set; }
		List<IAvatarItem> allItemsOfBg { get; set; }
		List<KeyValuePair<int,string>> bgThums { get; set; }
		Dictionary<int, string> last_avatar_pos_map { get; }
		List<string> tantouTalk { get; }
		int currentBgID { get; set; }
		int newBg { get; set; }
		int newItem { get; set; }
		bool isShowAvatar { get; set; }
		void SetBg(string bg_name);
		void SetSpecialAnimation(IAvatarAnimation animation, List<int> forbiddenPos);
		void SetAvatarAnimation(int avatar_id, List<int> items, IAvatarAnimation animation, List<int> forbiddenPos, int recipeID, int reward);
		/// <summary>
		/// A test variant taking exactly SetAvatarAnimation's parameters.
		/// </summary>
		void SetAvatarAnimationTest(int avatar_id, List<int> items, IAvatarAnimation animation, List<int> forbiddenPos, int recipeID, int reward);
		void ArrangeItems(List<int> items);
		void ResumeDrag();
		void SetTantou(List<int> avatar_ids);
		void GiveUpAward();
		void ClearItems();
		void ClearTantouAvatar();
	}
}
