/*
 * Drives one level node on the world map: its number label, an Animator controlled by an integer
 * "state", a reward bubble, and a GAF fly-star clip borrowed from the parent world map view.
 * PlayGAFAnimation waits briefly, takes a clip from the view, parents it under flyStarContainer
 * and plays it. When the clip stops, DelayAnimaton hands the clip back through ClearGAF and
 * reapplies the stored state through SetStars. Start finds the parent view and sets _isInit, which
 * WaitSetBubblePic waits for.
 */
using UnityEngine;
using System.Collections;
using System;

using GAF.Core;
namespace Alsanor.Hex4  {
	public class WorldMapLevelView_New : MonoBehaviour, IWorldMapLevelView_New {
		/// <summary>
		/// These values are written to the Animator's "state" integer; 1 to 3 are star counts.
		/// </summary>
		public const int Locked = 0;
		public const int Star_1 = 1;
		public const int Star_2 = 2;
		public const int Star_3 = 3;
		public const int Current = 4;
		public const int Flying = 5;

		public int levelIndex;
		public UISprite nodeSprite;
		public UILabel label;
		private GAF.Core.GAFMovieClip currentFlyAni = null;
		public GameObject flyStarContainer;

		private IBaseWorldMapView worldMapView;

		public Animator animator;

		public Animation clickAnimation;

		public float ANIMATION_INTERVAL = 0.1f;

		private int currentState;

		public Vector3 node_offset;


		// Use this for initialization
		protected virtual void Start() {
			worldMapView = GetComponentInParent<IBaseWorldMapView>();
			_isInit = true;
		}

		private void OnDestroy() {
			ClearGAF();

			worldMapView = null;
		}

		public virtual LEVEL_TYPE nodeType {
			get { return LEVEL_TYPE.NORMAL; }
		}

		public UISprite RewardSprite {get;set;}

		public GameObject RewardNode{get;set;}

		private void OnEnable() {
			this.transform.localScale = Vector3.one;
		}

		public void RefreshLevelNumber() {
			if(this.label != null) label.text = this.levelIndex.ToString();
		}

		public void HideLevelNumber() {
			if(this.label != null) label.text = String.Empty;
		}

		public void PlayGAFAnimation(int starIndex) {
			// Zero or negative indices are raised to 1, so the fly-star lookup never gets an index
			// below 1.
			if(starIndex <= 0) {
				starIndex = 1;
			}
			// The state is saved here so that DelayAnimaton can reapply it when the fly clip
			// stops.
			currentState = starIndex;
			StartCoroutine(DelayNodeFlyingAni(starIndex));
		}

		System.Collections.IEnumerator DelayNodeFlyingAni(int startIndex) {
			yield return new WaitForSeconds(0.5f);

			currentFlyAni = worldMapView.GetFlyStarByID(startIndex);


			if(currentFlyAni != null)
			{
				try
				{
					currentFlyAni.transform.SetParent(flyStarContainer.transform);
					 currentFlyAni.transform.localPosition = Vector3.zero;
					 currentFlyAni.transform.localScale = Vector3.one;
					currentFlyAni.gameObject.SetActive(true);
					// The clip's stop event triggers the cleanup. ClearGAF removes this handler
					// before the clip goes back to the view.
					currentFlyAni.on_stop_play+=this.DelayAnimaton;

					currentFlyAni.gotoAndPlay(1);
				}
				catch (Exception)
				{
					bool isNull = currentFlyAni == null;
					Log.Error("DelayNodeFlyingAni currentFlyAni is null"+isNull+" "+levelIndex, string.Empty);
				}

				// Timeline of the sequence: the clip starts 0.5 s after the call, the Animator is
				// enabled 0.4 s after that, and the Flying state is set at the end of the
				// following frame.
				yield return new WaitForSeconds(0.4f);

				try
				{

					animator.enabled = true;
				}
				catch (Exception)
				{
					bool isNull = animator == null;
					Log.Error("DelayNodeFlyingAni animator is null"+isNull+" "+levelIndex, string.Empty);
				}
				yield return new WaitForEndOfFrame();

				try
				{
					animator.SetInteger("state", Flying);
				}
				catch (Exception)
				{
					bool isNull = animator == null;
					Log.Error("DelayNodeFlyingAni animator is null"+isNull+" "+levelIndex, string.Empty);
				}
			}
		}

		public void StopGAFAnimation() {
			ClearGAF();
		}

		/// <summary>
		/// Enables the Animator and drives it to newState, which currentState also keeps for later
		/// restores. levelIndex is 1-based, so the user's stars are read at levelIndex - 1.
		/// </summary>
		public virtual void SetStars(int newState) {
			animator.enabled = true;
			currentState = newState;
			animator.SetInteger("state", this.currentState);

			int stars = ModelInstance.Instance.user.GetStars(levelIndex - 1);
			if(stars > 0 && stars != currentState && currentState != Current && currentState != Flying && currentState != Locked) {
				animator.SetInteger("state", this.currentState);
			}
		}

		public void OnDisableAnimator() {
			animator.enabled = false;
		}

		/// <summary>
		/// Stop handler of the fly clip: returns the clip to the view, then reapplies the state
		/// saved by PlayGAFAnimation.
		/// </summary>
		public void DelayAnimaton(GAFInternal.Core.IGAFMovieClip _mc) {
			ClearGAF();

			SetStars(currentState);
		}
		public void ClearGAF() {

			// The clip is handed back only when the view is known, but the reference is cleared in
			// every case.
			if(currentFlyAni != null && worldMapView!=null)
			{
				currentFlyAni.on_stop_play-=this.DelayAnimaton;
				currentFlyAni.gameObject.SetActive(false);
				worldMapView.ResumeFlyStar(currentFlyAni);
			}

			currentFlyAni = null;
		}

		private bool _isInit;

		public void SetBubblePic( string picName, bool show) {
			StartCoroutine(WaitSetBubblePic(picName, show));
		}
		System.Collections.IEnumerator WaitSetBubblePic( string picName, bool show) {
			// Polls once per frame until Start has set _isInit.
			while(!_isInit) {
				yield return null;
			}
			RewardNode.SetActive(show);
			// When hiding, the coroutine yields one frame and then still assigns the sprite name.
			if(!show) {
				yield return null;
			}
			RewardSprite.spriteName = picName;
			yield return null;
		}
	}
}
