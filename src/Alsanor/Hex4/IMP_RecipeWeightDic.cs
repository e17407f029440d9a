/*
 * Finds recipes by id, by avatar id with an item list, or all of one background.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMP_RecipeWeightDic : IUpdateable
	{
		IMP_RecipeWeight GetRecipeByID(int id);
		IMP_RecipeWeight GetRecipeByAvatarID(int avatar_id, List<int> items);
		List<IMP_RecipeWeight> GetRecipesOfBG(int bg);
	}
}
