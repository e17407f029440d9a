/*
 * Movement components: a single Moving step holding start grid cell, target, timing and easing
 * (QuadEaseIn by default); a FIFO MovingQueue of later steps; and an item's screen position.
 */
using Entitas;
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
	public class Moving : Hex4Component {
		public int startX { get; set; }
		public int startY { get; set; }
		public int targetIndex { get; set; }
		public float duration { get; set; }
		public float elapsed { get; set; }
		public float delay { get; set; }
		public EquationDelegate equation = Equations.QuadEaseIn;
	}

	public class MovingQueue : Hex4Component {
		public MovingQueue() {
			queue = new Queue<Moving>();
		}
		public Queue<Moving> queue{ get; set; }

	}

	public class ScreenPosition : Hex4Component {
		public float x { get; set; }
		public float y { get; set; }
	}

}
