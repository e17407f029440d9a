using strange.extensions.command.impl;


using UnityEngine;

namespace Alsanor.Hex4 {
	public class CloneLevel : NewLevelBase { 

		[Inject]
		public int index { get; set; }

		public override void Execute() {
		}

	}

}
