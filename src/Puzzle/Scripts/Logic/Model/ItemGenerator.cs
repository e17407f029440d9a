/*
 * Holds one brush category: name, Unity key, sprite id and brush types.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class BrushCategory
	{
		public string name;
		public KeyCode key;
		public string spriteId;
		public int startIndex = 1;
		public BrushData[] types;
		
	}
}
