/*
 * The level editor's brush state: whether it is active, the chosen category and the brush within
 * it, and the keys bound to categories.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface ILevelEditor
	{
		bool isActive { get; set; }
		int categoryIndex { get; set; }
		BrushCategory brushCategory { get; }
		IList<BrushCategory> brushCategories { get; }
		int brushIndex { get; set; }
		int selectedIndex { get; set; }
		BrushData currentBrush { get; }
		IList<KeyCode> GetCategoryKeys();
	}
}
