/*
 * Gathers the mutable UI state that screens share into one object. The constructor creates each
 * nested holder once, and the private setters keep those holders fixed while their contents
 * change. Most holders return to defaults through their own Reset. VictoryView builds up per-color
 * counts for a level and for a single move, and tracks the per-move maxima. SerialLevel keeps
 * level clear flags under the local date string "yyyy-MM-dd", is filled from the user model and
 * can be written back to it.
 */
using System.Collections.Generic;
using Alsanor.Services.Identity;
namespace Alsanor.Hex4
{
    public class UIState : IUIState
    {
        /// <summary>
        /// Every holder is built here and never replaced, so code that wants a fresh state calls
        /// the holder's Reset instead of assigning a new object.
        /// </summary>
        public UIState()
        {
            worldMap = new WorldMap();
            gachaState = new GachaState();
            avatarState = new AvatarState();
            identityConflictState = new IdentityConflictState();
            defeatViewState = new DefeatView();
            unlockLevel = new UnlockLevel();
            victoryView = new VictoryView();
            snsShareState = new SNSShareState();
            rankState = new RankState();
            gameState = new Game();
            popupComplete = new PopupComplete();
            serialLevel = new SerialLevel();
            rename = false;
            eventCornerLevel = 0;
        }

        public WorldMap worldMap { get; private set; }

        public GachaState gachaState { get; private set; }

        public AvatarState avatarState { get; private set; }

        public IdentityConflictState identityConflictState { get; private set; }

        public DefeatView defeatViewState { get; private set; }

        public UnlockLevel unlockLevel { get; private set; }

        public VictoryView victoryView { get; private set; }

        public SNSShareState snsShareState { get; private set; }

        public RankState rankState { get; private set; }

        public Game gameState { get; private set; }

        public PopupComplete popupComplete { get; private set; }

        public SerialLevel serialLevel { get; private set; }

        public bool rename { get; set; }

        /// <summary>
        /// state holds one of CLOSE, NEXT_LEVEL or RETRY. The constructor runs Reset, so a new
        /// instance starts at level 0 with CLOSE.
        /// </summary>
        public class UnlockLevel
        {
            public UnlockLevel()
            {
                Reset();
            }

            public int currentUnlockLevel { get; set; }

            public const int CLOSE = 0;
            public const int NEXT_LEVEL = 1;
            public const int RETRY = 2;
            public int state { get; set; }

            public void Reset()
            {
                currentUnlockLevel = 0;
                state = CLOSE;
            }
        }

        public class RankState
        {
            public RankState()
            {
                rankFriendsNum = 0;
                inviteFriendsNum = 0;
            }

            public int rankFriendsNum { get; set; }

            public int inviteFriendsNum { get; set; }


            public void Reset()
            {
                rankFriendsNum = 0;
                inviteFriendsNum = 0;
            }
        }

        /// <summary>
        /// The constructor runs Reset, so animateLevelIndex and retryLevel start at -1 rather than
        /// 0, and the flags start false.
        /// </summary>
        public class WorldMap
        {
            public WorldMap()
            {
                Reset();
            }

            public bool autoStartNextLevel { get; set; }

            public int animateLevelIndex { get; set; }

            public int retryLevel { get; set; }

            public bool unlockNewLevel { get; set; }

            public int autoNextLevel { get; set; }

            public void Reset()
            {
                autoStartNextLevel = false;
                animateLevelIndex = -1;
                retryLevel = -1;
                unlockNewLevel = false;
                autoNextLevel = 0;
            }
        }

        
        /// <summary>
        /// Has no Reset, so values stay until a caller overwrites them. isCancel starts true while
        /// the ids and the level index start at 0.
        /// </summary>
        public class AvatarState
        {
            public AvatarState()
            {
                getNewAvatarID = 0;
                recommandAvatarID = 0;
                isCancel = true;
                currentLevelIndex = 0;
            }

            public int getNewAvatarID { get; set; }

            public int recommandAvatarID { get; set; }

            public bool isCancel { get; set; }

            public int currentLevelIndex { get; set; }

        }

        public class GachaState
        {
            public GachaState()
            {
                newItemID = 0;
            }

            public int newItemID { get; set; }
        }

        /// <summary>
        /// lossReason starts at LossReasonId.None and is reset only by assigning it again.
        /// </summary>
        public class DefeatView
        {
            public LossReasonId lossReason;
            public DefeatView()
            {
                lossReason = LossReasonId.None;
            }

        }

        /// <summary>
        /// The constructor does not call Reset. A new instance relies on the field initializers,
        /// which set every score to zero and seed the color tables.
        /// </summary>
        public class VictoryView
        {
            public VictoryView()
            {
        
            }

            public float happinessScoreUpRate = 0.0f;
            public int happinessScore = 0;
            public int buffScore = 0;
            public int baseScore = 0;

            public int totalScore = 0;
            public int totalStars = 0;

            /// <summary>
            /// The three color tables are pre-seeded with the six ColorId keys Color0 to Color5.
            /// The Add methods reject any other key with a logged error. The Get methods use the
            /// dictionary indexer, so an unknown key there throws KeyNotFoundException.
            /// </summary>
            private Dictionary<ColorId, int> _getColors = new Dictionary<ColorId, int> { { ColorId.Color0, 0 }, { ColorId.Color1, 0 }, { ColorId.Color2, 0 }, { ColorId.Color3, 0 }, { ColorId.Color4, 0 }, { ColorId.Color5, 0 } };
            private Dictionary<ColorId, int> _getColorsByOneMove = new Dictionary<ColorId, int> { { ColorId.Color0, 0 }, { ColorId.Color1, 0 }, { ColorId.Color2, 0 }, { ColorId.Color3, 0 }, { ColorId.Color4, 0 }, { ColorId.Color5, 0 } };
            private Dictionary<ColorId, int> _maxGetColorsByOneMove = new Dictionary<ColorId, int> { { ColorId.Color0, 0 }, { ColorId.Color1, 0 }, { ColorId.Color2, 0 }, { ColorId.Color3, 0 }, { ColorId.Color4, 0 }, { ColorId.Color5, 0 } };
            private int _maxTotalColorsByOneMove;


            public int eventCurreyCount;

            public Dictionary<int, int> treasureBoxIDs = new Dictionary<int, int>();

            public bool isNewLevel;

            /// <summary>
            /// An ordinary method, not a constructor, so it clears the view only when something
            /// calls it. It just runs Reset.
            /// </summary>
            public void DefeatView()
            {
                Reset();
            }

            public void ClearGetColorsByOneMove()
            {
                // The keys are copied into a list first, so the loop writes through the indexer
                // instead of writing while it enumerates the dictionary's own key collection.
                var lst = new List<ColorId>(_getColorsByOneMove.Keys);
                for (int i = 0; i < lst.Count; ++i)
                {
                    _getColorsByOneMove[lst[i]] = 0;
                }
            }

            /// <summary>
            /// Zeroes both the per-color maxima and the best single-move total, so new maxima start
            /// from nothing.
            /// </summary>
            public void ClearMaxGetColorsByOneMove()
            {
                var lst = new List<ColorId>(_maxGetColorsByOneMove.Keys);
                for (int i = 0; i < lst.Count; ++i)
                {
                    _maxGetColorsByOneMove[lst[i]] = 0;
                }

                _maxTotalColorsByOneMove = 0;
            }

            void ClearGetColors()
            {
                var lst = new List<ColorId>(_getColors.Keys);
                for (int i = 0; i < lst.Count; ++i)
                {
                    _getColors[lst[i]] = 0;
                }
            }

            /// <summary>
            /// count is added without a sign check, so a negative value lowers the running total.
            /// </summary>
            public void AddColorCount(ColorId colorID, int count)
            {
                if (!_getColors.ContainsKey(colorID))
                {
                    UnityEngine.Debug.LogError("Wrong color id is " + colorID);
                    return;
                }
                int orginalColor = _getColors[colorID];
                _getColors[colorID] = orginalColor + count;
            }


            public void AddColorCountByOneMove(ColorId colorID, int count)
            {
                if (!_getColorsByOneMove.ContainsKey(colorID))
                {
                    UnityEngine.Debug.LogError("Wrong color id is " + colorID);
                    return;
                }
                int orginalColor = _getColorsByOneMove[colorID];
                _getColorsByOneMove[colorID] = orginalColor + count;
            }

            /// <summary>
            /// Folds the current per-move counts into the maxima. It does not clear the per-move
            /// counts, so ClearGetColorsByOneMove must run between moves or counts carry over.
            /// Example: per-move {Color0:3, Color1:2}, stored maxima {Color0:5, Color1:0}, best
            /// total 4. The per-color maxima become 5 and 2, and this move's sum of 5 beats 4, so
            /// the best total becomes 5, not the 7 that the per-color maxima add up to.
            /// </summary>
            public void CaculateMaxColorsByOneMove()
            {
                int totalMaxColors = 0;
                int originalMaxColors = 0;
                int nowColors = 0;

                foreach (ColorId colorID in _getColorsByOneMove.Keys)
                {
                    originalMaxColors = _maxGetColorsByOneMove[colorID];
                    nowColors = _getColorsByOneMove[colorID];

                    _maxGetColorsByOneMove[colorID] = (nowColors > originalMaxColors) ? nowColors : originalMaxColors;
                    totalMaxColors += nowColors;
                }

                _maxTotalColorsByOneMove = (totalMaxColors > _maxTotalColorsByOneMove) ? totalMaxColors : _maxTotalColorsByOneMove;
            }

            public int GetMaxColorCountByOneMove(ColorId color)
            {
                return _maxGetColorsByOneMove[color];
            }

            public int GetTotalMaxColorCountByOneMove()
            {
                return _maxTotalColorsByOneMove;
            }

            public int GetColorCount(ColorId color)
            {
                return GetCount(_getColors, color);
            }

            /// <summary>
            /// Sums the six counts through GetColorCount, so it never reads a key outside the
            /// seeded set.
            /// </summary>
            public int GetTotalColorCount()
            {
                int total = 0;
                foreach (ColorId colorID in _getColors.Keys)
                {
                    total += GetColorCount(colorID);
                }

                return total;
            }

            int GetCount<T>(IDictionary<T, int> dict, T key)
            {
                return dict[key];
            }

            /// <summary>
            /// Resets every score, the treasure box table and all three color tables, including the
            /// maxima.
            /// </summary>
            public void Reset()
            {
                totalScore = 0;
                baseScore = 0;
                happinessScore = 0;
                buffScore = 0;
                totalStars = 0;
                happinessScoreUpRate = 0.0f;
                eventCurreyCount = 0;
                isNewLevel = false;

                treasureBoxIDs.Clear();

                ClearGetColors();
                ClearGetColorsByOneMove();
                ClearMaxGetColorsByOneMove();
            }

        }

        /// <summary>
        /// Starts at 0 from the UIState constructor and has no reset of its own.
        /// </summary>
        public int eventCornerLevel { get; set; }

        /// <summary>
        /// The constructor and Reset assign the same empty values, and the result callback is
        /// dropped.
        /// </summary>
        public class SNSShareState
        {

            public string localSharePicPath;
            public string sharedesc;
            public string url;
            public int pageId;

            public System.Action<SWorker.SocialWorkerResult> onShareResult;

            public SNSShareState()
            {
                localSharePicPath = string.Empty;
                sharedesc = string.Empty;
                url = string.Empty;
                pageId = 0;
                onShareResult = null;
            }

            public void Reset()
            {
                localSharePicPath = string.Empty;
                sharedesc = string.Empty;
                url = string.Empty;
                pageId = 0;
                onShareResult = null;
            }

        }

        public class Game
        {
            public Game()
            {
                Reset();
            }

            public bool isGameInit { get; set; }

            public void Reset()
            {
                isGameInit = false;
            }
        }

        /// <summary>
        /// Has no Reset, so entries added to prefixPic stay until a caller removes them.
        /// </summary>
        public class PopupComplete
        {
            public List<string> prefixPic;
            public PopupComplete()
            {
                prefixPic = new List<string>();
            }
        }

        /// <summary>
        /// serialLevelState maps a local date key "yyyy-MM-dd" to a map from level id to a cleared
        /// flag. Every check below reads only today's key, except IsFirstSerialLevelClear.
        /// </summary>
        public class SerialLevel
        {
            public SerialLevel()
            {
                serialLevelState = new Dictionary<string, Dictionary<int, bool>>();
            }

            public Dictionary<string, Dictionary<int, bool>> serialLevelState { get; set; }

            /// <summary>
            /// Copies a date's levels from the user model only when that date is not already
            /// present. A date that is already held keeps its current entries even if the user data
            /// has more.
            /// </summary>
            public void Init()
            {
                foreach (var item in ModelInstance.Instance.user.GetSerialLevelDic().Keys)
                {
                    if (!serialLevelState.ContainsKey(item))
                    {
                        serialLevelState.Add(item, new Dictionary<int, bool>());

                        foreach (var item2 in ModelInstance.Instance.user.GetSerialLevelDic()[item].Keys)
                        {
                            if (!serialLevelState[item].ContainsKey(item2))
                            {
                                serialLevelState[item].Add(item2, ModelInstance.Instance.user.GetSerialLevelDic()[item][item2]);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Hands the live dictionary to the user model. Changes made elsewhere, such as the
            /// removals in GetSerialLevelState, reach the user only through this call.
            /// </summary>
            public void SaveToUser()
            {
                ModelInstance.Instance.user.SetSerialLevelDic(serialLevelState);
            }

            /// <summary>
            /// Picks the level to play next in a chain for today. Example with levels [10,11,12]:
            /// if today has no entry it returns 10. With {10:true} it returns 11. With {10:true,
            /// 11:false} it removes 10 and 11 from today's map and returns 10, restarting the
            /// chain. With all three true it returns 0. An empty list throws when today has no
            /// entry, and returns 0 otherwise.
            /// </summary>
            public int GetSerialLevelState(List<int> levels)
            {
                // The key comes from the local clock, so the serial state for "today" switches at
                // local midnight.
                var nowDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                Dictionary<int, bool> dayLevels;
                if (!serialLevelState.TryGetValue(nowDateTime, out dayLevels))
                {
                    return levels[0];
                }

                for (int i = 0; i < levels.Count; i++)
                {
                    if (!dayLevels.ContainsKey(levels[i]))
                    {
                        return levels[i];
                    }

                    if (!dayLevels[levels[i]])
                    {
                        for (int j = 0; j < levels.Count; j++)
                        {
                            if (dayLevels.ContainsKey(levels[j]))
                            {
                                dayLevels.Remove(levels[j]);
                            }
                        }   
                        return levels[0];
                    }
                }

                return 0;
            }

            /// <summary>
            /// Creates today's map on demand and overwrites any earlier flag for the level.
            /// </summary>
            public void SetSerialLevelData(int levelId, bool isClear)
            {
                var nowDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                if (!serialLevelState.ContainsKey(nowDateTime))
                {
                    serialLevelState.Add(nowDateTime, new Dictionary<int, bool>());
                }

                if (!serialLevelState[nowDateTime].ContainsKey(levelId))
                {
                    serialLevelState[nowDateTime].Add(levelId, isClear);
                }
                else
                {
                    serialLevelState[nowDateTime][levelId] = isClear;
                }
            }

            /// <summary>
            /// Returns false both when today has no map and when the level has no flag today.
            /// </summary>
            public bool IsSerialLevelClear(int levelID)
            {
                var nowDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                if (!serialLevelState.ContainsKey(nowDateTime))
                {
                    return false;
                }
                if (!serialLevelState[nowDateTime].ContainsKey(levelID))
                {
                    return false;
                }
                return serialLevelState[nowDateTime][levelID];
            }

            /// <summary>
            /// Ignores today's key. It returns false only if the level is flagged cleared under
            /// some other date, and true when the table is empty.
            /// </summary>
            public bool IsFirstSerialLevelClear(int levelID)
            {
                var nowDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                foreach (var item in serialLevelState)
                {
                    if (item.Key != nowDateTime)
                    {
                        if (item.Value.ContainsKey(levelID) && item.Value[levelID])
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// An empty list returns true even when today has no entry. Otherwise each level must
            /// be present and flagged true under today's key.
            /// </summary>
            public bool IsSerialLevelAllClear(List<int> levels)
            {
                var nowDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                foreach (var item in levels)
                {
                    if (!serialLevelState.ContainsKey(nowDateTime))
                    {
                        return false;
                    }
                    if (!serialLevelState[nowDateTime].ContainsKey(item))
                    {
                        return false;
                    }
                    if (!serialLevelState[nowDateTime][item])
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        /// <summary>
        /// identityConflict is null until a caller stores a conflict.
        /// </summary>
        public class IdentityConflictState
        {
            public IdentityConflictState()
            {
                identityConflict = null;
            }

            public IdentityConflict identityConflict { get; set; }
        }
    }
}
