/*
 * Controls a mini-level node on the world map: its lock animator, reward animator, star sprites
 * and star tip. The parent WorldMapView_New refreshes it and receives its clicks. In
 * preMiniLockState, 1 means the star and level requirements are met and 2 means unlocked. Tapping
 * a ready lock unlocks it, tells the view, and two seconds later asks the view to show the mini
 * level; any other tap plays state 3 and shows the tip.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using shaco.Base;
using shaco;

namespace Alsanor.Hex4
{
	public class WorldMapMiniLevelView : MonoBehaviour 
	{		
		public const int CORNER_STATE_IDLE = 0;
		public const int CORNER_STATE_ACTIVATE = 1;
		public const int CORNER_STATE_OPEN = 2;
		public const int CORNER_STATE_CLICK = 3;

		public int miniID;
		public UILabel label;
		public UISprite[] progress, progress_shadow;

		public Animator miniStateAnimator, preMiniLockAnimator;

		[HideInInspector]
		public WorldMapView_New worldMapView;

		public Transform tipParent;

		[HideInInspector]
		public int currentState;

		[HideInInspector]
		public int worldMapStartLevel;
		
		[HideInInspector]
		public int requireStarNum;
		[HideInInspector]
		public int currentStarNum;
		
		public System.Action<int,int,Action> payUnlock;

		private int preMiniLockState;

        public int unlockLevel
        {
            get;
            set;
        }

        public int currentLevel
        {
            get;
            set;
        }
		
		public void Start() {
			worldMapView = GetComponentInParent<WorldMapView_New>();

			WorldMapPath_New pathview = GetComponentInParent<WorldMapPath_New> ();
			// Needs a WorldMapPath_New above it; its startLevel is copied before the first
			// refresh.
			worldMapStartLevel = pathview.startLevel;

			Refresh ();
		}
		
		public void OnEnable()
		{
			// Skipped on the first enable, which comes before Start sets worldMapView.
			if (worldMapView != null) worldMapView.OnRefreshMiniLevel(this);
		}
				
		public void Refresh()
		{
			HideTip ();
			worldMapView.OnRefreshMiniLevel(this);
		}

		public void OnPreMiniLevelClick()
		{
			// This handler reads the lock state from the animator, while OnMiniLevelClick uses
			// preMiniLockState.
			int state = preMiniLockAnimator.GetInteger("state");

			DefaultButton.audioService.Play(AudioId.GachaStart);
			if (state == 1)
			{
				preMiniLockAnimator.SetInteger("state",2);
				preMiniLockState = 2;
				worldMapView.OnMiniLockClick(miniID);

				// OnDelayShowMiniLevelView and DelayReset are invoked by name, so renaming them
				// breaks the delays.
				this.Invoke("OnDelayShowMiniLevelView", 2f);
			}
			else
			{
				preMiniLockAnimator.SetInteger("state",3);
				ShowTip ();
				this.Invoke("DelayReset",0.5f);
			}
		}

		void DelayReset()
		{
			preMiniLockAnimator.SetInteger("state",-1);
		}

		[HideInInspector] private string _currentStarCount;
		[HideInInspector] private string _totalStarCount;
		[HideInInspector] private float _starProgress;
		public void HideTip()
		{
			// Destroy takes effect at the end of the frame, so childCount drops only then; ShowTip
			// adds a tip only when tipParent is empty, so there is never more than one.
			if (tipParent != null && tipParent.childCount > 0) {
				Transform t = tipParent.GetChild (0);
				Destroy (t.gameObject);
			}
		}

		private void ShowTip () {
			if (tipParent != null && tipParent.childCount == 0) {
				GameObject obj = shaco.ResourcesEx.LoadResourcesOrLocal ("Prefabs/UI/NGUI/WorldMap/Tip") as GameObject;
				GameObject go = GameObject.Instantiate (obj) as GameObject;
				MiniStarTip starTip = go.GetComponent<MiniStarTip> ();
				// The tip shows the values last cached by SetStarProgress.
				starTip.SetStarProgress (_currentStarCount, _totalStarCount, _starProgress);
				starTip.transform.SetParent (tipParent);

				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
			}
		}

		public void OnMiniLevelClick()
		{
			if(preMiniLockState == 2)
				worldMapView.OnMiniLevelClick(this);
			else
			{
				if(preMiniLockState == 1)
				{
					preMiniLockAnimator.SetInteger("state",2);
					preMiniLockState = 2;
					worldMapView.OnMiniLockClick(miniID);

					this.Invoke("OnDelayShowMiniLevelView", 2f);
				}
				else
				{
					preMiniLockAnimator.SetInteger("state",3);
					ShowTip ();
					this.Invoke("DelayReset",0.5f);
				}
			}
		}

		void OnDelayShowMiniLevelView()
		{
			worldMapView.OnDelayShowMiniLevelView(this);
		}

		public void SetTxt(string txt)
		{
			if (label != null) 
			{
				label.text = txt;
			}
		}
		
		public void SetMiniLockState(bool isUnlock)
		{
			// The state only ever goes up: when neither condition holds, preMiniLockState and the
			// animator stay as they were.
			if(isUnlock ||(currentStarNum >= requireStarNum && currentLevel >= unlockLevel))
			{
				if(isUnlock)
				{
					preMiniLockState = 2;
					preMiniLockAnimator.SetInteger("state", 2);
				}
				else
				{
					preMiniLockState = 1;
					preMiniLockAnimator.SetInteger("state", 1);
				}
			}
		}

		public void SetMiniState(int state) {
			this.currentState = state;
			// State 1 is applied after half a second and then reported to the view through
			// OnGotMini; other states go to the animator at once.
			if(this.currentState == 1) StartCoroutine(OnGotMini());
			else miniStateAnimator.SetInteger("state",state);
		}
		
		IEnumerator OnGotMini() 
		{
			yield return new WaitForSeconds(0.5f);
			miniStateAnimator.SetInteger("state",this.currentState);
			worldMapView.OnGotMini(this.miniID);
		}

		public void SetStars(int newState) {
			// progress and progress_shadow are paired by index; with three sprites and newState 2,
			// the first two stars show and the third shows its shadow.
			for (int i = 0; i < progress.Length; i++) {
				UISprite temp = progress [i];
				UISprite shadow = progress_shadow [i];
				if (i < newState) {
					temp.gameObject.SetActive (true);
					shadow.gameObject.SetActive(false);
				} else {
					temp.gameObject.SetActive (false);
					shadow.gameObject.SetActive(true);
				}
			}
		}

		public void SetStarProgress (string current, string total, float starProgress,int _diffStar) {
			_currentStarCount = current;
			_totalStarCount = total;
			_starProgress =  starProgress;
		}

		void OnDestroy ()
		{
			ResourcesReloadManager.RemoveAllGafMovies (gameObject);
		}
	}

}
