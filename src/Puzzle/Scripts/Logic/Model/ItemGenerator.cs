using strange.extensions.signal.impl;
using UnityEngine;
using GAF.Extensions;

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
