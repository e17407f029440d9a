/*
 * Shows the player's avatar inside _positionContainer and slides that container up and down.
 * RefreshAvatar clears the container and builds either a Spine skeleton (isFullSet) or a
 * frame-animation prefab; the frame prefab's animation-end event raises PlayDefaultAnimation.
 * SetCompanionAnimation later changes the clip on whichever of the two was built. Every vertical
 * move goes through SetCharactersVerticalPosition, which keeps one move coroutine at a time, so a
 * new move cancels the running one. Start fills the table that SetCompanionChargePosition reads,
 * so it has to run first.
 */
using UnityEngine;
using System;
using shaco;
using shaco.Base;
using Alsanor.Utils;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Spine;

namespace Alsanor.Hex4
{
	public class CharacterView : WireableView,  ICharacterView
    {
        #region Inspector
        /// <summary>
        /// Together with MAX_DURATION this sets the slide speed: 1200 units take 2 s, and shorter
        /// moves scale linearly.
        /// </summary>
        private const float MAX_DISTANCE = 1200.0f;
        private const float MAX_DURATION = 2.0f;
        public GameObject _positionContainer;

        private CharacterState currentState;
        private FrameAnimation frameAnimation;

        public Vector3 maxAniScale;
        public Vector3 maxAniOffset;

        /// <summary>
        /// Container y per position; Start and OnDisable park the container at the off value.
        /// </summary>
        private Dictionary<CharacterPosition, int> positionMapping = new Dictionary<CharacterPosition, int>()
        {
            {CharacterPosition.off, -620},
            {CharacterPosition.bottom, 200},
            {CharacterPosition.middle, 200},
            {CharacterPosition.top, 1600},
        };
        public GameObject bottomBar;
        public float bottom_Y_Offset = 80;
        /// <summary>
        /// Only the idle and loaded states get a height; SetCompanionChargePosition ignores any
        /// other state.
        /// </summary>
        private Dictionary<CharacterState, float> companionChargePositionMapping;
        private SkeletonAnimation currentSpineAnim;
        /// <summary>
        /// Kept so the next move can stop this one.
        /// </summary>
        private Coroutine containerRoutine;

        #endregion

        public event Action PlayDefaultAnimation;

        #region implementation
        public bool isFullSet
        {
            get;
            set;
        }

        #region interface api

		public int avatarID
		{
			get;
			set;
		}

        #endregion

        void Start()
        {
            ForIPhoneX();
            companionChargePositionMapping = new Dictionary<CharacterState, float>
            {
                { CharacterState.idle, positionMapping[CharacterPosition.bottom] },
                { CharacterState.idle_50, positionMapping[CharacterPosition.bottom] },
                { CharacterState.idle_75, positionMapping[CharacterPosition.bottom] },
                { CharacterState.loaded, positionMapping[CharacterPosition.bottom] }
            };
            _positionContainer.transform.localPosition = new Vector3(-300, positionMapping[CharacterPosition.off]);
        }

        private void ForIPhoneX()
        {
            // Both operands are ints, so this is integer division: 2436/1125 gives 2 and the bar
            // moves, while 1920/1080 gives 1 and it does not.
            if ((Screen.height / Screen.width) >= 2)
            {
                var lp = bottomBar.transform.localPosition;
                bottomBar.transform.localPosition = new Vector3(lp.x, lp.y + bottom_Y_Offset, lp.z);
                bottomBar.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
            }
        }

        void OnDisable()
        {
            if (_positionContainer != null && _positionContainer.transform != null)
            {
                // Returns the container to the off height, so the next slide starts from there.
                _positionContainer.transform.localPosition = new Vector3(-300, positionMapping[CharacterPosition.off]);
            }
            // Unsubscribes so the frame animation no longer calls into this view.
            RemoveFrameDelegate();
        }

        private void RemoveFrameDelegate()
        {
            if (frameAnimation != null && frameAnimation.spriteAnimation != null)
            {
                frameAnimation.spriteAnimation.onAnimationEnd -= OnAniamtionEnd;
            }
        }
        #region ICharacterView

        public void RefreshAvatar(ICharacterInfo avatar, List<int> items, int miniID, IAvatarAnimation animation)
        {
            // Detached before the old avatar is destroyed; AddAvatarTo subscribes again on the new
            // one.
            RemoveFrameDelegate();
            NGUITools.DestroyChildren(_positionContainer.transform);

            // The full-set path uses the avatarID property, while the other path uses avatar.id.
            if (isFullSet)
            {
                AddAvatarMaxTo(avatarID, _positionContainer.transform, animation.name);
            }
            else
            {
                AddAvatarTo(avatar.id, items, miniID, animation, _positionContainer.transform);
            }
        }

        private void AddAvatarMaxTo(int avatarID, Transform parent, string aniName)
        {
            // Example: avatarID 12 loads "Prefabs/Avatar/12_max". If no prefab is found, the
            // method returns and the container stays empty.
            var skeletonPath = "Prefabs/Avatar/" + avatarID.ToString() + "_max";
            var prefab = ResourcesEx.LoadResourcesOrLocal(skeletonPath) as GameObject;
            if (prefab == null)
            {
                return;
            }
            var instance = GameObject.Instantiate(prefab);
            instance.transform.SetParent(parent);
            instance.transform.localPosition = maxAniOffset;
            instance.transform.localScale = maxAniScale;
            instance.gameObject.SetActive(true);
            instance.name = avatarID.ToString();

            var animateObject = instance.GetComponent<SkeletonAnimation>();
            Spine.AnimationState state = animateObject.state;
            // Track 0 starts on the looping "normal" clip.
            state.SetAnimation(0, "normal", true);
            currentSpineAnim = animateObject;
        }

        private GameObject GetAvatarByID(int id)
        {
            // Path has no suffix, e.g. id 12 loads "Prefabs/Avatar/12".
            GameObject prefab = ResourcesEx.LoadResourcesOrLocal("Prefabs/Avatar/" + id.ToString()) as GameObject;
            GameObject gob = GameObject.Instantiate(prefab);
            return gob;
        }

        private void AddAvatarTo(int avatarID, List<int> items, int miniID, IAvatarAnimation animation, Transform parent)
        {
            List<int> gotItemIDs = items;
            var gob = GetAvatarByID(avatarID);
            frameAnimation = gob.GetComponent<FrameAnimation>();
            var avataranim = animation;
            var characterAnim = avataranim.GetFrameAnimation(gotItemIDs, miniID);
            // Layer 10 is the same layer SetCompanionAnimation replaces later.
            frameAnimation.SetAnimationLayer(characterAnim, 10, true);

            gob.transform.SetParent(parent);
            gob.transform.localPosition = Vector3.zero;
            gob.transform.localScale = Vector3.one;
            gob.gameObject.SetActive(true);
            gob.name = avatarID.ToString();
            // When the clip ends, OnAniamtionEnd raises PlayDefaultAnimation.
            frameAnimation.spriteAnimation.onAnimationEnd += OnAniamtionEnd;
        }

        public void SetCharacterPosition(CharacterPosition position, float delay, Action callback)
        {
            // An inactive object cannot start coroutines, so the call is dropped, callback
            // included.
            if (this.gameObject.activeInHierarchy)
            {
                if (_positionContainer != null)
                {
                    // Compares absolute heights. From off (-620) to bottom (200): |620 - 200| =
                    // 420, so the slide takes 0.7 s; from -620 to top (1600) it is 980, about 1.63
                    // s.
                    float distance = Mathf.Abs(Mathf.Abs(_positionContainer.transform.localPosition.y) - Mathf.Abs(positionMapping[position]));
                    float duration = Mathf.Abs(distance / MAX_DISTANCE * MAX_DURATION);
                    if (callback != null)
                    {
                        // Runs in its own coroutine, so the callback still fires after delay plus
                        // travel time even if a later move replaces containerRoutine.
                        StartCoroutine(DelayCallback(callback, duration + delay));
                    }
                    SetCharactersVerticalPosition(duration, positionMapping[position], delay);
                }
                else
                {
                    Log.Warning("CharacterView:: _positionContainer NullReference", string.Empty);
                }
            }
        }

        public void SetCharacterExpression(CharacterState state, bool once = false)
        {
        }

        public void SetCompanionChargePosition(CharacterState state)
        {
            float pos;
            if (companionChargePositionMapping.TryGetValue(state, out pos))
            {
                // Fixed 1 s move with no delay.
                this.SetCharactersVerticalPosition(1, pos);
            }
        }

        private void ResetToPrevious(Spine.AnimationState state, int index)
        {
            SetCompanionChargePosition(currentState);
        }

        private void SetCharactersVerticalPosition(float time, float targetPosition, float delay = 0)
        {
            // Keeps two coroutines from writing the container position at the same time.
            if (containerRoutine != null)
            {
                StopCoroutine(containerRoutine);
            }
            containerRoutine = StartCoroutine(AnimateContainer(time, _positionContainer.transform.localPosition.y, targetPosition, Equations.QuadEaseInOut, delay));
        }

        IEnumerator AnimateContainer(float duration, float startValue, float endValue, EquationDelegate equation, float delay = 0)
        {
            // When start equals end the coroutine exits at once, without waiting the delay and
            // without writing anything.
            if (startValue == endValue) { yield break; }
            float diff = endValue - startValue;
            float t = 0;

            // x and z are captured once, and only y changes afterwards.
            Vector3 pos = _positionContainer.transform.localPosition;
            yield return new WaitForSeconds(delay);
            while (t < duration)
            {
                pos.y = startValue + equation(t, duration, 0, diff);
                _positionContainer.transform.localPosition = pos;
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // Final write lands exactly on endValue, since the last step can overshoot.
            pos.y = endValue;
            _positionContainer.transform.localPosition = pos;
        }

        IEnumerator DelayCallback(Action callback, float delay)
        {
            yield return new WaitForSeconds(delay);
            callback();
        }

        public void SetCompanionAnimation(List<int> gotItemIDs, int miniID, IAvatarAnimation animation, bool isLoop)
        {
            if (isFullSet)
            {
                // Rebuilds the Spine avatar if none exists yet, for example when this runs before
                // RefreshAvatar.
                if (currentSpineAnim == null)
                {
                    NGUITools.DestroyChildren(_positionContainer.transform);
                    AddAvatarMaxTo(avatarID, _positionContainer.transform, animation.name);
                }
                // "idle" maps to the Spine clip "normal"; any other name is passed through and
                // must exist in the skeleton.
                if (animation.name == "idle")
                {
                    currentSpineAnim.state.SetAnimation(0, "normal", isLoop);
                }
                else
                {
                    currentSpineAnim.state.SetAnimation(0, animation.name, isLoop);
                }
            }
            else
            {
                // The frame path does nothing until AddAvatarTo has set frameAnimation.
                if (frameAnimation == null)
                {
                    return;
                }
                var characterAnim = animation.GetFrameAnimation(gotItemIDs, miniID);
                frameAnimation.SetAnimationLayer(characterAnim, 10, isLoop);
            }
        }
        #endregion

        private void OnAniamtionEnd()
        {
            PlayDefaultAnimation();
        }

        private void OnDestroy()
        {
            ResourcesReloadManager.RemoveAllGafMovies(this.gameObject);
        }
        #endregion interface
    }
}
