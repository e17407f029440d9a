/*
 * Stores a player's level progress. Normal and event levels use per-level score lists, while
 * treasure, special-event, long-challenge and serial levels use dictionaries. GetScore routes a
 * level number to the right store through LevelType checks. Only the two score lists are exported
 * for network sync, and UpdateNetwork merges that export with incoming data through
 * UserDataMergeHandler. The Ensure methods grow the lists and raise isMaxLevelNew whenever they
 * add a slot.
 */
using System.Linq;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class UserBase
	{
		public const string LEVEL_SCORES = "levelScores";
		public const string EVENT_LEVEL_SCORES = "eventLevelScores";

		public UserBase ()
		{
			levelScores = new List<int> ();
			eventLevelScores = new List<int> ();
		}
		/// <summary>
		/// The number of normal-level entries rather than the highest index, so a list of 5 scores
		/// gives 5.
		/// </summary>
		public int maxLevelIndex {
			get {
				return levelScores.Count;
			}
		}
		public bool isMaxLevelNew {
			get;
			set;
		}

		public List<int> levelScores {
			get;
			set;
		}

		/// <summary>
		/// 活动关卡数据->手动操作
		/// </summary>
		public List<int> eventLevelScores {
			get;
			set;
		}

		public int lastScoreCount {
			get;
			set;
		}

		/// <summary>
		/// 活动上次手动数量
		/// </summary>
		public int lastEventScoreCount {
			get;
			set;
		}

		/// <summary>
		/// Pads levelScores with defaultValue until index levelNum exists. For example, levelNum 4
		/// on a list of 2 adds 3 entries and sets isMaxLevelNew.
		/// </summary>
		protected void EnsureScoreEntry (int levelNum, int defaultValue = 0)
		{
			while (levelScores.Count < levelNum + 1) {
				isMaxLevelNew = true;
				levelScores.Add (defaultValue);
			}
		}

		/// <summary>
		/// Keeps only improvements, storing the score and returning true only when it beats the old
		/// one. A first positive score on a slot also sets isMaxLevelNew. From old 0, a new 300 is
		/// stored and flagged; from old 300, a new 200 returns false.
		/// </summary>
		public bool SetEventScore (int levelNum, int score)
		{
			EnsureEventScoreEntry (levelNum,0);
			var oldScore = GetEventScore (levelNum);
			var value = oldScore < score;
			if (value) {
				eventLevelScores [levelNum] = score;
				if (oldScore <= 0) {
					isMaxLevelNew = true;
				}
			}
			return value;
		}

		protected void EnsureEventScoreEntry (int levelNum, int defaultValue = 0)
		{
			while (eventLevelScores.Count < levelNum + 1) {
				isMaxLevelNew = true;
				eventLevelScores.Add (defaultValue);
			}
		}

		public int GetEventScore (int levelNum)
		{
			return levelNum >= eventLevelScores.Count ? 0 : eventLevelScores [levelNum];
		}

		/// <summary>
		/// Exports the current local scores and passes them as the local side of the merge. The
		/// merged node is returned, and no local field is updated here.
		/// </summary>
		public virtual JSONNode UpdateNetwork(JSONNode data){
			var remote = ExportToNetwork ();
			data = this.MergeData (remote, data);
			return data;
		}

		/// <summary>
		/// Merges the data.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="localData">本地数据.</param>
		/// <param name="data">环境数据（远端数据）</param>
		private JSONNode MergeData(JSONNode localData, JSONNode data)
        {
            UserDataMergeHandler handler = new UserDataMergeHandler();
			return handler.MergeDictionaries(localData, data);
		}

		
		/// <summary>
		/// Exports only levelScores and eventLevelScores; the dictionary-based level data is left
		/// out.
		/// </summary>
		public virtual JSONNode ExportToNetwork(){

			JSONNode data = JSON.Factory.CreateObjectAsNode();

			data.Add(LEVEL_SCORES, levelScores);

			data.Add (EVENT_LEVEL_SCORES,eventLevelScores);

			return data;
		}

        #region treasure level

        public Dictionary<int, int> treasureLevelStars { get; set; }
        public Dictionary<int, int> treasureLevelscore { get; set; }

        #endregion

        #region eventSpecial level

        public Dictionary<int, int> eventSpecialLevelStars { get; set; }
        public Dictionary<int, int> eventSpecialLevelscore { get; set; }

        #endregion

        #region event challenge level
        public Dictionary<int, int> eventLongChallengeLevelStars { get; set; }
        public Dictionary<int, int> eventLongChallengeLevelScore { get; set; }
        #endregion

        #region serial level
        public Dictionary<string, Dictionary<int, bool>> serialLevelState { get; set; }

        #endregion

        //logic score
        public int GetScore(int levelNum)
        {

            // Checks run in this order and the first match wins. Event levels become list indexes
            // by subtracting EVENT_BASE_LEVEL. Serial levels always report 0, and anything
            // unmatched reads levelScores, giving 0 past its end.
            if (LevelType.IsEventLevel(levelNum))
            {
                return GetEventScore(levelNum - LevelType.EVENT_BASE_LEVEL);
            }
            else if (LevelType.IsTreasureLevel(levelNum))
            {
                return GetLevelDataBase(treasureLevelscore, levelNum);
            }
            else if (LevelType.IsEventSpecialLevel(levelNum))
            {
                return GetLevelDataBase(eventSpecialLevelscore, levelNum);
            }
            else if (LevelType.IsSerialLevel(levelNum))
            {
                return 0;
            }
            else if (LevelType.IsLongChallengeLevel(levelNum))
            {
                return GetLevelDataBase(eventLongChallengeLevelScore, levelNum);
            }
            else
            {
                return levelNum >= levelScores.Count ? 0 : levelScores[levelNum];
            }
        }

        /// <summary>
        /// A missing key gives 0, because TryGetValue sets the out value to its default.
        /// </summary>
        protected int GetLevelDataBase(Dictionary<int, int> datas, int levelNum)
        {
            int value = 0;
            datas.TryGetValue(levelNum, out value);
            return value;
        }

        /// <summary>
        /// Writes only when the new value is strictly greater, and returns whether it wrote.
        /// </summary>
        protected bool SetLevelDataBase(Dictionary<int, int> datas, int levelNum, int stars)
        {

            int oldStars = 0;
            bool ret = false;
            datas.TryGetValue(levelNum, out oldStars);
            if (stars > oldStars)
            {
                ret = true;
                datas[levelNum] = stars;
            }
            return ret;
        }

        public int GetScoreForLevel(int levelIndex)
        {
            return GetScore(levelIndex);
        }

        /// <summary>
        /// 是否有该关的分数
        /// </summary>
        /// <param name="levelIndex">Level index.</param>
        public bool HasScoreForLevel(int levelIndex)
        {
            // A stored 0 counts the same as no score.
            return GetScore(levelIndex) > 0;
        }
        
    }
}
