/*
 * Victory screen for mini levels. Refresh spawns a Spine victory character chosen from
 * currentFightAvatar, pauses it, and fades the panel in. After that, clap and ribbon GAF clips
 * start and the Spine character is unpaused, each after its own delay. The star count stored by
 * SetStars picks the Spine animation names and decides whether the clap and spark play, so
 * SetStars must run before Refresh. Buttons raise their events after a 1 s delay, with
 * _inTransition blocking repeat Next and Retry presses; Remove rewinds the clips and destroys the
 * spawned character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.NumberUtils;

namespace Alsanor.Hex4 {
	public class MiniVictoryView : WireableView, IObjectivesView, IMiniVictoryView {
		private const string starFlightAnimation = "StarFlight";

		private const string starOnAnimation     = "StarOn";
		public GameObject spark;
		private Spine.Unity.SkeletonAnimation currentVictorySumikko;
		public GAF.Core.GAFMovieClip paishouMC;
		public GAF.Core.GAFMovieClip piaodaiMC;
		public GameObject panelNode;
		public ObjectiveCollectionView objectivesRoot;
		public MiniCharItem[]          progressitems;
		public GameObject              victorySumikkoContainer;
		private int                    star_num;
		public CurveLabel title;
		public UILabel scoreLabel;
		public UILabel coinLabel;
		private bool _inTransition;
		public float spine_delay_time;
		public float paishou_delay_time;
		private TweenAlpha taPanel;

		[SerializeField]
		public float timeBeforeStart = 0.5f;

		[SerializeField]
		private float timeBeforeShake = (float)(13.0 / 60.0);

		[SerializeField]
		public float timeBeforeNextStar = 0.25f;
        
        private readonly int playAnimationId = Animator.StringToHash("Play");


        public event Action onNext;

		public event Action onRetry;

		public event Action onQuit;

		public event Action onScreenShot;

        public event Action playVictorySound;

        public event Action<int> playStarAudio;

        public event Action onMiniQuit;

		public string objectivesDescriptionText { private get; set; }

		public IList<ObjectiveProgress> progress { private get; set; }

		public string titleText { private get; set; }

		public string awardTitleText { private get; set; }

        public int currentFightAvatar { get; set; }

		private void Awake() {
			// The panel stays hidden until Refresh fades it in.
			this.panelNode.SetActive(false);
		}

		public void OnEsc() {
			this.OnClose();
		}

		public override void Refresh() {
			gameObject.SetActive(true);

            // UI is unlocked and the panel is hidden before the fade coroutine starts, so each
            // Refresh replays the fade from scratch.
            UnlockUI();

            panelNode.SetActive(false);

            InitVictorySumikko();

            StartCoroutine(ShowPanel());
			
			base.Refresh();
		}



        private void InitVictorySumikko()
        {
            // Integer division rounds the avatar id down to its thousand, so 2013 becomes 2000.
            int avatarType = (currentFightAvatar / 1000) * 1000;
            currentVictorySumikko = AddVictoryAvatar(avatarType);
            currentVictorySumikko.state.ClearTrack(0);
            // Plays "star<N>_all" once, then queues "star<N>_loop" at its end time; with 3 stars
            // these are "star3_all" and "star3_loop".
            var trackEntry = currentVictorySumikko.state.SetAnimation(0, "star"+star_num+"_all", false);
            var afterTime = trackEntry.EndTime;
            currentVictorySumikko.state.AddAnimation(0, "star" + star_num + "_loop", true, afterTime);

            // A time scale of 0 freezes the character until PlaySumikkoAnimation sets it back to
            // 1.
            currentVictorySumikko.state.TimeScale = 0;
        }

        Spine.Unity.SkeletonAnimation AddVictoryAvatar(int avatarType)
        {
            var avatarCaption = "Prefabs/UI/NGUI/VictoryScreen/"+"clear_"+avatarType;
            GameObject go = shaco.ResourcesEx.LoadResourcesOrLocal(avatarCaption) as GameObject;
			GameObject avatarCopy = UnityEngine.Object.Instantiate<GameObject>(go);
			avatarCopy.transform.SetParent(this.victorySumikkoContainer.transform);
			// The prefab is scaled by 100 on x and y and placed 150 units up inside the container.
			avatarCopy.transform.localScale = new Vector3(100f, 100f, 1f);
			avatarCopy.transform.localPosition = new Vector3(0, 150, 0);
			avatarCopy.gameObject.SetActive(true);
			var anim = avatarCopy.GetComponent<Spine.Unity.SkeletonAnimation>();
            return anim;
        }

        IEnumerator ShowPanel()
        {
            // Clearing the flag here lets the Next and Retry buttons respond again after a
            // previous transition.
            this._inTransition = false;
            title.SetText(titleText);

            if (taPanel == null)
            {
                taPanel = panelNode.gameObject.GetComponent<TweenAlpha>();
            }

            panelNode.SetActive(true);

            // The tween is rewound before it plays, so showing the screen again repeats the
            // fade-in.
            taPanel.ResetToBeginning();

            taPanel.Play();

            yield return new WaitForSeconds(0.2f);

            // Both animation coroutines start 0.2 s after the fade begins and then run their own
            // delays independently.
            StartCoroutine(PlayPaishouAni());
            
            StartCoroutine(PlaySumikkoAnimation());
        }


        public override void Remove() {
			this.panelNode.SetActive(false);
            // The clips are rewound to frame 1 and hidden, so the next three-star result starts
            // them from the beginning.
            paishouMC.gotoAndStop(1);
            paishouMC.gameObject.SetActive(false);
            piaodaiMC.gotoAndStop(1);
            piaodaiMC.gameObject.SetActive(false);
            if(currentVictorySumikko != null){
                currentVictorySumikko.gameObject.SetActive(false);
                currentVictorySumikko = null;
            }
            spark.gameObject.SetActive(false);
            // Destroying the container children removes the spawned Spine character, whose
            // reference was dropped above.
            NGUITools.DestroyChildren(this.victorySumikkoContainer.transform);
        }

        IEnumerator PlaySumikkoAnimation(){

            yield return new WaitForSeconds(spine_delay_time);

            int animationIndex = star_num - 1;
            if (animationIndex < 0) {
                animationIndex = 0;
            }
            // The spark appears only for three or more stars.
            if (star_num > 2) {
                this.spark.gameObject.SetActive (true);
            }

            // Unpausing lets the queued "all" then "loop" sequence play.
            currentVictorySumikko.state.TimeScale = 1;
        }

        IEnumerator PlayPaishouAni(){
            // Fewer than three stars skips the clap and ribbon clips and the applause.
            if (star_num < 3)
                yield break;

            paishouMC.gameObject.SetActive (true);
            piaodaiMC.gameObject.SetActive(true);

            // The clips are played one frame after activation, and the applause sound follows 1.4
            // s later.
            yield return new WaitForEndOfFrame();

            this.paishouMC.gotoAndPlay (1);
            this.piaodaiMC.gotoAndPlay(1);

            yield return new WaitForSeconds (1.4f);
            DefaultButton.audioService.Play (AudioId.ResultApplause, true);
        }

        public void OnNext() {
            if (this._inTransition) {
                return;
            }
            // The transition flag is set only when a listener exists, so with no listener the
            // button remains usable.
            if (this.onNext != null) {
                this._inTransition = true;
                this.StartCoroutine(this.CallDelayed(this.onNext));
            }
        }

		public void SetAward(int coin, int coinEx, int energy, int avatarID) {
			// Shows the sum of both coin amounts, so 100 and 20 display as "120".
			coinLabel.text = "" + (coin + coinEx);
		}

		public void OnRetry() {
			if(this._inTransition) {
				return;
			}
			if(this.onRetry != null) {
				this._inTransition = true;
				this.StartCoroutine(this.CallDelayed(this.onRetry));
			}
		}

		public void OnScreenShot() {
			// Screenshot and close are not blocked by the transition flag and can repeat.
			if(this.onScreenShot != null) {
				this.StartCoroutine(this.CallDelayed(this.onScreenShot));
			}
		}

		public void OnClose() {
			if(this.onQuit != null) {
				this.StartCoroutine(this.CallDelayed(this.onQuit));
			}
		}

		private IEnumerator CallDelayed(Action action) {
			// Every button event waits 1 s before it is raised.
			yield return new WaitForSeconds(1f);
			action();
		}

		public void SetStars(int value, bool animate) {
            star_num = value;
            // Raises the victory sound each time the star count is set.
            playVictorySound();
		}

		private IEnumerator DoAnimateStars(int value) {
            yield break;
		}

		public void SetHappinessScore(int happinessScore, string thousandsSeparator) {
		}

		public void SetScore(int value, string prefixText, string thousandsSeparator, bool animate, int stars) {
			if(animate) {
				// The count-up lasts 0.5 + (13/60 + 0.25) × stars seconds, so 3 stars give 0.5 +
				// 0.4667 × 3 ≈ 1.9 s.
				float totalTime = this.timeBeforeStart + (this.timeBeforeShake + this.timeBeforeNextStar) * (float)stars;
				this.StartCoroutine(this.DoAnimateScore(value, prefixText, thousandsSeparator, totalTime));
				return;
			}
			this.SetScore(value, prefixText, thousandsSeparator);
		}

		private IEnumerator DoAnimateScore(int target, string prefixText, string thousandsSeparator, float totalTime) {
			float startTime = Time.time;
			int score = 0;
			while(score < target) {
				// The score grows linearly with elapsed time and is clamped at target. A target of
				// 0 or less never enters the loop, so the label keeps its old text.
				score = Math.Min(target, (int)((float)target * (Time.time - startTime) / totalTime));
				this.SetScore(score, prefixText, thousandsSeparator);
				yield return new WaitForEndOfFrame();
			}
		}

		private void SetScore(int value, string prefixText, string thousandsSeparator) {
			// The value is formatted with the given separator and then passed to
			// FormatToBetterNumber.
			scoreLabel.text = value.FormatWithThousandsSeparator(thousandsSeparator).FormatToBetterNumber();
		}

		public void SetRefillBadge(bool visible) {
		}

		public void SetShareButton(bool visible) {
		}

		public void OnMiniQuit() {
			this.onMiniQuit();
		}

        public void SetStr(string title_str, string desc)
        {
            // Storing the title lets ShowPanel set it again on the next Refresh.
            this.titleText = title_str;
            this.title.SetText(title_str);
        }


		public void InitIcons(IList<ObjectiveProgress> progress) {
			this.objectivesRoot.InitIcons(progress, false);
		}

		public void SetMiniLevelsProgress(List<int> states) {
			// states needs at least as many entries as progressitems; entry i sets marker i.
			for(int i = 0; i < this.progressitems.Length; i++) {
				MiniCharItem obj = this.progressitems[i];
				obj.SetState(states[i]);
			}
		}

		public void SetLevelNum(int maxLevel, int currLevel, List<int> checkList) {
        }

		public void SetNextCorner(string pic, string desc, float progress) {
		}

		public void SetNextAvatar(string pic, string desc) {
		}

		void OnDestroy(){
			// Removes the GAF movies registered under this object when the view is destroyed.
			Hex4.ResourcesReloadManager.RemoveAllGafMovies (this.gameObject);
		}
	}
}
