/*
 * Drives an event world map made of several side-by-side map pages, which it loads from a prefab,
 * lays out with level nodes, and slides between by drag or by code. setCurrentEventWorldMap fills
 * the page list. Init then builds one level view per path node across all pages, and
 * UpdateLevelProgress sets their stars and places the current page through UpdateMap. Update runs
 * every frame and moves pages toward targets that OnDrag, GoPreMap, GoNextMap and Undo set through
 * the shared tween state. A separate corner animation path plays a full-screen GAF clip with drag
 * disabled and music crossfaded, then tears it down once the clip stops.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using GAFInternal.Core;
using GAF.Core;
using shaco;
using shaco.Base;

namespace Alsanor.Hex4
{
    public class EventWorldMapView : WireableView, IEventWorldMapView, IBaseWorldMapView
    {

        #region Fields

        private const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
        private const string ANIMATION_STATE_TRIGGER_SHOW = "Show";

        /// <summary>
        /// Active map pages in child order Map1, Map2, and so on. currentMapIndex, fadeOutMapIndex
        /// and lastMapIndex all index into this list.
        /// </summary>
        protected List<GameObject> _currentMap = new List<GameObject>();

        /// <summary>
        /// Non-null while a corner animation is on screen; ShowCornerAnim refuses to start another
        /// until the stop handler clears it.
        /// </summary>
        private GAFMovieClip movie;
        public GameObject animNode;
        public GameObject blackTochNode;
        bool isCornerAnimationSkip = false;
        public GameObject PanelActivity;

        [HideInInspector]
        public int currentMapIndex;
        /// <summary>
        /// Local x target the current page eases toward while in the Dragging state: 0 to snap
        /// back, or twice the clamped drag distance.
        /// </summary>
        private Vector3 dragTargetPos;
        public DragRecognizer dragRecogizer;
        public WorldMapTween.TweenState currentTweenState;
        /// <summary>
        /// Sign picks the slide side in InitFadeInMap, InitFadeOutMap and TweenMap; both GoPreMap
        /// and GoNextMap set it to -1.
        /// </summary>
        private int direction;
        private Vector3 fadeOutTargetPos;
        private Vector3 fadeInTargetPos;
        private int fadeOutMapIndex;

        public GAFMovieClip[] flyStarsCache;
        public Transform flyStarsCacheContainer;

        public event Action<WorldMapEventSpecialLevelView> onRefreshEventSpecialLevel;
        public event Action<WorldMapSerialLevelView> onRefreshSerialLevel;
        /// <summary>
        /// Static so the last shown page survives across instances; -1 means no page has been
        /// placed yet, and UpdateMap then works the page out from star progress.
        /// </summary>
        public static int lastMapIndex = -1;


        /// <summary>
        /// All level views from every page, sorted by numeric name in Init, so entry i lines up
        /// with starsPerLevel[i] in UpdateLevelProgress.
        /// </summary>
        WorldMapLevelView_New[] _levelViews;
        /// <summary>
        /// Offset added to each path node's numeric name to get its level index; set in Awake
        /// before Start calls Init.
        /// </summary>
        int startLevel;

        [HideInInspector]
        public bool isInit = false;

        public event Action<int, int> onSpecialLevelClicked;
        public event Action<int> onLevelClicked;
        public event Action<List<int>, int> onSerialLevelClicked;
        public event Action onUnlockAnimationFinished;
        public event Action onApplicationQuit;
        public List<int> bossNodeLevelID;
        public WorldMapRoot_New worldmap;
        [SerializeField]
        public GameObject levelNode;
        public WorldMapLevelView_New bossNodeModel;

        public NewYearAvatar[] newYearAvatars;

        #endregion

        #region Public Properties

        [HideInInspector]
		public IAudioService audioService
		{
			get;
			set;
		}

        #endregion

        #region Public Methods


        /// <summary>
        /// Plays the corner animation for a level from a UI click, gated by an 0.8 UI lock so
        /// repeated taps are ignored.
        /// </summary>
        public void CornerAnimClick( int index )
        {
            if( false == LockUI( 0.8f ) )
            {
                return;
            }
            ShowCornerAnim( index, null );
        }

        /// <summary>
        /// Loads and plays a level's corner animation, then calls callback once it has finished and
        /// been torn down. The callback is not called when a clip is already playing or when the
        /// level has no corner animation. It is called at once if loading fails.
        /// </summary>
        public void ShowCornerAnim( int index, Action callback )
        {
            if( movie != null )
            {
                return;
            }
            isCornerAnimationSkip = false;
            ICornerAnim cornerAnim = ModelInstance.Instance.cornerAnimationList.GetCornerAnimByLevel( index );

            if( cornerAnim == null )
                return;

            var path = "Assets/GAF_Source/Story/" + cornerAnim.cornerAni;
            // The setup lambda moves the clip onto the HUD sprite layer and GameObject layer 5 so
            // it draws above the map.
            var flash = GAFAssetbundleCreater.createFlashByAssetBundle(path, (clip) =>
            {
                clip.settings.spriteLayerName = "HUD";
                clip.settings.spriteLayerValue = 7;
                clip.gameObject.layer = 5;
            });
            var go = flash != null ? flash.gameObject : null;
            if (go == null)
            {
                if( callback != null )
                {
                    callback();
                }
                return;
            }
            var source = go;
            // Drag is turned off and the blocker node shown before the clip is parented, and every
            // failure path below undoes both.
            this.SetEventWorldMapDrag( false );
            blackTochNode.SetActive(true);
            var goTransform = source.transform;
            goTransform.parent = animNode.transform;
            movie = source.GetComponent<GAFMovieClip>();
            if (movie == null)
            {
                GameObject.Destroy(source);
                blackTochNode.SetActive(false);
                this.SetEventWorldMapDrag( true );
                if( callback != null )
                {
                    callback();
                }
                return;
            }

            TriggerAnimation(animNode, ANIMATION_STATE_TRIGGER_SHOW);
            movie.settings.playAutomatically = true;
            // Teardown runs on the main thread after a 0.3 delay, once the Hide trigger has
            // started. It destroys the clip and clears movie so another can start, restores input,
            // runs the callback, crossfades music back to the world map and unloads unused assets.
            // Any exception there is swallowed.
            movie.on_stop_play += delegate (IGAFMovieClip obj)
            {
                TriggerAnimation(animNode, ANIMATION_STATE_TRIGGER_HIDE);

                Loom.QueueOnMainThread(() =>
                {
                    try
                    {
                        GameObject.DestroyImmediate(this.movie.gameObject);
                        this.movie = null;
                        blackTochNode.SetActive(false);
                        this.SetEventWorldMapDrag( true );
                        if( callback != null )
                        {
                            callback();
                        }
                        ModelInstance.Instance.audioService.Crossfade(MusicStreamId.Story, MusicStreamId.WorldMap);
                        Resources.UnloadUnusedAssets();
                    }
                    catch { };
                }, 0.3f);
            };
            
            // Clips whose name contains corner_4_4 get a 36/28 scale, and all others get 1.8. The
            // local position set after this branch applies to both.
            if (cornerAnim.cornerAni.Contains("corner_4_4"))
            {
                goTransform.localScale = new Vector3(36f / 28f, 36 / 28f, 1);
                goTransform.localPosition = new Vector3( -534 + 106, 339 + 181 );
            }
            else
            {
                goTransform.localScale = new Vector3(1.8f, 1.8f, 1);
            }
            goTransform.localPosition = new Vector3( -534 + 106, 339 + 181 );
            // Music switches to the story stream while the clip plays, and the stop handler
            // switches it back.
            ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap, MusicStreamId.Story);
        }


        /// <summary>
        /// No-op when no drag recognizer is assigned, so maps without one still work.
        /// </summary>
        private void SetEventWorldMapDrag( bool value )
        {
            if( dragRecogizer != null )
            {
                dragRecogizer.enabled = value;
            }
        }

        /// <summary>
        /// Re-enables drag and stops the clip, gated by an 0.6 UI lock. Destroying the clip and
        /// clearing movie are left to the on_stop_play handler registered in ShowCornerAnim.
        /// </summary>
        public void StopCornerAnim()
        {
            if (movie == null)
            {
                return;
            }
            if( false == LockUI( 0.6f ) )
            {
                return;
            }
            this.SetEventWorldMapDrag( true );
            movie.stop();
        }
        /// <summary>
        /// Both triggers are reset first so a pending Show or Hide cannot fire after the new one.
        /// Without an Animator the object is not even activated.
        /// </summary>
        private void TriggerAnimation(GameObject obj, string trigger)
        {
            Animator animator = obj.GetComponent<Animator>();
            if (animator == null)
                return;
            obj.SetActive(true);
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
            animator.SetTrigger(trigger);

        }
        public void SetFingerGesture(bool value)
        {
            if (dragRecogizer != null)
                dragRecogizer.enabled = value;
        }

        /// <summary>
        /// Reports false when there is no recognizer.
        /// </summary>
        public bool GetFingerGesture()
        {
            return dragRecogizer != null && dragRecogizer.enabled;
        }
        /// <summary>
        /// Loads the event's map prefab by eventMapId, places it under PanelActivity with identity
        /// position and scale, and replaces the page list with its Map children. If the prefab is
        /// missing, only an error is logged and the old list stays.
        /// </summary>
        public void setCurrentEventWorldMap(IActivityConfig activitConfig)
        {
            GameObject perfab = ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/UI/NGUI/EventWorldMap/" + activitConfig.eventMapId);
            if (perfab != null)
            {
                GameObject map = GameObject.Instantiate(perfab) as GameObject;
                map.name = activitConfig.eventMapId.ToString();
                map.transform.SetParent(this.PanelActivity.transform);
                map.transform.localPosition = Vector3.zero;
                map.transform.localScale = Vector3.one;
                map.SetActive(true);
                this._currentMap = getActivityMap(map);
            }
            else
            {
                Debug.LogError("setCurrentEventWorldMap error: not find target activity map ! event map id=" + activitConfig.eventMapId);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<GameObject> GetCurrentEventWorldMaps()
        {
            return this._currentMap;
        }

        /// <summary>
        /// Returns null after logging when currentMapIndex is outside the page list, for example
        /// when it is empty.
        /// </summary>
        public GameObject GetCurrentEventWorldMap()
        {
            if (currentMapIndex < 0 || currentMapIndex >= this._currentMap.Count)
            {
                Debug.LogError("EventWorldMapView+TweenMap GetCurrentEventWorldMap error: currentMapIndex out of range");
                return null;
            }
            return this._currentMap[currentMapIndex];
        }

        /// <summary>
        /// Chooses which page to show from progress and places it at the origin, parking every
        /// other page off-screen at -HORIZONTAL_WIDTH. Serial levels use the page that holds the
        /// current serial level. Long challenge levels use currentChallengeMapID - 1, with no
        /// clamp.
        /// </summary>
        public void UpdateMap(int[] starsPerLevel, bool canJumpLevel)
        {
            int currentMap = 0;
            // Serial level: search each page's WorldMapSerialLevelView for the current level, and
            // fall back to page 0 if none has it.
            if (LevelType.IsSerialLevel(ModelInstance.Instance.levelListService.currentLevelIndex))
            {
                for (int i = 0; i < this._currentMap.Count; i++)
                {
                    var serialLevelView = this._currentMap[i].GetComponentInChildren<WorldMapSerialLevelView>();
                    if ( (serialLevelView != null ) && (serialLevelView.serialLevels.Contains(ModelInstance.Instance.levelListService.currentLevelIndex)))
                    {
                        currentMap = i;
                        break;
                    }
                }
            } else
            {
                int currentLevel = 1;
                // Highest level index scanned is the number of levels on all shown pages minus
                // one, capped by the stars array length. With EVENT_LEVEL_COUNT 10 and 3 shown
                // pages, maxLevel is 29 unless fewer star entries exist.
                var amountMap = LevelType.EVENT_LEVEL_COUNT * ModelInstance.Instance.acitivtyConfigService.GetMaxShowMapCount();
                int maxLevel = amountMap - 1;
                maxLevel = Math.Min(maxLevel, starsPerLevel.Length - 1);
                if (canJumpLevel)
                {
                    // With no remembered page, the first level without stars picks the page. If
                    // EVENT_LEVEL_COUNT is 10 and level 23 is the first with zero stars, the page
                    // is 23 / 10 = 2. If none is found, currentLevel stays 1 and gives page 0
                    // (when the count exceeds 1).
                    if( lastMapIndex < 0 )
                    {
                        for (int i = 0; i < maxLevel; i++)
                        {
                            if (starsPerLevel[i] <= 0)
                            {
                                currentLevel = i;
                                break;
                            }
                        }
                        currentMap = currentLevel / ( LevelType.EVENT_LEVEL_COUNT );
                    }
                    else
                    {
                        currentMap = lastMapIndex;
                    }
                }
                else
                {
                    // Scans down from maxLevel for the last starred level and targets the one
                    // after it. This also zeroes that entry in the caller's array;
                    // UpdateLevelProgress has already applied the stars before calling here.
                    for (int i = maxLevel; i >= 0; i--)
                    {
                        if (starsPerLevel[i] > 0)
                        {
                            currentLevel = i + 1;
                            starsPerLevel[i] = 0;
                            break;
                        }
                    }
                    currentMap = currentLevel / ( LevelType.EVENT_LEVEL_COUNT );
                    // A remembered page wins over the progress-based one when the user has no new
                    // level index.
                    if (lastMapIndex >= 0 && ModelInstance.Instance.user.newLevelIndex <= 0)
                    {
                        currentMap = lastMapIndex;
                    }
                }
                // Progress-based choices are clamped to the last page, so levels past the shown
                // pages land on it.
                if (currentMap > _currentMap.Count - 1)
                    currentMap = _currentMap.Count - 1;

            }
			if( LevelType.IsLongChallengeLevel( ModelInstance.Instance.levelListService.currentLevelIndex ) )
			{
				currentMap = ModelInstance.Instance.levelListService.currentChallengeMapID - 1;
			}

            Transform child = null;
            // A single page always sits at the origin, whatever was chosen above.
            if (_currentMap.Count == 1)
            {
                child = _currentMap[0].transform;
                child.localPosition = new Vector3(0, 0, 0);
                currentMapIndex = 0;
                lastMapIndex = currentMapIndex;
            }
            else
            {
                for (int i = 0; i < _currentMap.Count; i++)
                {
                    child = _currentMap[i].transform;
                    if (i < currentMap)
                    {
                        child.localPosition = new Vector3(-WorldMapTween.HORIZONTAL_WIDTH, 0, 0);
                    }
                    else if (i == currentMap)
                    {
                        child.localPosition = new Vector3(0, 0, 0);
                        currentMapIndex = i;
                        lastMapIndex = currentMapIndex;
                    }
                    else
                    {
                        child.localPosition = new Vector3(-WorldMapTween.HORIZONTAL_WIDTH, 0, 0);
                    }

                }
            }
        }

        /// <summary>
        /// Drag preview and release handling. The threshold is 0.5 * 220 = 110 units of horizontal
        /// movement, and input is ignored while an automatic slide runs.
        /// </summary>
        private void OnDrag(DragGesture dragGesture)
        {
            if (this.currentTweenState == WorldMapTween.TweenState.Auto)
            {
                return;
            }
            if (dragGesture.Phase == ContinuousGesturePhase.Started)
            {
            }
            else if (dragGesture.Phase == ContinuousGesturePhase.Updated)
            {
                this.currentTweenState = WorldMapTween.TweenState.Dragging;
                var totalMove = dragGesture.TotalMove.x;
                // Preview is capped at ±110. CaculateDragPos doubles it, so the page follows at
                // most ±220: a 60 unit drag gives a target x of 120.
                if (Mathf.Abs(totalMove) < 0.5f * 220)
                {
                    this.CaculateDragPos(totalMove);
                }
                else
                {
                    var dis = totalMove > 0 ? 0.5f * 220 : -0.5f * 220;
                    this.CaculateDragPos(dis);
                }
            }
            else if (dragGesture.Phase == ContinuousGesturePhase.Ended)
            {
                var totalMove = dragGesture.TotalMove.x;
                // A release under 110 units snaps back. Past it, a rightward drag (positive x)
                // goes to the previous page and a leftward drag to the next.
                if (Mathf.Abs(totalMove) < 0.5f * 220)
                {
                    this.Undo();
                    return;
                }
                if (totalMove > 0)
                {
                    this.GoPreMap();
                }
                else
                {
                    this.GoNextMap();
                }
            }
        }

        /// <summary>
        /// Starts an automatic slide to the previous page, or snaps back when already on the first.
        /// </summary>
        public void GoPreMap()
        {
            int newIndex = currentMapIndex - 1;
            if (newIndex < 0)
            {
                this.Undo();
            }
            else
            {
                this.audioService.Play(AudioId.MapSlide);

                this.direction = -1;
                // Fade-out must take the old currentMapIndex before it is replaced. TweenMap then
                // treats currentMapIndex as the incoming page.
                this.InitFadeInMap(newIndex);
                this.InitFadeOutMap(this.currentMapIndex);
                currentTweenState = WorldMapTween.TweenState.Auto;
                this.currentMapIndex = newIndex;
                lastMapIndex = currentMapIndex;

            }
        }

        /// <summary>
        /// Starts an automatic slide to the next page. On the last page it snaps back, and first
        /// raises EventWorldMapOutOfMapIndexArg when more maps exist than are shown and the shown
        /// count is positive.
        /// </summary>
        public void GoNextMap()
        {
            int newIndex = currentMapIndex + 1;
            if (newIndex >= this._currentMap.Count)
            {
                int totalLevelMapSize = ModelInstance.Instance.acitivtyConfigService.GetMaxShowMapCount();
                int totalMapSize = ModelInstance.Instance.acitivtyConfigService.GetMaxMapCount();
                if( totalLevelMapSize < totalMapSize && totalLevelMapSize > 0 )
                {
                    EventWorldMapOutOfMapIndexArg arg = new EventWorldMapOutOfMapIndexArg();
                    this.InvokeEvent(arg);
                }
                this.Undo();
            }
            else
            {
                this.audioService.Play(AudioId.MapSlide);

                this.direction = -1;
                this.InitFadeInMap(newIndex);
                this.InitFadeOutMap(this.currentMapIndex);
                currentTweenState = WorldMapTween.TweenState.Auto;
                this.currentMapIndex = newIndex;
                lastMapIndex = currentMapIndex;

            }

        }

        /// <summary>
        /// Makes the incoming page transparent and offsets it 200 units (to +200 when direction is
        /// not positive) so TweenMap can ease it to the origin while fading it in. A page with no
        /// UIWidget throws inside the try, and the exception is swallowed.
        /// </summary>
        public void InitFadeInMap(int fadeInIndex)
        {
            GameObject map = this._currentMap[fadeInIndex].gameObject;
            try
            {
                var widget = map.GetComponent<UIWidget>();
                var color = widget.color;
                color.a = 0;
                widget.color = color;
                var pos = this.direction > 0 ? -200 : 200;
                map.transform.localPosition = new Vector3(pos, 0, 0);
                this.fadeInTargetPos = Vector3.zero;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Records the outgoing page and its target 200 units to the left of where it is now (to
        /// the right only when direction is positive), at full opacity. From x 0 with direction -1
        /// the target is -200.
        /// </summary>
        public void InitFadeOutMap(int fadeoutIndex)
        {
            this.fadeOutMapIndex = fadeoutIndex;
            GameObject map = this._currentMap[fadeoutIndex].gameObject;
            try
            {
                var widget = map.GetComponent<UIWidget>();
                var color = widget.color;
                color.a = 1;
                widget.color = color;
                var pos = this.direction <= 0 ? -200 : 200;
                this.fadeOutTargetPos = new Vector3(map.transform.localPosition.x + pos, 0, 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns to the Dragging state with a zero target, so Update eases the current page back
        /// to the origin.
        /// </summary>
        public void Undo()
        {
            this.currentTweenState = WorldMapTween.TweenState.Dragging;
            this.dragTargetPos = Vector3.zero;
        }
        /// <summary>
        /// Tiny movements of 0.1 or less keep the previous target.
        /// </summary>
        private void CaculateDragPos(float distance)
        {
            if (Mathf.Abs(distance) <= 0.1f)
            {
                return;
            }

            dragTargetPos = new Vector3( distance * 2, 0, 0 );
        }

        /// <summary>
        /// Per-frame driver: Dragging eases the current page, Auto runs the two-page slide, and
        /// other states leave the pages alone. A held Escape raises onApplicationQuit when NoEscape
        /// is off and a 0.5 UI lock is obtained.
        /// </summary>
        private void Update()
        {

            if (this.currentTweenState == WorldMapTween.TweenState.Dragging)
            {
                this.DragMap();
            }
            else if (this.currentTweenState == WorldMapTween.TweenState.Auto)
            {
                this.TweenMap();
            }

            if (Input.GetKey(KeyCode.Escape) && (WorldMapView_New.NoEscape == false) && LockUI(0.5f))
            {
                this.onApplicationQuit();
            }

        }

        /// <summary>
        /// The index is clamped first so a stale value cannot read past the list. The page moves a
        /// deltaTime * 20 fraction of the gap each frame and stops within 1 unit.
        /// </summary>
        private void DragMap()
        {
            currentMapIndex = Mathf.Clamp(currentMapIndex, 0, _currentMap.Count - 1);
            var map = this._currentMap[currentMapIndex].gameObject;
            if (map != null)
            {

                if (Mathf.Abs(map.transform.localPosition.x - dragTargetPos.x) > 1f)
                {
                    map.transform.localPosition = Vector3.Lerp(map.transform.localPosition, dragTargetPos, Time.deltaTime * 20);
                }
                else
                {
                    map = null;
                }
            }
        }

        /// <summary>
        /// Moves both pages of a slide each frame. The state returns to None only when both are
        /// within 1 unit of their targets in the same frame.
        /// </summary>
        private void TweenMap()
        {
            var fadeoutMap = this._currentMap[this.fadeOutMapIndex].gameObject;
            if (fadeoutMap != null)
            {

                var pos = fadeoutMap.transform.localPosition;
                if (Mathf.Abs(pos.x - this.fadeOutTargetPos.x) > 1f)
                {
                    fadeoutMap.transform.localPosition = Vector3.Lerp(fadeoutMap.transform.localPosition, this.fadeOutTargetPos, Time.deltaTime * 20);
                    var widget = fadeoutMap.GetComponent<UIWidget>();
                    var color = widget.color;
                    // Alpha falls at 0.7 times the position rate, so the page trails its movement
                    // while fading.
                    color.a = Mathf.Lerp(color.a, 0, Time.deltaTime * 20 * 0.7f);
                    widget.color = color;
                }
                else
                {
                    var widget = fadeoutMap.GetComponent<UIWidget>();
                    var color = widget.color;
                    color.a = 0;
                    widget.color = color;
                    // Once arrived, the outgoing page is parked at ±HORIZONTAL_WIDTH by direction,
                    // and its alpha is reset to 1 so it is visible when it next slides in.
                    if (this.direction > 0)
                    {
                        fadeoutMap.transform.localPosition = new Vector3(WorldMapTween.HORIZONTAL_WIDTH, 0, 0);
                    } else
                    {
                        fadeoutMap.transform.localPosition = new Vector3(-WorldMapTween.HORIZONTAL_WIDTH, 0, 0);
                    }

                    color.a = 1;
                    widget.color = color;
                    fadeoutMap = null;
                }
            }

            var fadeinMap = this._currentMap[this.currentMapIndex].gameObject;
            if (fadeinMap != null)
            {
                if (Mathf.Abs(fadeinMap.transform.localPosition.x - this.fadeInTargetPos.x) > 1f)
                {
                    fadeinMap.transform.localPosition = Vector3.Lerp(fadeinMap.transform.localPosition, this.fadeInTargetPos, Time.deltaTime * 20);
                    var widget = fadeinMap.GetComponent<UIWidget>();
                    var color = widget.color;
                    color.a = Mathf.Lerp(color.a, 1, Time.deltaTime * 20 * 0.7f);
                    widget.color = color;
                }
                
                else
                {
                    var widget = fadeinMap.GetComponent<UIWidget>();
                    var color = widget.color;
                    color.a = 1;
                    widget.color = color;
                    fadeinMap = null;
                }
            }

            if (fadeinMap == null && fadeoutMap == null)
            {
                this.currentTweenState = WorldMapTween.TweenState.None;
            }
        }

        /// <summary>
        /// Collects children named Map1, Map2, and so on until a name is missing.
        /// GetMaxShowMapCount caps how many stay active, and a negative value means no cap. With a
        /// cap of 2 and Map1 to Map4, Map3 and Map4 are deactivated and two pages are returned. A
        /// cap of 0 hides all of them.
        /// </summary>
        private List<GameObject> getActivityMap(GameObject panel)
        {
            int amountMap = ModelInstance.Instance.acitivtyConfigService.GetMaxShowMapCount();
            List<GameObject> maps = new List<GameObject>();
            int index = 1;
            while (true)
            {
                var t = panel.transform.FindChild("Map" + index);
                if (t == null)
                {
                    break;
                }
                bool needAdd = true;
                if (amountMap >= 0)
                {
                    if (index > amountMap)
                    {
                        t.gameObject.SetActive(false);

                        needAdd = false;
                    }
                }

                if (needAdd)
                {
                    t.gameObject.SetActive(true);
                    maps.Add(t.gameObject);
                }

                ++index;
            }
            return maps;
        }

        public void OnRefreshEventSpecialLevel(WorldMapEventSpecialLevelView specialLevelView)
        {
            if (this.onRefreshEventSpecialLevel != null)
            {
                this.onRefreshEventSpecialLevel(specialLevelView);
            }
        }


        public void OnRefreshSerialLevel(WorldMapSerialLevelView serialLevelView)
        {
            if (this.onRefreshSerialLevel != null)
            {
                this.onRefreshSerialLevel(serialLevelView);
            }
        }

        /// <summary>
        /// Adds up the user's stars over each avatar key's sub-levels. The avatar slot is key /
        /// 1000 - 1, so key 2000 updates newYearAvatars[1].
        /// </summary>
        public void UpdateNewyearAvatars(IUser userData)
        {
            foreach (var level in NewYear_Data.newyear_lv_avatar.Keys)
            {
                List<int> subLevels = NewYear_Data.newyear_lv_avatar[level];
                int stars = 0;
                for (int i = 0; i < subLevels.Count; ++i)
                {
                    stars += userData.GetStars(subLevels[i]);
                }
                int index = (level / 1000) - 1;

                newYearAvatars[index].SetStars(stars);
            }
        }

        public bool isBossLevel(int level)
        {
            return this.bossNodeLevelID.Contains(level);
        }

        private void Awake()
        {
            startLevel = LevelType.EVENT_AREAR_START_LEVEL;
        }

        /// <summary>
        /// Forwards the world map's unlock-finished event, gated by an 0.8 UI lock.
        /// </summary>
        private void OnUnlockAnimationFinished()
        {
            if (LockUI(0.8f) == false)
            {
                return;
            }
            this.onUnlockAnimationFinished();
        }

        public void OnLevelClicked(int index)
        {
            if (LockUI(0.8f) == false)
            {
                return;
            }
            this.onLevelClicked(index);
        }

        /// <summary>
        /// Subscribers are checked before the lock, so no lock is taken when nobody listens.
        /// </summary>
        public void OnSpecialLevelClicked(int levelId, int preLevelId)
        {
            if (null != this.onSpecialLevelClicked)
            {
                if (LockUI(0.8f) == false)
                {
                    return;
                }
                this.onSpecialLevelClicked(levelId, preLevelId);
            }
        }


        public void OnSerialLevelClicked(List<int> levels, int preLevelId)
        {
            if (this.onSerialLevelClicked != null)
            {
                if (LockUI(0.8f) == false)
                {
                    return;
                }
                this.onSerialLevelClicked(levels, preLevelId);
            }
        }

        /// <summary>
        /// Undoes the two subscriptions made in Start and releases GAF movies under this object.
        /// </summary>
        private void OnDestroy()
        {
			worldmap.onLevelClicked -= OnLevelClicked;
			worldmap.onUnlockAnimationFinished -= OnUnlockAnimationFinished;
			ResourcesReloadManager.RemoveAllGafMovies( this.gameObject );
        }

        /// <summary>
        /// Builds level views once. Each child of a page's WorldMapPathNodes is a level node whose
        /// name must parse as an int, because int.Parse throws otherwise. It gets a clone of the
        /// boss model for boss levels, or else of the per-event LevelNode_New_ template under this
        /// transform when present, or of levelNode. The clone sits inside an offset child shifted
        /// by its node_offset. It needs _currentMap filled first, or nothing is built.
        /// </summary>
        private void Init(bool canJumpLevel = false)
        {
            if (this.isInit)
                return;
            List<WorldMapLevelView_New> tmpLevelView = new List<WorldMapLevelView_New>();

            for (int i = 0; i < _currentMap.Count; i++)
            {
                GameObject pathGo = this._currentMap[i].GetComponentInChildren<WorldMapPathNodes>().gameObject;

                Transform path = pathGo.transform;
                this._levelViews = new WorldMapLevelView_New[path.childCount];
                Transform node = null;
                GameObject item = null;
                UISprite nodeSprite = null;
                WorldMapLevelView_New levelViewTemp = null;
                WorldMapLevelView_New lastLevelView = null;
                GameObject offsetNode = new GameObject();
                int levelNum = 0;
                int levelIndex = 0;
                for (levelNum = 0; levelNum < path.childCount; levelNum++)
                {
                    node = path.GetChild(levelNum);
                    // Node name plus startLevel gives the level index used for the boss check. The
                    // view's own levelIndex is set later in UpdateLevelNum, from the name alone.
                    levelIndex = startLevel + int.Parse(node.name);
                    if (isBossLevel(levelIndex))
                    {
                        item = GameObject.Instantiate(bossNodeModel.gameObject) as GameObject;
                    }
                    else if (lastLevelView == null)
                    {
                        var childt = transform.FindChild("LevelNode_New_" + ModelInstance.Instance.acitivtyConfigService.eventMapId);
                        if (childt != null )
                        {
                            item = GameObject.Instantiate(childt.gameObject) as GameObject;
                        }
                        else
                        {
                            item = GameObject.Instantiate(levelNode) as GameObject;
                        }
                    }
                    else
                    {
                        item = lastLevelView.gameObject;
                    }

                    nodeSprite = node.GetComponent<UISprite>();
                    // The node's sprite is cleared so only the cloned level view shows.
                    nodeSprite.spriteName = string.Empty;

                    item.name = node.name;
                    item.gameObject.SetActive(true);

                    offsetNode = new GameObject();
                    offsetNode.transform.SetParent(node);
                    offsetNode.transform.localScale = Vector3.one;
                    offsetNode.name = item.name + "_offset";
                    offsetNode.layer = item.layer;
                    item.transform.SetParent(offsetNode.transform);
                    item.transform.localPosition = Vector3.one;
                    item.transform.localScale = Vector3.one;
                    var indexMap = int.Parse(item.name);

                    levelViewTemp = item.GetComponent<WorldMapLevelView_New>();
                    offsetNode.transform.localPosition = levelViewTemp.node_offset;
                    tmpLevelView.Add(levelViewTemp);
                }
            }
			// Sorting by numeric name puts views from all pages in level order, which
			// UpdateLevelProgress relies on when matching them to starsPerLevel.
			tmpLevelView.Sort(delegate(WorldMapLevelView_New a, WorldMapLevelView_New b)
				{ 
					return int.Parse(a.name).CompareTo(int.Parse(b.name));
				});
			_levelViews = tmpLevelView.ToArray ();
            this.UpdateLevelNum(canJumpLevel);

            this.isInit = true;
        }

        /// <summary>
        /// Hooks world map events, builds views unless UpdateLevelProgress already did, and
        /// releases the UI lock.
        /// </summary>
        private void Start()
        {
            this.worldmap.onLevelClicked += OnLevelClicked;
            this.worldmap.onUnlockAnimationFinished += OnUnlockAnimationFinished;
            this.Init();
            this.UnlockUI();

            this.ForIPhoneX();
        }

        private void ForIPhoneX()
        {
            // Integer division, so this scales PanelActivity to 0.88 only when the screen height
            // is at least twice its width.
            if (Screen.height / Screen.width >= 2)
            {
                this.PanelActivity.transform.localScale = new Vector3(0.88F, 0.88F);
            }
        }

        /// <summary>
        /// The boss view's levelIndex is passed minus one to the normal level click path.
        /// </summary>
        public void OnBossLevelClicked(WorldMapBossLevelView bossNode)
        {
            bossNode.PlayClickAnimation();
            this.OnLevelClicked(bossNode.levelIndex - 1);
        }

        /// <summary>
        /// Sets each view's levelIndex from its name, then hides or refreshes the number label.
        /// Init passes canJumpLevel here, which hides the numbers.
        /// </summary>
        public void UpdateLevelNum(bool isHideLevelNumber = false)
        {
            for (int i = 0; i < _levelViews.Length; i++)
            {
                var levelView = _levelViews[i];
                levelView.levelIndex = levelView.name.ToInt();
                if (isHideLevelNumber)
                {
                    levelView.HideLevelNumber();
                }
                else
                {
                    levelView.RefreshLevelNumber();
                }
            }
        }
        /// <summary>
        /// Every view whose levelIndex equals newLevel plays the star animation with newStarNum.
        /// </summary>
        public void PlayNewLevelAnimation(int newLevel, int newStarNum)
        {
            for (int i = 0; i < _levelViews.Length; i++)
            {
                var levelView = _levelViews[i];
                if (newLevel == levelView.levelIndex)
                {
                    levelView.PlayGAFAnimation(newStarNum);
                }
            }
        }

        /// <summary>
        /// Builds views if needed, so canJumpLevel here decides number hiding when this runs before
        /// Start, and sets every view's stars before placing the page. In jump mode, starred levels
        /// show their stars and every other level gets 4. Otherwise views inside the array get
        /// their stars, except newLevel, which is left for PlayNewLevelAnimation. The view right
        /// after the array gets 4 and later ones get 0. With 3 entries, views 0 to 2 get stars,
        /// view 3 gets 4 and views 4 and up get 0.
        /// </summary>
        public void UpdateLevelProgress(int maxLevel, int[] starsPerLevel, int newLevel, bool canJumpLevel)
        {
            this.Init(canJumpLevel);

            var levelViewsCount = _levelViews.Length;

            WorldMapLevelView_New levelView = null;
            if (canJumpLevel)
            {
                for (int i = 0; i < levelViewsCount; i++)
                {
                    levelView = _levelViews[i];
                    if (starsPerLevel.Length > i && starsPerLevel[i] > 0)
                    {
                        levelView.SetStars(starsPerLevel[i]);
                    }
                    else
                    {
                        levelView.SetStars(4);
                    }
                }
            }
            else
            {
                for (int i = 0; i < levelViewsCount; i++)
                {
                    levelView = _levelViews[i];
                    var index = i;
                    if (index < starsPerLevel.Length)
                    {
                        if (newLevel != levelView.levelIndex)
                        {
                            levelView.SetStars(starsPerLevel[index]);
                        }
                    }
                    else if (index == starsPerLevel.Length)
                    {
                        levelView.SetStars(4);
                    }
                    else
                    {
                        levelView.SetStars(0);
                    }
                }
            }

            this.UpdateMap(starsPerLevel, canJumpLevel);
        }


        /// <summary>
        /// starNum is 1-based. A null cache array or an index out of range is caught and returns
        /// null, so starNum 0 gives null.
        /// </summary>
        public GAFMovieClip GetFlyStarByID(int starNum)
        {
            try
            {
                GAFMovieClip cache = flyStarsCache[starNum - 1];
                return cache;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Parents a borrowed fly-star clip back under the cache container.
        /// </summary>
        public void ResumeFlyStar(GAFMovieClip cache)
        {
            cache.transform.SetParent(this.flyStarsCacheContainer);
        }
        #endregion
    }
}
