/*
 * Drives a paged world-map screen in which a horizontal swipe slides between neighbouring map
 * pages held by mapList. mapTween animates the slide, and OnFadeInTweenEnd then makes the new page
 * current. Level progress, picture bubbles and friend markers are cached on this view and
 * reapplied to whichever page is current; the coroutines wait for a page's isInit before touching
 * it. Page clicks are gated through LockUI and re-raised as events. Story corner animations load
 * from asset bundles and play over a touch blocker with dragging disabled, and the movie field
 * marks one as running so Escape stops it instead of raising onApplicationQuit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Acts as the view side of the world map: it owns no game rules and reports user actions
    /// through the events below, while callers push state in through the Update* methods and
    /// properties.
    /// </summary>
    public class WorldMapView_New : WireableView, IWorldMapView, IBaseWorldMapView
    {
        /// <summary>
        /// Animator trigger names used by TriggerAnimation; both are reset before either is set.
        /// </summary>
        private const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
        private const string ANIMATION_STATE_TRIGGER_SHOW = "Show";

        //----------------------------------   Field    ----------------------------------//
        public WorldMapRoot_New worldmap;
        public WorldMapTween mapTween;
        public float delay_action_time = 3;
        public DragRecognizer dragRecogizer;
        /// <summary>
        /// Full-screen blocker shown while a corner animation plays and hidden again by Refresh or
        /// when the movie stops.
        /// </summary>
        public GameObject blackTochNode;
        public GameObject animNode;
        public GameObject friendPrefab;
        /// <summary>
        /// Non-null only while a corner animation is running; ShowCornerAnim refuses to start a
        /// second one and Update routes Escape to StopCornerAnim while it is set.
        /// </summary>
        private GAF.Core.GAFMovieClip movie;
        /// <summary>
        /// Indexed from 1 by GetFlyStarByID, so star count 1 maps to element 0.
        /// </summary>
        public GAF.Core.GAFMovieClip[] flyStarsCache;
        public Transform flyStarsCacheContainer;

        /// <summary>
        /// Friends grouped by their level number; it is filled only when empty, so later lists are
        /// ignored until ClearMapFriends empties it.
        /// </summary>
        Dictionary<int, List<FriendData>> friendsDic =
            new Dictionary<int, List<FriendData>>();

        /// <summary>
        /// Static, so setting it blocks Escape handling for every instance of this view at once.
        /// </summary>
        public static bool NoEscape = false;
        public WorldMapList mapList;
        public GameObject worldMapList;
        public event Action<int> onLevelClicked;
        public event Action onUnlockAnimationFinished;
        public event Action mapLoaded;
        public event Action<KeyCode> onLevelKey;
        public event Action<int> onLevelLockClicked;
        public event Action<int> updateMap;
        public event Action<int> updateCurrentMapLevelNum;
        public event Action<WorldMapMiniLevelView> onRefreshMiniLevel;
        public event Action<WorldMapMiniLevelView> onMiniLevelClick;
        public event Action<WorldMapCorner> onRefreshCorner;
        public event Action onApplicationQuit;
        public event Action<int> onMiniLockClick;
        public event Action<int> onGotMini;
        public event Action<WorldMapMiniLevelView> onShowMiniLevelView; 
        public event Action onDelayAction;
        public event Action<bool, string> onForceSetWorldMapDrag;
        public event Action<bool> onCornerAnimationStop;

        public int miniState { get; set; }
        public string miniRequireStars { get; set; }
        public int miniProgressLevel { get; set; }
        public int miniID { get; set; }
        public int maxLevelNum { get; set; }

        public string comingSoonText { private get; set; }

        /// <summary>
        /// Kept so OnFadeInTweenEnd can reapply the same bubbles to a page reached by swiping.
        /// </summary>
        private Dictionary<int, string> _dicLevelPic;

        /// <summary>
        /// These four values are cached by UpdateLevelProgress and reused by OnFadeInTweenEnd and
        /// DelayUpdateLevelProgress when a page has to be redrawn.
        /// </summary>
        public int _maxLockLevelNum { get; set; }
        public int _maxLevel { get; set; }
        public int[] _starsPerLevel { get; set; }
        public int _crrentLevel { get; set; }

        [HideInInspector]
        public IAudioService audioService { get; set; }
        [HideInInspector]
        public IActivityConfig activityConfig { get; set; }

        [HideInInspector]
        public IImageCachingService imageCache { get; set; }

        public WorldMapUserCollection _userCollection;
        /// <summary>
        /// Becomes true once a real picture has been shown; after that SetUserPicture only sets
        /// head ids.
        /// </summary>
        private bool _isLoggedIn = false;
        public WorldMapAvatar _avatar;

        //----------------------------------   Mono    ----------------------------------//
        // Use this for initialization
        void Start()
        {
            // These subscriptions are mirrored in OnDestroy; the avatar callback is assigned
            // rather than added, so it replaces any earlier handler.
            mapTween.onDragEnd += OnDragMapEnd;
            mapTween.onFadeInTweenEnd += OnFadeInTweenEnd;
            _avatar.animationFinished = OnUnlockAnimationFinished;

            worldmap.onLevelClicked += OnLevelClicked;
            worldmap.onUnlockAnimationFinished += OnUnlockAnimationFinished;
            //iPhone X
            ForIPhoneX();
        }

        void OnDestroy()
        {
            mapTween.onDragEnd -= OnDragMapEnd;
            mapTween.onFadeInTweenEnd -= OnFadeInTweenEnd;
            worldmap.onLevelClicked -= OnLevelClicked;
            worldmap.onUnlockAnimationFinished -= OnUnlockAnimationFinished;
            // Releases GAF movies registered under this object, which includes any corner
            // animation still parented below animNode.
            ResourcesReloadManager.RemoveAllGafMovies(gameObject);
        }

        //----------------------------------   Method    ----------------------------------//
        public void HideWhenLoading()
        {
            // Moves the view far off screen instead of deactivating it, so its components keep
            // running while loading.
            transform.localPosition = new Vector3(10000, 0, 0);
        }

        public void ShowAfterLoading()
        {
            transform.localPosition = Vector3.zero;
        }
        void Update()
        {
            // GetKey is true on every frame the key is held, so repeated quit requests depend on
            // LockUI(0.5f) returning false after the first one.
            if (Input.GetKey(KeyCode.Escape) && !NoEscape)
            {
                if (movie != null)
                {
                    StopCornerAnim();
                }
                else if (LockUI(0.5f))
                {
                    onApplicationQuit();
                }
            }
        }

        void ForIPhoneX()
        {
            // Both sizes are ints, so this is integer division: a 1125 by 2436 screen gives 2 and
            // shrinks the list to 0.88, while 1080 by 1920 gives 1 and leaves it at full scale.
            if (Screen.height / Screen.width >= 2)
            {
                worldMapList.transform.localScale = new Vector3(0.88f, 0.88f);
            }
        }

        public override void Refresh()
        {
            worldmap.gameObject.SetActive(true);
            // Invoke looks the method up by its string name, so renaming DelayAction silently
            // stops onDelayAction from being raised after delay_action_time seconds (3 by
            // default).
            Invoke("DelayAction",delay_action_time);

            blackTochNode.SetActive(false);
            UnlockUI();
        }

        public override void Remove()
        {
            worldmap.gameObject.SetActive(false);
        }

        void DelayAction()
        {

            onDelayAction();
        }

        public void ShowFriendOnMap(List<FriendData> allFriends)
        {     
            // An empty list returns before RefreshFriends, so markers already on the current page
            // are left as they are.
            if (allFriends.Count == 0)
            {
                return;         
            }

            // Rebuilding happens only from an empty dictionary; for example, a second call with
            // new friends changes nothing on the map until ClearMapFriends has run.
            if (friendsDic.Count == 0)
            {
                foreach (var onefriend in allFriends)
                {
                    if (!friendsDic.ContainsKey(onefriend.level))
                    {
                        friendsDic[onefriend.level] = new List<FriendData>();
                    }
                    friendsDic[onefriend.level].Add(onefriend);
                }
            }
            RefreshFriends();
        }

        public void ClearMapFriends()
        {
            // Clears markers on every page mapList currently holds, not only the visible one, and
            // then empties the dictionary so the next ShowFriendOnMap rebuilds it.
            foreach (GameObject camp in mapList.currentMapList.Values)
            {
                WorldMapPath_New path = camp.GetComponent<WorldMapPath_New>();
                path.ClearMapFriends();
            }
            friendsDic.Clear();
        }

        /// <summary>
        /// Places friend markers on a given page, usually the one about to slide in, and silently
        /// skips when the dictionary, image cache or page is missing.
        /// </summary>
        void RefreshMapFriends(WorldMapPath_New map) {
            if (null == friendsDic) {
				return;
			}
			if (null == imageCache) {
				return;
			}
			if (null == map) {
				return;
			}
            map.SetMapFriends (friendsDic, friendPrefab, imageCache);
		}

        void RefreshFriends()
        {          
            if (null == friendsDic){
                return;
            }
            // Unlike RefreshMapFriends this always targets the current page and does not check
            // imageCache for null.
            WorldMapPath_New currMap = mapList.currentMap.GetComponent<WorldMapPath_New>();
            currMap.SetMapFriends(friendsDic, friendPrefab, imageCache);
        }

        //----------------------------------   Method    ----------------------------------//
        void OnDrag(DragGesture dragGesture)
        {
            // While a page change is animating (Auto state) gestures are ignored entirely, so a
            // new swipe cannot interrupt the slide.
            if (mapTween.currentTweenState == WorldMapTween.TweenState.Auto)
                return;
            if (dragGesture.Phase == ContinuousGesturePhase.Started)
            {
              
            }
            else if (dragGesture.Phase == ContinuousGesturePhase.Updated)
            {
                mapTween.currentTweenState = WorldMapTween.TweenState.Dragging;
                // The drag moves the current page, which is re-read on every update in case
                // mapList has changed it.
                mapTween.dragMap = mapList.currentMap.GetComponent<WorldMapPath_New>();
                float distance = dragGesture.TotalMove.x;
                // The offset is clamped to 110 units either way; CaculateDragPos doubles it, so a
                // 50 unit drag targets x = 100 and a 300 unit drag is capped at 110, giving x =
                // 220.
                if (Mathf.Abs(distance) < 110)
                {
                    CaculateDragPos(distance);
                }
                else
                {
                    float real_distance = distance > 0 ? 110 : -110;
                    CaculateDragPos(real_distance);
                }
            }
            else if (dragGesture.Phase == ContinuousGesturePhase.Ended)
            {
                float x = dragGesture.TotalMove.x;
				// Releasing within 110 units snaps back; a short leftward release also reports the
				// current page's start level through onUndoReachNextMap.
				if (Mathf.Abs(x) < 110)
				{
					Undo();
                    if(x < 0){
                        onUndoReachNextMap(mapTween.dragMap.startLevel);
                    }
                }else{
                    // A rightward release (positive x) goes to the previous page and a leftward
                    // one to the next; friend markers are then refreshed on whatever mapList
                    // reports as current.
                    if (x > 0)
                        GoPreMap();
                    else
                        GoNextMap();
                    RefreshFriends();
                }
                    
            }
        }

        //设置下个页面的位置
        void CaculateDragPos(float distance)
        {
            // Near-zero moves are ignored, so the previous drag target stays in place rather than
            // jumping back to zero.
            if (Mathf.Abs(distance) <= 0.1f)
                return;

            Vector3 targetPos = new Vector3(distance * 2, 0, 0);
            mapTween.dragTargetPos = targetPos;
        }

        /// <summary>
        /// Snaps back by dragging the current page toward x = 0; GoPreMap and GoNextMap also call
        /// this when there is no neighbour to move to.
        /// </summary>
        public void Undo(){
            mapTween.dragMap = mapList.currentMap.GetComponent<WorldMapPath_New>();
            mapTween.currentTweenState = WorldMapTween.TweenState.Dragging;
            mapTween.dragTargetPos = Vector3.zero;
        }

        public event Action<int> onReachLockLevel;
        public event Action<int> onUndoReachNextMap;

        public void GoPreMap()
        {
            GameObject preMap = mapList.preMap;
            // With no previous page the swipe just snaps back.
            if (preMap == null)
            {
                Undo();
                return;
            }

            WorldMapPath_New currentMapPath = mapList.currentMap.GetComponent<WorldMapPath_New>();
            WorldMapPath_New preMapPath = mapList.preMap.GetComponent<WorldMapPath_New>();
            if (null == preMapPath)
            {
                Debug.LogError("GoPreMap preMapPath is null");
                return;
            }

            audioService.Play(AudioId.MapSlide, true);

            // A direction of 1 tells OnFadeInTweenEnd to take the previous page as the new current
            // one; GoNextMap uses -1 for the next page.
            mapTween.direction = 1;
            mapTween.InitFadeInMap(preMapPath);
            mapTween.InitFadeOutMap(currentMapPath);
            currentMapPath.StopAllCoroutines();
            if (currentMapPath.miniLevel != null)
            {
                currentMapPath.miniLevel.HideTip();
            }
            // Setting Auto hands control to the tween and makes OnDrag ignore further gestures;
            // the outgoing page's coroutines, tip and mini animation are stopped first.
            mapTween.currentTweenState = WorldMapTween.TweenState.Auto;
            currentMapPath.HideMiniAnimation();
            preMapPath.ShowMiniAnimation();

            // Friends are placed on the incoming page before it finishes sliding in.
            RefreshMapFriends(preMapPath);
        }

        public void GoNextMap()
        {
            GameObject nextMap = mapList.nextMap;

            // At the last page the drag snaps back and onUndoReachNextMap reports the current
            // page's start level, as a short leftward drag does.
            if (nextMap == null)
            {
                Undo();
                onUndoReachNextMap(mapTween.dragMap.startLevel);
                return;
            }
            WorldMapPath_New nextMapPath = nextMap.GetComponent<WorldMapPath_New>();
            WorldMapPath_New currentMapPath = mapList.currentMap.GetComponent<WorldMapPath_New>();
            if (null == nextMapPath)
            {
                Debug.LogError("GoNextMap nextMapPath is null");
                return;
            }
            audioService.Play(AudioId.MapSlide, true);
            mapTween.direction = -1;
            mapTween.InitFadeInMap(nextMapPath);
            mapTween.InitFadeOutMap(currentMapPath);
            currentMapPath.StopAllCoroutines();
            if (currentMapPath.miniLevel != null)
            {
                currentMapPath.miniLevel.HideTip();
            }
            mapTween.currentTweenState = WorldMapTween.TweenState.Auto;
            currentMapPath.HideMiniAnimation();
            nextMapPath.ShowMiniAnimation();

            RefreshMapFriends(nextMapPath);
        }

        public bool canMove(int dir)
        {
            // A positive dir asks about the previous page through mapList.CanMovePre, a negative
            // dir checks whether a next page exists, and 0 is always false.
            if (dir > 0)
            {
                if (mapList.CanMovePre())
                    return true;
                return false;
            }
            else if (dir < 0)
            {
                if (mapList.nextMap != null)
                    return true;
                return false;
            }

            return false;
        }

        //----------------------------------   LevelMapView    ----------------------------------//
        //-----------------  User Avatar ---------------//
        public void RemoveUserPictures()
        {
            _userCollection.RemoveAll();
        }

        public void SetUserPicture(Sprite picture, int h_id)
        {
            // Only the first non-null picture is used; any later call, even with a picture, shows
            // the head with the given id.
            if (!_isLoggedIn && (picture != null))
            {
                _isLoggedIn = true;
                _avatar.SetUserPicture(picture);
            }
            else
            {
                _avatar.SetUserHead(h_id);
            }
        }

        /// <summary>
        /// The body contains no yield before its final yield break, so it runs to completion inside
        /// StartCoroutine on the same frame.
        /// </summary>
        public IEnumerator UpdateAvatar(int maxLevel, bool animated, int maxLockLevel)
        {
            WorldMapPath_New currentMap = mapList.currentMap.GetComponent<WorldMapPath_New>();

            Vector3 currentLevelNodePosition = currentMap.GetMaxLevelNodePosition(maxLevel, maxLockLevel);
            int level = Mathf.Clamp(maxLevel, 0, maxLevel);
            // When the level lies outside the current page the avatar is hidden instead of being
            // placed.
            if (currentMap.isLevelInMap(level))
            {
                _avatar.transform.SetParent(currentMap.transform);
                // The avatar is re-parented into the page, so its scale is set in that page's
                // local units.
                _avatar.transform.localScale = new Vector3(100, 100, 0);
                Vector3 lastPosition;
                if (animated)
                {
                    // When the player's level is the last one before this page starts, the avatar
                    // walks in from 2000 units to the left; otherwise it starts at the previous
                    // level's node.
                    if (maxLevel + 1 == currentMap.startLevel)
                    {
                        lastPosition = currentLevelNodePosition + new Vector3(-2000,0,0);
                    }
                    else
                    {
                        lastPosition = currentMap.GetPassedLevelNodePosition(maxLevel - 1);
                    }

                }
                else
                {
                    lastPosition = currentLevelNodePosition;
                }
                // The resting position sits 26 units below the level node, while the start point
                // computed above is not shifted.
                currentLevelNodePosition += new Vector3(0, -26, 0);
                //setting the current Avavtar node 
               
                currentMap._avatar = _avatar;
                _avatar.SetPosition(lastPosition, currentLevelNodePosition, animated);
            }
            else
            {
                _avatar.gameObject.SetActive(false);
            }

            yield break;
        }


        //------------------ Map Event -----------------//
        public void OnDragMapEnd()
        {
        }

        public void OnFadeInTweenEnd()
        {
            WorldMapPath_New currentMapPath = mapList.currentMap.GetComponent<WorldMapPath_New>();
            // direction still holds the value set by GoPreMap or GoNextMap, so the page that just
            // slid in is picked before mapList is updated.
            if (mapTween.direction > 0)
                currentMapPath = mapList.preMap.GetComponent<WorldMapPath_New>();
            else if (mapTween.direction < 0)
                currentMapPath = mapList.nextMap.GetComponent<WorldMapPath_New>();

            int start_level = currentMapPath.startLevel;

            updateCurrentMapLevelNum(start_level);
            _crrentLevel = start_level;
            // After UpdateShowMap the current page is fetched again, and progress, bubbles and the
            // avatar are applied to that one with no avatar animation.
            mapList.UpdateShowMap(_crrentLevel, maxLevelNum);
            // Resetting direction to 0 keeps a later call from picking a neighbour again.
            mapTween.direction = 0;
            currentMapPath = mapList.currentMap.GetComponent<WorldMapPath_New>();
            currentMapPath.UpdateLevelProgress(_maxLevel, _starsPerLevel, 0, _maxLockLevelNum);
            currentMapPath.UpdateLevelPicBubble(_dicLevelPic);
            StartCoroutine(UpdateAvatar(_maxLevel, false, _maxLockLevelNum));

        }

        void OnUnlockAnimationFinished()
        {
            // When LockUI returns false the event is dropped; the click handlers below use the
            // same gate.
            if (!LockUI(0.8f))
            {
                return;
            }
            onUnlockAnimationFinished();
        }

        public void OnLevelClicked(int index)
        {
            if (!LockUI(0.8f))
            {
                return;
            }
			onLevelClicked(index);
        }

        public void OnLevelLockClicked(int index)
        {
            if (!LockUI(0.8f))
            {
                return;
            }

            onLevelLockClicked(index);
        }

        public void RemoveFriendPictures()
        {
            if (worldmap != null)
            {
                RemoveUserPictures();
            }
        }
        //---------------------- Friends ----------------------//
        public void UpdateLevelPicBubble(Dictionary<int, string> dicLevelPic)
        {
            // Cached before the coroutine starts so a later page change can reuse it.
            _dicLevelPic = dicLevelPic;
            StartCoroutine(DelayUpdateLevelPicBubble(_dicLevelPic));
        }
        IEnumerator DelayUpdateLevelPicBubble(Dictionary<int, string> dicLevelPic)
        {
            WorldMapPath_New currentMap = mapList.currentMap.GetComponent<WorldMapPath_New>();
            // Waits one frame at a time until the page reports isInit, because its nodes are not
            // ready before that.
            while (!currentMap.isInit)
            {
                yield return null;
            }
            currentMap.UpdateLevelPicBubble(dicLevelPic);
        }
        //--------------------  World map ----------------------//
        public void UpdateLevelProgress(int currentLevel, int maxLevel, int[] starsPerLevel, bool avatarAnimated, int newLevel, int newStars, int maxLockNum)
        {
            // These values are cached so that OnFadeInTweenEnd can redraw pages reached later by
            // swiping.
            _maxLevel = maxLevel;
            _starsPerLevel = starsPerLevel;
            _crrentLevel = currentLevel;
            _maxLockLevelNum = maxLockNum;
            mapList.UpdateShowMap(_crrentLevel, maxLevelNum);

            StartCoroutine(DelayUpdateLevelProgress(avatarAnimated, newLevel, newStars));
        }
        IEnumerator DelayUpdateLevelProgress(bool avatarAnimated, int newLevel, int newStar)
        {
            WorldMapPath_New currentMap = mapList.currentMap.GetComponent<WorldMapPath_New>();
            // The page's start level is reported before waiting for isInit, so listeners learn
            // which page is shown even while it is still loading.
            updateCurrentMapLevelNum(currentMap.startLevel);
            while (!currentMap.isInit)
            {
                yield return null;
            }
            currentMap.UpdateLevelProgress(_maxLevel, _starsPerLevel, newLevel, _maxLockLevelNum);
            WorldMapLevelLockView lockLevel = currentMap.GetLockLevelNodeByLevel(_maxLevel + 1);
            // Example: newLevel 20 with a lock node numbered 21 and _maxLockLevelNum 15 raises
            // onReachLockLevel(21) and turns off the avatar walk; a newLevel of 0 never triggers
            // it.
            if(lockLevel != null &&  newLevel > 0   && ((newLevel + 1) == lockLevel.levelNum)  && _maxLockLevelNum < lockLevel.levelNum ){
                onReachLockLevel(lockLevel.levelNum);
                avatarAnimated = false;
            }
            StartCoroutine(UpdateAvatar(_maxLevel, avatarAnimated, _maxLockLevelNum));
            // The half-second wait lets the avatar placement start before the new-level animation
            // plays.
            yield return new WaitForSeconds(0.5f);
            if (newLevel > 0)
            {
                currentMap.PlayNewLevelAnimation(newLevel, newStar);
            }
        }

        public void SetFingerGesture(bool value)
        {
            if (dragRecogizer != null)
            {
                dragRecogizer.enabled = value;
            }
        }

        public bool GetFingerGesture()
        {
            return dragRecogizer != null && dragRecogizer.enabled;
        }
        private void TriggerAnimation(GameObject obj, string trigger)
        {
            var animator = obj.GetComponent<Animator>();

            // Without an Animator the object is not even activated.
            if (animator == null)
                return;

            obj.SetActive(true);
            // Both triggers are cleared so a pending Show or Hide cannot fire after the one set
            // here.
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
            animator.SetTrigger(trigger);
        }
        //------------------ Story -----------------//  
        public void CornerAnimClick(int index)
        {
            if (!LockUI(0.8f))
            {
                return;
            }
            ShowCornerAnim(index, null);
        }

        public ICornerAnimList _cornerAnimList { get; set; }

        public void ShowCornerAnim(int index, Action callback)
        {
            // Only one corner animation can run at a time; further requests are ignored without
            // calling their callback.
            if (movie != null)
            {
                return;
            }

            // Cleared per run so the stop handler reports a skip only when StopCornerAnim was used
            // for this movie.
            isCornerAnimationSkip = false;
            ICornerAnim cornerAnim = _cornerAnimList.GetCornerAnimByLevel(index);
            if (cornerAnim == null)
            {
                // Without an animation for this level, or when loading fails below, the callback
                // runs immediately so the caller's flow continues.
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            string assetName = "Assets/GAF_Source/Story/" + cornerAnim.cornerAni;


            GAFInternal.Core.GAFBaseClip clip =
            GAFAssetbundleCreater.createFlashByAssetBundle(assetName, (miniflash) => {
                // The clip is configured as it is created, setting its sprite layer to HUD (7) and
                // its object layer to 5.
                const string _spriteLayerName = "HUD";
                const int _spriteLayerValue = 7;
                miniflash.settings.spriteLayerName = _spriteLayerName;
                miniflash.settings.spriteLayerValue = _spriteLayerValue;
                miniflash.gameObject.layer = 5;
            }
            );
            GameObject prefabAnim = clip != null ? clip.gameObject : null;

            if (prefabAnim == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            var descriptionGo = prefabAnim;

            // From here on map dragging is disabled under the key CORNER_ANIM and the blocker
            // catches touches until the stop handler undoes both.
            onForceSetWorldMapDrag(false, "CORNER_ANIM");
            blackTochNode.SetActive(true);
            var descriptionGoTransform = descriptionGo.transform;
            descriptionGoTransform.parent = animNode.transform;
            movie = descriptionGo.GetComponent<GAF.Core.GAFMovieClip>();
            if (movie == null)
            {
                UnityEngine.Object.Destroy(descriptionGo);
                return;
            };

            TriggerAnimation(animNode, ANIMATION_STATE_TRIGGER_SHOW);

            movie.settings.playAutomatically = true;

            // Runs when the movie stops, either at its end or through StopCornerAnim.
            movie.on_stop_play += delegate (GAFInternal.Core.IGAFMovieClip obj)
            {
                TriggerAnimation(animNode, ANIMATION_STATE_TRIGGER_HIDE);

                // Cleanup is queued through Loom.QueueOnMainThread, and any exception in it is
                // swallowed so later steps are skipped without an error.
                Loom.QueueOnMainThread(() => {
                    try
                    {
                        GameObject.DestroyImmediate(movie.gameObject);
                        // Clearing movie re-enables ShowCornerAnim and returns Escape to the quit
                        // path in Update.
                        movie = null;
                        blackTochNode.SetActive(false);
                        onForceSetWorldMapDrag(true, "CORNER_ANIM");
                        if (callback != null)
                        {
                            callback();
                        }
                        if (onCornerAnimationStop != null)
                        {
                            onCornerAnimationStop(isCornerAnimationSkip);
                        }
                        // Reverses the crossfade started at the end of ShowCornerAnim, then
                        // unloads assets no longer referenced.
                        audioService.Crossfade(MusicStreamId.Story, MusicStreamId.WorldMap, false);
                        Resources.UnloadUnusedAssets();
                    }
                    catch { }
                }
                , 0.3f);
            };

            // This one animation is scaled to 18/14 (about 1.29); all others are scaled to 1.8.
            if (cornerAnim.cornerAni.Contains("corner_4_4"))
            {
                descriptionGoTransform.localScale = new Vector3(18f / 14, 18f / 14, 1);
                descriptionGoTransform.localPosition = new Vector3(-428, 520);


            }
            else
            {
                descriptionGoTransform.localScale = new Vector3(1.8f, 1.8f, 1);

            }

            // Both branches end at the same position below animNode.
            descriptionGoTransform.localPosition = new Vector3(-428, 520);

            audioService.Crossfade(MusicStreamId.WorldMap, MusicStreamId.Story, false);
        }

        /// <summary>
        /// Read by the stop handler and passed to onCornerAnimationStop to tell a skipped animation
        /// from one that ran to its end.
        /// </summary>
        bool isCornerAnimationSkip = false;
        public void StopCornerAnim()
        {
            if (movie == null)
            {
                return;
            }

            // Skipping is gated by LockUI(0.6f); stopping the movie fires on_stop_play, which
            // performs the cleanup.
            if (!LockUI(0.6f))
            {
                return;
            }

            isCornerAnimationSkip = true;
            movie.stop();
        }

        /// <summary>
        /// These forwarders check for subscribers; only the mini-level click also passes through
        /// LockUI.
        /// </summary>
        public void OnRefreshMiniLevel(WorldMapMiniLevelView miniLevel)
        {
            if (onRefreshMiniLevel != null)
            {
                onRefreshMiniLevel(miniLevel);
            }
        }

        public void OnMiniLevelClick(WorldMapMiniLevelView miniLevel)
        {
            if (!LockUI(0.8f))
            {
                return;
            }
            if (onMiniLevelClick != null)
            {
                onMiniLevelClick(miniLevel);
            }
        }

        public void OnRefreshMapCorner(WorldMapCorner corner)
        {
            if (onRefreshCorner != null)
            {
                onRefreshCorner(corner);
            }
        }

        public void OnMiniLockClick(int miniID)
        {
            if (onMiniLockClick != null)
            {
                onMiniLockClick(miniID);
            }
        }

        public void OnDelayShowMiniLevelView(WorldMapMiniLevelView miniLevel) {
            if (null != onShowMiniLevelView) {
                onShowMiniLevelView (miniLevel);
            }
        }

        public void OnGotMini(int miniID)
        {
            if (onGotMini != null)
            {
                onGotMini(miniID);
            }
        }

        public GAF.Core.GAFMovieClip GetFlyStarByID(int starNum)
        {
            GAF.Core.GAFMovieClip ret;
            try
            {
                // starNum is 1-based; 0, a number past the array or a null array falls into the
                // catch and returns null.
                ret = flyStarsCache[starNum - 1];
            }
            catch
            {
                ret = null;
            }
            return ret;
        }

        public void ResumeFlyStar(GAF.Core.GAFMovieClip cache)
        {
            // Parents a borrowed fly-star clip back under the cache container once its use is
            // over.
            cache.transform.SetParent(flyStarsCacheContainer);
        }
    }
}
