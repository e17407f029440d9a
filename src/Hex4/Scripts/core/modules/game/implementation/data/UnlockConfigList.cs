/*
 * Sorts unlock configs from the "content" array into groups by id range. Ids below 200 go into a
 * level-keyed map and ids 200 to 299 into a corner dictionary; ids 300 to 399 go into an avatar
 * dictionary, and ids of 400 and above go into none of them. The corner and avatar dictionaries
 * are sorted by level. Every config's id is also mapped to its level for GetUnlockLevel, which
 * returns 0 for an unknown type.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class UnlockConfigList : IUpdateable, IUnlockConfigList {
		private Dictionary<int, int> _unlockDic = new Dictionary<int, int> ();
		private Dictionary<int, IUnlockConfig> _unlockMap = new Dictionary<int, IUnlockConfig> ();

		private IDictionary<int, IUnlockConfig> _unlockCornerDic= new SortedDictionary<int, IUnlockConfig>();
		private IDictionary<int, IUnlockConfig> _unlockAvatarDic= new SortedDictionary<int, IUnlockConfig>();

		public UnlockConfigList ()
		{
		}
		
		public IDictionary<int, IUnlockConfig> unlockCornerDic {
			get {
				return _unlockCornerDic;
			}
		}
		
		public IDictionary<int, IUnlockConfig> unlockAvatarDic {
			get {
				return _unlockAvatarDic;
			}
		}

		public int GetUnlockLevel (UnlockEntryType type)
		{
			int id = (int)type;
			if (_unlockDic.ContainsKey (id)) {
				return _unlockDic [id];
			} 
			return 0;
		}

		public IUnlockConfig GetUnlockConfig (int level)
		{
			if (_unlockMap.ContainsKey (level)) {
				return _unlockMap [level];
			}
			return null;
		}

		public void Update (JSONNode data)
		{
			// Only _unlockMap is cleared here. The corner, avatar and id dictionaries keep entries
			// from earlier Updates, and a repeated key overwrites its old entry.
			_unlockMap.Clear ();

			var unlockData = data.GetCollection ("content");
			foreach (var node in unlockData) {
				IUnlockConfig config = new UnlockConfig ();
				config.Update (node);

				// For example, id 150 with level 5 is stored in _unlockMap[5] and id 250 in the
				// corner dictionary; a later config with the same level and range replaces the
				// earlier one.
				if (config.id < 200) {
					_unlockMap [config.levelNO] = config;
				} else if(config.id < 300)
				{
					_unlockCornerDic[config.levelNO] = config;
				}
				else if(config.id < 400)
				{
					_unlockAvatarDic[config.levelNO] = config;
				}

				_unlockDic [config.id] = config.levelNO;
			}
		}
	}
}
