using strange.extensions.command.impl;


using UnityEngine;

namespace Alsanor.Hex4 {
	public class CloneLevel : NewLevelBase { 

		[Inject]
		public int index { get; set; }

		public override void Execute() {
			// a copy of the level under a new id, as the level after it
			ILevel level = levelList.levels[index];
			ILevel clone = level.Clone();
			// A fresh id keeps the clone from colliding with its source level.
			clone.id = CreateNewLevelId();
			clone.levelNum = level.levelNum + 1;
			levelList.SetLevel(clone);
		}

	}

}
