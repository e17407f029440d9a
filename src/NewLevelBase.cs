/*
 * Gives level commands the injected level list and a helper that produces an id no listed level
 * already uses.
 */
using System;
using System.Collections.Generic;

using strange.extensions.command.impl;


using UnityEngine;

namespace Alsanor.Hex4 {
	public class NewLevelBase : Command {

		[Inject]
		public ILevelList levelList { get; set; }

		protected string CreateNewLevelId () {
			var existingIds = new List<string> ();
			for (int i = 0, count = levelList.levels.Count; i < count; ++i) {
				var level = levelList.levels [i];
				existingIds.Add (level.id);
			}

			string levelId = string.Empty;
			// Format N gives 32 hex digits without hyphens; a new id is drawn only if that one
			// already exists.
			do {
				levelId = Guid.NewGuid().ToString("N");
			} while (existingIds.Contains (levelId));

			return levelId;
		}

	}

}
