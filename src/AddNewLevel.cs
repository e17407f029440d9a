/*
 * A command built on NewLevelBase that receives an injected index, settings, game config and
 * colors when it runs.
 */
using strange.extensions.command.impl;


using UnityEngine;

namespace Alsanor.Hex4 {
	public class AddNewLevel : NewLevelBase { 

		[Inject]
		public int index { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public IGameConfig gameConfig { get; set; }

		[Inject]
		public IColors colors { get; set; }

		public override void Execute() {
		}

	}

}
