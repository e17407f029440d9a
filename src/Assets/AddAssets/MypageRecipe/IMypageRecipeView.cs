/*
 * The contract between the my page recipe view and its mediator: AddRecipe lists recipes, events
 * report cancel, recipe click and gacha.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMypageRecipeView : IWireableView
	{
		int clickRecipeID { get; set; }
		event Action onCancel;
		event Action onClickRecipe;
		event Action onGacha;
		void AddRecipe(int recipeID, List<string> itemIcons, bool isRecipOK, int avatarID, List<int> items, int miniID, IAvatarAnimation animation, string desc);
		void Reposition();
	}
}
