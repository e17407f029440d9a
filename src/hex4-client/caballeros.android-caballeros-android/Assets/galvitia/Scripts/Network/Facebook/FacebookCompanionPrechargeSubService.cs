/*
 * Keeps the helper friends for each level as comma-separated Facebook id strings inside
 * LevelHelper entries of the list shared with FacebookService. An entry is created the first time
 * a level gets a helper. GetHelperForLevel maps those ids back to FacebookUser objects found among
 * the users playing the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Hex4
{
	public class FacebookCompanionPrechargeSubService : FacebookSubService
	{
		public FacebookCompanionPrechargeSubService (FacebookService facebookService) : base(facebookService)
		{
		}

		public List<LevelHelper> levelHelpers {
			get { 
				return _facebookService.levelHelpers;
			}
		}

		public override void Update (float currentTime)
		{
		}

		public void AddHelper (int levelIndex, string facebookId)
		{
			LevelHelper helper = GetLevelHelper (levelIndex);

			if (helper == null) {			
				helper = new LevelHelper ();	
				helper.levelIndex = levelIndex;
				levelHelpers.Add (helper);
			}

			// A level stops accepting ids once its helper count reaches five.
			if (helper.Count () < 5) {
				if (helper.users.Length > 0) {
					helper.users += ",";
				}
				if (!helper.users.Contains (facebookId)) { 
					helper.users += facebookId;
				}
			}

		}

		private LevelHelper GetLevelHelper (int levelIndex)
		{
			foreach (LevelHelper h in levelHelpers) {
				if (h.levelIndex == levelIndex) {
					return h;
				}
			}				
			return null;
		}

		public List<FacebookUser> GetHelperForLevel (int levelIndex)
		{
			var helpUsers = new List<FacebookUser> ();
			var lvlHelper = GetLevelHelper (levelIndex);
			if (lvlHelper != null) {
				var ids = lvlHelper.UserList ();
				helpUsers = new List<FacebookUser> (ids.Count);
				// The result follows the stored id order; ids with no matching playing user are
				// dropped, and an id matching several entries is added once per match.
				foreach (var id in ids) {
					for (int i = 0; i < _facebookService.usersPlayingGame.Count; i++) {
						if (_facebookService.usersPlayingGame [i].facebookId == id) {
							helpUsers.Add (_facebookService.usersPlayingGame [i]);
						}
					}
				}
			}	
			return helpUsers;
		}
	}
}
