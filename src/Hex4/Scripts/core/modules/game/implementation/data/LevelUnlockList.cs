/*
 * Holds level unlock entries, rebuilt in JSON order from the "content" array on each Update.
 * GetLevelUnlockConfig scans them linearly and returns the first entry whose levelNO equals the
 * level, or null; an entry that repeats a level number is never returned.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class LevelUnlockList : IUpdateable, ILevelUnlockList
	{
		private List<ILevelUnlock> _levelUnlocks = new List<ILevelUnlock> ();

		public LevelUnlockList ()
		{
		}

		public IList<ILevelUnlock> levelUnlocks{
			get{ return _levelUnlocks;}
		}

		public void Update (JSONNode data)
		{
			levelUnlocks.Clear ();
			var unlocks = data.GetCollection ("content");
			foreach (JSONNode unlock in unlocks) {
				ILevelUnlock config = new LevelUnlock ();
				config.Update (unlock);
				levelUnlocks.Add (config);
			}
		}

		public ILevelUnlock GetLevelUnlockConfig (int level)
		{
			ILevelUnlock unlock = null;
			for (int i = 0; i < levelUnlocks.Count; i++) {
				unlock = levelUnlocks [i];
				if (unlock.levelNO == level) {
					return unlock;
				}
			}

			return null;
		}
	}
}
