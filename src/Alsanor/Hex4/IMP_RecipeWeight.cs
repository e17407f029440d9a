/*
 * A recipe entry: avatar, background, animation and prize ids, a weight, a description and its
 * item ids.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMP_RecipeWeight : IUpdateable
	{
		int recipe_id { get; }
		int avatar_id { get; }
		int bg { get; }
		int aninamtion_id { get; }
		int recipe_weight { get; }
		int prize_id { get; }
		string desc { get; }
		List<int> GetItemIDs();
	}
}
