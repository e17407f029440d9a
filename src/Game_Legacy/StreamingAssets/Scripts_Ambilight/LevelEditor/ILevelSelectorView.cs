using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	// Picks a level by typing its number (the level editor).
	public interface ILevelSelectorView : IWireableView
	{
		// the keys the view reports
		HashSet<KeyCode> levelKeys { set; }
		event Action<KeyCode> onLevelKey;
	}
}
