/*
 * Mini-level screen view. It shows character progress markers, skill icons, reward labels, an
 * animated mini character built from either a GAF clip or a Spine skeleton, and an avatar preview,
 * and it passes button presses on as events. RefreshMiniAniState loads the character prefab by id
 * and loops a lock or unlock animation; GAF clips get a stop callback that replays part of the
 * clip. OnCancel and OnStartMiniGame clear the spawned children after a delay through the
 * main-thread queue, and they check whether the view has been destroyed by then.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GAF.Core;

namespace Alsanor.Hex4 {
	public class MiniLevelView : WireableView, IMiniLevelView {
		public UIButton         startBtn;
        public UIButton         avatarBtn;
		public MiniCharItem[]   progressitems;
		public UILabel          subTitle;
		public UILabel          mini_start_skill;
		public UILabel          mini_end_skill;
		public GameObject       avatarShowContainer;
		public GameObject       mc_container;
        public GameObject       gotMini;
        public GameObject       notGotMini;
        public UISprite         nakedSkill;
        public UISprite         miniSkill1;
        public UISprite         miniSkill2;
        
        private GAFMovieClip currentMC;
        private Spine.Unity.SkeletonAnimation spineMC;

		public event Action onCancel;

		public event Action onStartMiniGame;

		public event Action onAvatar;

		public event Action<int> onClickMiniChar;
		
		/// <summary>
		/// Both replay handlers are detached because which one was attached depends on the last
		/// state passed to RefreshMiniAniState.
		/// </summary>
		public void OnCancel() {
            if (currentMC != null) {
                currentMC.on_stop_play -= LockReplay;
                currentMC.on_stop_play -= UnlockReplay;
            }
			if(spineMC != null) {
				spineMC = null;
			}
			this.onCancel();

			// Cleanup runs 0.4 s later; the `this == null` check uses Unity's destroyed-object
			// equality, so a view destroyed in the meantime is skipped.
			Hex4.Loom.QueueOnMainThread ( () => {
				if(this == null) {
					return;
				}
				this.DestroyAllGAF();
				NGUITools.DestroyChildren (this.mc_container.transform);
				NGUITools.DestroyChildren(this.avatarShowContainer.transform);
			}, 0.4f);
		}

		/// <summary>
		/// states needs at least as many entries as progressitems; entry i sets marker i.
		/// </summary>
		public void SetLevelsProgress(List<int> states) {
			for(int i = 0; i < this.progressitems.Length; i++) {
				MiniCharItem obj = this.progressitems[i];
				obj.SetState(states[i]);
			}
		}

		/// <summary>
		/// The start and avatar buttons are mutually exclusive; exactly one is visible.
		/// </summary>
		public void SetStartBtnState(bool value){
			this.startBtn.gameObject.SetActive(value);
            avatarBtn.gameObject.SetActive(!value);
		}
        
        public void RefreshSkill(ISkill nakedSkill, ISkill miniSkill, bool isGotMini){
            if(isGotMini){
                gotMini.SetActive(true);
                notGotMini.SetActive(false);
            } else{
                gotMini.SetActive(false);
                notGotMini.SetActive(true);
            }
            // Both mini skill sprites get the same icon, one under the got group and one under the
            // not-got group.
            this.nakedSkill.spriteName = nakedSkill.icon;
            this.miniSkill1.spriteName = miniSkill.icon;
            this.miniSkill2.spriteName = miniSkill.icon;
        }

        /// <summary>
        /// Replaces the animated character. The old children are destroyed, a fresh copy is
        /// parented, and the prefab's local position and scale are reapplied, because SetParent
        /// keeps the world position by default.
        /// </summary>
        IEnumerator RefreshMiniStartCoroutine(int miniID, int state) {
			NGUITools.DestroyChildren(this.mc_container.transform);
			GameObject avatarCopy = this.GetMiniMCByID(miniID, state);
			Vector3    localPos   = avatarCopy.transform.localPosition;
			Vector3    localScale = avatarCopy.transform.localScale;
			avatarCopy.transform.SetParent(this.mc_container.transform);
			avatarCopy.transform.localPosition = localPos;
			avatarCopy.transform.localScale = localScale;
			avatarCopy.gameObject.SetActive(true);
			// A GAF clip is preferred; the Spine component is looked up only when no GAF clip is
			// present.
			currentMC = avatarCopy.GetComponent<GAFMovieClip>();
			if(currentMC == null) {
				spineMC = avatarCopy.GetComponent<Spine.Unity.SkeletonAnimation>();
			}
			// The animation is chosen only after two end-of-frame waits following activation.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			var aniName = "lock";
			if(currentMC != null) {
				// A state above 0 (got or selected) plays the unlock animation; 0 or -1 plays
				// lock.
				if (state > 0) {
					aniName = "unlock";
                    // Removing before adding keeps a single subscription when this runs again for
                    // the same clip.
                    currentMC.on_stop_play -= UnlockReplay;
                    currentMC.on_stop_play += UnlockReplay;
				} else {
                    currentMC.on_stop_play -= LockReplay;
                    currentMC.on_stop_play += LockReplay;
				}
                
                currentMC.setSequence(aniName, true);
			} else {
				if(state > 0) {
					aniName = "unlock";
				}
				// Track 0 is cleared and the chosen animation loops on it.
				spineMC.state.ClearTrack(0);
				spineMC.state.SetAnimation(0, aniName, true);

            }
		}

        //刷新动画
		public void RefreshMiniAniState(int miniID, int state) {
			StartCoroutine(this.RefreshMiniStartCoroutine (miniID, state));
		}

        void LockReplay(GAFInternal.Core.IGAFMovieClip mc_param){
            // When the lock clip stops, it restarts from frame 1.
            currentMC.gotoAndPlay(1);
        }

        void UnlockReplay(GAFInternal.Core.IGAFMovieClip mc_param){
            // When the unlock clip stops, it replays only its last 30 frames; a 120-frame clip
            // resumes at frame 90.
            uint framesCount = currentMC.getFramesCount();
            currentMC.gotoAndPlay(framesCount-30);
        }


		GameObject GetMiniMCByID(int miniID, int state) {
			// The prefab path uses only miniID, for example "Prefabs/Avatar/Mini/5_rescue" for id
			// 5.
			GameObject go = shaco.ResourcesEx.LoadResourcesOrLocal("Prefabs/Avatar/Mini/"+miniID+"_rescue") as GameObject;
			GameObject miniCopy = UnityEngine.Object.Instantiate<GameObject>(go);
			return miniCopy;
		}

		public void SetLabels(string subTitle, string miniReward) {
			this.subTitle.text = subTitle;
			// The same reward text goes to both the start and end skill labels.
			this.mini_start_skill.text = miniReward;
			this.mini_end_skill.text = miniReward;

        }

		public void RefreshShowAvatar(ICharacterInfo avatar, IAvatarAnimation animationt) {
			// The previous preview is destroyed first, so only one avatar is shown at a time.
			NGUITools.DestroyChildren (this.avatarShowContainer.transform);
			this.AddAvatarTo(avatar.id, animationt, this.avatarShowContainer.transform, new Vector3(1f, 1f, 1f));
		} 

		private void AddAvatarTo(int avatarID, IAvatarAnimation animation, Transform parent, Vector3 scale) {
			GameObject avatarGO = this.GetAvatarByID(avatarID);
			FrameAnimation avatarFrame = avatarGO.GetComponent<FrameAnimation>();
			IAvatarAnimation thisAnimation = animation;
			// Layers are requested with an empty list and 0, then applied to the avatar's
			// FrameAnimation before it is placed at the container origin.
			Dictionary<int, IAnimationLayer> layersAnimation = thisAnimation.GetFrameAnimation(new List<int>(), 0);
			avatarFrame.SetAnimationLayer(layersAnimation, 70, true);
			avatarGO.transform.SetParent(parent);
			avatarGO.transform.localPosition = Vector3.zero;
			avatarGO.transform.localScale = scale;
			avatarGO.gameObject.SetActive(true);
		}

		private GameObject GetAvatarByID(int id) {
			GameObject go = shaco.ResourcesEx.LoadResourcesOrLocal("Prefabs/Avatar/"+id.ToString()) as GameObject;
			GameObject avatarCopy = UnityEngine.Object.Instantiate<GameObject>(go);
			return avatarCopy;
		}

		public void OnStartMiniGame() {
			// A false result from LockUI means the press is ignored. Otherwise the event fires
			// after 0.2 s and the containers are cleared after 0.6 s.
			if(!this.LockUI(0.4f)) {
				return;
			}
			Hex4.Loom.QueueOnMainThread ( () => {
				if(this == null) {
					return;
				}
				NGUITools.DestroyChildren (this.mc_container.transform);
				NGUITools.DestroyChildren(this.avatarShowContainer.transform);
			}, 0.6f);
			this.StartCoroutine (this.DelayInvoke (this.onStartMiniGame, 0.2f));
		}

		public void OnAvatar() {
			// Uses the same lock and delay as starting the game but leaves the spawned characters
			// in place.
			if(!this.LockUI(0.4f)) {
				return;
			}
			this.StartCoroutine (this.DelayInvoke (this.onAvatar, 0.2f));
		}

		public void DeleteGAF(GAFMovieClip mc){
			if (mc != null) {
				// The clip's GameObject is destroyed at once, then unused assets are unloaded.
				UnityEngine.Object.DestroyImmediate (mc.gameObject);
				mc = null;
				UnityEngine.Resources.UnloadUnusedAssets();
			}
		}

		private void DestroyAllGAF() {
		}


		void OnDestroy(){
			// Removes the GAF movies registered under this object when the view is destroyed.
			Hex4.ResourcesReloadManager.RemoveAllGafMovies (this.gameObject);
		}
	}
}
