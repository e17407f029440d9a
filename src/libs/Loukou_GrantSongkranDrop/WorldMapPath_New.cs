using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
	// One map of the world map (the prefab Map<n> that WorldMapList shows): the level nodes along its path
	// (the children of its WorldMapPathNodes, named 1 to 12 for its levels from startLevel on; a place
	// that holds no node of its own gets one made from the list's levelNode), its mini level, the friends
	// and the reward bubbles on its nodes, and the avatar when it stands on this map.
	public class WorldMapPath_New : MonoBehaviour {
		// the first level on this map (1-based, as the nodes' levelIndex)
		public int startLevel;

		public WorldMapMiniLevelView miniLevel;

		[HideInInspector]
		public WorldMapAvatar _avatar;

		[HideInInspector]
		public bool isInit = false;

		private readonly List<WorldMapLevelView_New> _levelViews = new List<WorldMapLevelView_New>();
		private readonly List<GameObject> _friends = new List<GameObject>();
		private readonly Dictionary<WorldMapLevelView_New, GameObject> _bubbles = new Dictionary<WorldMapLevelView_New, GameObject>();

		void Start() {
			Init();
		}

		void Init() {
			if(isInit) {
				return;
			}
			WorldMapList list = GetComponentInParent<WorldMapList>();
			Transform path = GetComponentInChildren<WorldMapPathNodes>(true).transform;
			for(int i = 0; i < path.childCount; i++) {
				Transform node = path.GetChild(i);
				int levelIndex = startLevel - 1 + int.Parse(node.name);
				WorldMapLevelView_New levelView = node.GetComponentInChildren<WorldMapLevelView_New>(true);
				if(levelView == null) {
					GameObject item = Instantiate(list.levelNode);
					item.transform.SetParent(node);
					levelView = item.GetComponent<WorldMapLevelView_New>();
					item.transform.localPosition = levelView.node_offset;
					item.transform.localScale = Vector3.one;
				}
				levelView.name = levelIndex.ToString();
				levelView.levelIndex = levelIndex;
				WorldMapLevelLockView lockView = levelView as WorldMapLevelLockView;
				if(lockView != null) {
					lockView.levelNum = levelIndex;
				}
				levelView.gameObject.SetActive(true);
				levelView.RefreshLevelNumber();
				_levelViews.Add(levelView);
			}
			_levelViews.Sort((a, b) => a.levelIndex.CompareTo(b.levelIndex));
			isInit = true;
		}

		WorldMapLevelView_New GetLevelNode(int levelIndex) {
			Init();
			for(int i = 0; i < _levelViews.Count; i++) {
				if(_levelViews[i].levelIndex == levelIndex) {
					return _levelViews[i];
				}
			}
			return null;
		}

		Vector3 GetNodePosition(int levelIndex) {
			WorldMapLevelView_New node = GetLevelNode(levelIndex);
			if(node == null) {
				return Vector3.zero;
			}
			return transform.InverseTransformPoint(node.transform.position);
		}

		#region levels

		// level: 0-based
		public bool isLevelInMap(int level) {
			return GetLevelNode(level + 1) != null;
		}

		// where the avatar stands: on the node of the level to play (maxLevel, 0-based); a lock node
		// there shows itself locked or unlocked by maxLockLevel (UpdateLevelProgress)
		public Vector3 GetMaxLevelNodePosition(int maxLevel, int maxLockLevel) {
			return GetNodePosition(maxLevel + 1);
		}

		// level: 0-based
		public Vector3 GetPassedLevelNodePosition(int level) {
			return GetNodePosition(level + 1);
		}

		public WorldMapLevelLockView GetLockLevelNodeByLevel(int level) {
			return GetLevelNode(level) as WorldMapLevelLockView;
		}

		// the nodes' states: the stars of the levels played (but newLevel's, which PlayNewLevelAnimation
		// shows), the level to play (maxLevel, 0-based) current, the others locked
		public void UpdateLevelProgress(int maxLevel, int[] starsPerLevel, int newLevel, int maxLockLevel) {
			Init();
			for(int i = 0; i < _levelViews.Count; i++) {
				WorldMapLevelView_New levelView = _levelViews[i];
				int index = levelView.levelIndex - 1;
				WorldMapLevelLockView lockView = levelView as WorldMapLevelLockView;
				if(index < starsPerLevel.Length && starsPerLevel[index] > 0) {
					if(newLevel != levelView.levelIndex) {
						levelView.SetStars(starsPerLevel[index]);
					}
				} else if(index == maxLevel) {
					if(lockView != null) {
						lockView.SetStars(lockView.levelNum <= maxLockLevel ? WorldMapLevelLockView.Current_Unlocked : WorldMapLevelLockView.Current_Locked);
					} else {
						levelView.SetStars(WorldMapLevelView_New.Current);
					}
				} else {
					levelView.SetStars(WorldMapLevelView_New.Locked);
				}
			}
		}

		public void PlayNewLevelAnimation(int newLevel, int newStar) {
			WorldMapLevelView_New levelView = GetLevelNode(newLevel);
			if(levelView != null) {
				levelView.PlayGAFAnimation(newStar);
			}
		}

		// the reward pictures over the levels not rewarded yet (by level)
		public void UpdateLevelPicBubble(Dictionary<int, string> dicLevelPic) {
			Init();
			if(dicLevelPic == null) {
				return;
			}
			WorldMapList list = GetComponentInParent<WorldMapList>();
			for(int i = 0; i < _levelViews.Count; i++) {
				WorldMapLevelView_New levelView = _levelViews[i];
				string pic;
				if(dicLevelPic.TryGetValue(levelView.levelIndex, out pic)) {
					if(!_bubbles.ContainsKey(levelView)) {
						GameObject bubble = Instantiate(list.picBubblePreb);
						WorldMapBubbleInfo info = bubble.GetComponent<WorldMapBubbleInfo>();
						bubble.transform.SetParent(levelView.transform);
						bubble.transform.localPosition = info.bubbleOffset;
						bubble.transform.localScale = Vector3.one;
						levelView.RewardNode = bubble;
						levelView.RewardSprite = info.sprite;
						_bubbles.Add(levelView, bubble);
					}
					levelView.SetBubblePic(pic, true);
				} else if(_bubbles.ContainsKey(levelView)) {
					levelView.SetBubblePic(string.Empty, false);
				}
			}
		}

		#endregion

		#region mini level

		public void ShowMiniAnimation() {
			if(miniLevel != null) {
				miniLevel.gameObject.SetActive(true);
			}
		}

		public void HideMiniAnimation() {
			if(miniLevel != null) {
				miniLevel.gameObject.SetActive(false);
			}
		}

		#endregion

		#region friends

		// puts the friends (by the level they are at) on this map's nodes: friendPrefab with the friend's
		// picture
		public void SetMapFriends(Dictionary<int, List<FriendData>> friendsDic, GameObject friendPrefab, IImageCachingService imageCache) {
			ClearMapFriends();
			for(int i = 0; i < _levelViews.Count; i++) {
				WorldMapLevelView_New levelView = _levelViews[i];
				List<FriendData> friends;
				if(!friendsDic.TryGetValue(levelView.levelIndex, out friends)) {
					continue;
				}
				for(int f = 0; f < friends.Count; f++) {
					FriendData friend = friends[f];
					GameObject friendObject = Instantiate(friendPrefab);
					friendObject.name = friend.uid;
					friendObject.transform.SetParent(levelView.transform);
					friendObject.transform.localPosition = Vector3.zero;
					friendObject.transform.localScale = Vector3.one;
					friendObject.SetActive(true);
					Sprite picture = friend.head != null ? friend.head : imageCache.GetImage("fb" + friend.fb_id);
					UI2DSprite pictureSprite = friendObject.GetComponentInChildren<UI2DSprite>(true);
					if(pictureSprite != null) {
						pictureSprite.sprite2D = picture;
					}
					_friends.Add(friendObject);
				}
			}
		}

		public void ClearMapFriends() {
			for(int i = 0; i < _friends.Count; i++) {
				if(_friends[i] != null) {
					Destroy(_friends[i]);
				}
			}
			_friends.Clear();
		}

		#endregion
	}
}
