/*
 * Holds the game's levels as a list kept sorted by levelNum, plus a dictionary keyed by number for
 * special levels. Update rebuilds both from the server's content object, UpdateLevelUnit adds to
 * them without clearing, and SetLevel inserts or replaces a single level. The level property
 * resolves currentLevelIndex against the list below 999 and against the dictionary at 999 and
 * above. Serialize writes levels back under zero-padded keys and renumbers ordinary levels along
 * the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Alsanor.Foundation.Json;

using UnityEngine;
using MovesCount = System.Int32;

namespace Alsanor.Hex4
{
    public class LevelList:IUpdateable,ILevelList
	{
        /// <summary>
        /// Threshold at which the level property switches from list position to dictionary lookup.
        /// </summary>
        public const int SPECIAL_LEVEL_START = 999;
        /// <summary>
        /// JSON key for a level's position; Update uses it as the dictionary key and Serialize
        /// writes it back.
        /// </summary>
        public const string POSITION_KEY = "n";


        private Dictionary<int,ILevel> levelDic = new Dictionary<int,ILevel>();
        private List<ILevel> _levels = new List<ILevel>();
        /// <summary>
        /// Matches by levelNum rather than by reference; returns -1 when no level has that number.
        /// </summary>
        private int GetIndex(ILevel levelData)
        {
            for (int index = 0; index < _levels.Count; index++)
            {
                ILevel l = _levels[index];
                if (l.levelNum == levelData.levelNum)
                {
                    return index;
                }
            }
            return -1;
        }
        public void SetLevel(ILevel levelData)
        {
            int index = GetIndex(levelData);
            if (index < 0)
            {
                _levels.Add(levelData);
            }
            else
            {
                _levels[index] = levelData;
            }
            // Keyed by levelNum minus one, so level 1000 is stored under 999.
            levelDic[levelData.levelNum-1] = levelData;
            _levels.Sort((ILevel a,ILevel b)=>{return a.levelNum.CompareTo(b.levelNum);});
        }

		[Inject]
		public ISettings settings{ get;set; }
        [Inject]
        public IColors colors { get; set; }
        [Inject]
        public IGameConfig gameConfig { get; set; }
        public int currentLevelIndex
        { get; set; }

        public int currentChallengeID 
        { get; set; }

        public int currentChallengeMapID 
        { get; set; }

        public System.Collections.Generic.List<int> serialLevelLevels 
        { get; set; }
        public bool isInEventMap 
        { get; set; }
        public int initTreasureBoxCount
        { get; set; }
        public Dictionary<int,LongChallengeLevelView> longchallengeOpenedLevelIDs
        { get; set; }

		public IList<ILevel> levels
		{
			get
			{
				return _levels.AsReadOnly();
			}
		}
        /// <summary>
        /// Below 999 the index is a list position and must be under the list count. At 999 and
        /// above it is a dictionary key. A missing key logs an error and returns null.
        /// </summary>
        public ILevel level
        {
            get
            {
                if (currentLevelIndex< LevelList.SPECIAL_LEVEL_START)
                {
                    return _levels[currentLevelIndex];
                }
                else if (((System.Collections.Generic.Dictionary<int,ILevel>)levelDic).ContainsKey(currentLevelIndex))
                {
                    return levelDic[currentLevelIndex];
                }
                else
                {
                    Debug.LogError("get level error: not find currentLevelIndex="+currentLevelIndex);
                    return null;
                }
            }
        }
        public void UpdateLevelUnit(JSONNode data)
        {
            JSONObject content = data.GetDictionary(ServerKeys.content);
            foreach(string key in content.Keys)
            {
                JSONNode levelData = content[key];
                ILevel l = new Level(settings,gameConfig,colors);
                l.Update(levelData);
                _levels.Add(l);
                int levelNum = levelData.GetInt(LevelList.POSITION_KEY);
               // The dictionary key comes from "n", not levelNum; a repeated "n" overwrites the
               // earlier dictionary entry while the list keeps both levels.
               levelDic[levelNum] = l;
            }                
            _levels.Sort((ILevel a, ILevel b) => { return a.levelNum.CompareTo(b.levelNum); });
        }

		public void Update(JSONNode data)
		{
			_levels.Clear ();
            levelDic.Clear();

            JSONObject content = data.GetDictionary(ServerKeys.content);
            // Created only when missing and never cleared here, so its entries survive reloads.
            if (ExtensionUtility.IsNull(longchallengeOpenedLevelIDs))
            {
                longchallengeOpenedLevelIDs = new Dictionary<int,LongChallengeLevelView>();
            }
            foreach(string key in content.Keys)
            {
                JSONNode levelData = content[key];

                ILevel l = new Level(settings,gameConfig,colors);
                l.Update(levelData);
                _levels.Add(l);
                int levelNum = levelData.GetInt(LevelList.POSITION_KEY);
               levelDic[levelNum] = l;
            }
            _levels.Sort((ILevel a,ILevel b)=>{return a.levelNum.CompareTo(b.levelNum);});
		}

		/// <summary>
		/// Removes the level from the list only; its dictionary entry stays.
		/// </summary>
		public void Delete(int index)
		{
			_levels.RemoveAt (index);
		}

		/// <summary>
		/// Swaps levelNum with the level at index+steps and moves the level there. A target outside
		/// the list logs a warning and returns index unchanged.
		/// </summary>
		public int MoveBy(int index,int steps)
		{
			int maxIndex = _levels.Count-1;
			int nextIndex = index + steps;
			ILevel currentLevel = _levels[index];
			
			if (nextIndex < 0 || nextIndex >= _levels.Count)
			{
				Debug.LogWarning ("out of levels count range ! nextIndex="+nextIndex);
				return index;
			}
			ILevel nextLevel = _levels[nextIndex];
			// swap positions
			int pos = currentLevel.levelNum;
			currentLevel.levelNum = nextLevel.levelNum;
			nextLevel.levelNum =pos;
			
			if (steps < 0)
			{
				if (nextIndex >= 0)
				{
					_levels.RemoveAt(index);
					_levels.Insert(nextIndex,currentLevel);
				}
			}
			else if (steps > 0 )
			{
				// Example: [A,B,C,D] with index 0 and steps 1 removes A, giving [B,C,D], then
				// inserts it at 1, giving [B,A,C,D].
				if (nextIndex < maxIndex)
				{
					_levels.RemoveAt(index);
					_levels.Insert(nextIndex,currentLevel);
				}
				else if (nextIndex == maxIndex)
				{
					_levels.RemoveAt(index);
					_levels.Add(currentLevel);
				}
			}
			
			nextIndex = Mathf.Max(0,nextIndex);
			nextIndex = Mathf.Min(maxIndex,nextIndex);
			return nextIndex;
		}

		public IDictionary<string,object> Serialize ()
		{
			Dictionary<string,object> data = new Dictionary<string, object>();
			data[ServerKeys.content] = GetLevelData();
			return data;
		}
		

		//////////////////////////////////////////
		// PRIVATE

		// Get sorted Levels with indizes as keys
		private IDictionary<string,object> GetLevelData ()
		{
            // Zero-padded "0000" string keys sort in numeric order for numbers up to four digits.
            SortedDictionary<string,object> data = new SortedDictionary<string, object>();
			for (int i=0,count = _levels.Count;i<count;i++)
			{
                ILevel level = _levels[i];
                int tempLevelNum = level.levelNum;
                // Levels numbered 1000 or more keep their levelNum and are written under levelNum
                // minus one. Example: 1003 gives key "1002" and "n" 1002, the same key that Update
                // and SetLevel store it under.
                if (tempLevelNum >= 1000)
                {
                    tempLevelNum = tempLevelNum - 1;
                    IDictionary<string,object> levelSerializedData = level.Serialize ();
                    levelSerializedData[POSITION_KEY] = tempLevelNum;
                    data[tempLevelNum.ToString("0000")] = levelSerializedData;
                    Debug.LogError("xxxxxxx "+tempLevelNum);
                    continue;
                }
                // Ordinary levels are renumbered from 1 by position, which changes the live
                // objects. Example: the third level gets levelNum 3, "n" 2 and key "0002".
                level.levelNum = i+1;

                IDictionary<string,object> serializedData = level.Serialize ();
                serializedData[POSITION_KEY] = i;
				data[i.ToString("0000")] = serializedData;
			}
			
			return data;
		}
	}
}
