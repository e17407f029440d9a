/*
 * Keeps a player's mini-level scores and best stars, plus the map mini IDs that are unlocked and
 * obtained. These are converted to and from a save as JSON strings under four keys. Update
 * replaces every collection from data, and Export writes them back under the same keys. The score
 * and star maps are keyed by the decimal string of an int ID, so 7 becomes "7".
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using System;

namespace Alsanor.Hex4
{
	public class MiniLevelData 
	{
		public int currentMiniID  = -1;

		Dictionary<string, List<int>> miniLevelScores = new Dictionary<string, List<int>> ();
		Dictionary<string, int> miniLevelStars = new Dictionary<string, int> ();
		public List<int> unlockMapMiniIDs = new List<int>();
		public List<int> mapMiniGotIDs = new List<int>();
		private const string MINI_LEVEL_SCORES = "mini_level_scores";
		private const string MINI_LEVEL_STARS = "mini_level_stars";
		private const string MAP_MINI_UNLOCK_ID = "map_mini_unlock_id";
		private const string MAP_MINI_GOT_ID = "map_mini_got_id";
		public const int LEVEL_NUM = 3;

		public void Update(JSONNode data)
		{
			// Each field is a JSON string nested inside the node, so it is read with GetString and
			// deserialized separately.
			miniLevelScores = JSON.Deserialize <Dictionary<string, List<int>>>
				(data.GetString(MINI_LEVEL_SCORES));
			miniLevelStars = JSON.Deserialize <Dictionary<string, int>>
				(data.GetString(MINI_LEVEL_STARS));
			
			unlockMapMiniIDs = JSON.Deserialize <List<int>>(data.GetString(MAP_MINI_UNLOCK_ID));
			mapMiniGotIDs = JSON.Deserialize <List<int>>(data.GetString(MAP_MINI_GOT_ID));
		}
		
		public IDictionary<string, string> Export()
		{
			var result = new Dictionary<string, string>();
			
			result[MINI_LEVEL_SCORES] = JSON.Serialize(miniLevelScores);
			result[MINI_LEVEL_STARS] = JSON.Serialize(miniLevelStars);

			result[MAP_MINI_UNLOCK_ID] = JSON.Serialize(unlockMapMiniIDs);
			result[MAP_MINI_GOT_ID] = JSON.Serialize(mapMiniGotIDs);

			return result;
		}
		public bool isMapMiniGot(int miniID)
		{
			if(mapMiniGotIDs.Contains(miniID))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns avatar.miniChar only when that mini has been obtained; a null avatar or a mini
		/// not yet obtained gives 0.
		/// </summary>
		public int GetMiniIDByAvatar(ICharacterInfo avatar)
		{
			if(avatar == null)
			{
				return 0;
			}
			if(mapMiniGotIDs.Contains(avatar.miniChar))
			{
				return avatar.miniChar;
			}
			return 0;
		}
		public List<int> GetAllMini()
		{
			// A null list is replaced by an empty one and stored, so callers get the live field
			// and never null.
			if(mapMiniGotIDs == null)
			{
				mapMiniGotIDs = new List<int>();
			}
			return mapMiniGotIDs;
		}
		public void AddMapGotMiniID(int miniID)
		{
			// Duplicates are not checked, so the same ID can be added twice.
			mapMiniGotIDs.Add(miniID);
		}
		public bool IsMapMiniUnlock(int miniID)
		{
			if(unlockMapMiniIDs.Contains(miniID))
			{
				return true;
				}
			return false;
		}
		public void AddMapUnlockMiniID(int miniID)
		{
			unlockMapMiniIDs.Add(miniID);
		}
		/// <summary>
		/// Keeps the best star count: with 2 stored, a new 1 leaves 2 and a new 3 replaces it.
		/// Always returns true.
		/// </summary>
		public bool AddMiniLevelStar( int level,int star, int index = -1)
		{
			var key = level.ToString();
			if (miniLevelStars.ContainsKey(key))
			{
				int oldStar = miniLevelStars[key];
				if(star > oldStar)
				{
					miniLevelStars[key] = star;
				}
			}
			else
			{
				miniLevelStars[key] = star;
			}
			return true;
		}
		public bool AddMiniLevelScore( int miniID,int score, int index = -1)
		{
			string id = miniID.ToString();
			if (miniLevelScores.ContainsKey(id))
			{
				var scores = miniLevelScores[id];
				if(scores == null)
				{
					scores = new List<int>();
				}
				// A mini keeps at most three scores; a fourth is logged and dropped, and the
				// method still returns true.
				if(scores.Count >= 3)
				{
					UnityEngine.Debug.LogError("MiniLevelScore Count >= 3");
					return true;
				}
				// A negative index appends; otherwise Insert places the score at that index and
				// throws if the index exceeds the count.
				if(index < 0)
				{
					scores.Add(score);
				}
				else
				{
					scores.Insert(index, score);
				}
			}
			else
			{
				// The first score for an ID starts a new list.
				miniLevelScores[id] = new List<int>();
				var scores = miniLevelScores[id];
				scores.Add(score);
			}
			return true;
		}
		public List<int> GetLevelScoresByID(int id)
		{
			var key = id.ToString();
			if (miniLevelScores.ContainsKey(key))
			{
				// Returns the stored list itself, so a caller's changes alter this data; an
				// unknown ID gets a fresh empty list that is not stored.
				return miniLevelScores[key];
			}
			return new List<int>();
		}
		public int GetLevelStarByLevel(int level)
		{
			var key = level.ToString();
			if (miniLevelStars.ContainsKey(key))
			{
				return miniLevelStars[key];
			}
			return 0;
		}
		/// <summary>
		/// Membership is judged from the star map only.
		/// </summary>
		public bool HasMiniLevel(int miniLevel)
		{
			if(miniLevelStars.ContainsKey(miniLevel.ToString()))
			{
				return true;
			}
			return false;
		}
		
	}
}
