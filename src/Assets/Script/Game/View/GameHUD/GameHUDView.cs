/*
 * In-game HUD showing moves, score, objectives, stars, hint messages and a bonus item, and raising
 * pause and new-star events. Init must run before RefreshStars, because it stores the star score
 * thresholds. Refresh resets the current score and triggers the show animation after
 * delayPlayDropTime, and Remove triggers the hide animation. RefreshStars compares the score last
 * set by RefreshScoreAndObjectives against the thresholds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class GameHUDView : WireableView, IObjectivesView, IGameHUDView
    {
        protected const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
        protected const string ANIMATION_STATE_TRIGGER_SHOW = "Show";

        public UILabel movesAmountLabel;
        public UILabel movesLabel;
        public GameObject outOfMovesWarn;

        //fly moves
        public GameObject flyMovesItem;

        public ObjectiveCollectionView_New objectiveIconsContainer;

        public event System.Action onPause;

        public ScoreView scoreView;

        public UILabel hintMessageLabel;
        public UILabel cascadeMessageLabel;

        public UISprite bonusIcon;
        public UISprite bonusRare;
        public UILabel bonusLabel;

        public Animation moveShakeAnimation;
        public Animation miniMoveAnimation;
        public UILabel animationLabel;

        public GameObject pauseButton;

        public event System.Action<int> onNewStarActivate;

        /// <summary>
        /// Highest star count already announced, so each star raises onNewStarActivate only once
        /// until Init resets the count.
        /// </summary>
        private int lastStarNum;
        private IList<int> levelScores;

        public string movesText
        {
            private get;
            set;
        }

        public string movesText_s
        {
            private get;
            set;
        }

        public int movesLeftWarn
        {
            private get;
            set;
        }

        public IList<ObjectiveProgress> progress
        {
            private get;
            set;
        }

        public float delayPlayDropTime = 0.0f;

        public Animator gameHudAnimator;
        public GameObject topBar;

        protected void Awake()
        {
            NGUITools.SetActive(outOfMovesWarn, false);
        }
        public float top_Y_Offset = -100f;
        void Start()
        {
            ForIPhoneX();
        }
        void OnEnable()
        {
            // Places the HUD 800 units up in world space whenever it is enabled.
            transform.position = new Vector3(0, 800, 0);
        }
        void ForIPhoneX()
        {
            // Integer division: 2436 / 1125 = 2 shifts the top bar by top_Y_Offset, while 1920 /
            // 1080 = 1 leaves it where it is.
            if (Screen.height / Screen.width >= 2)
            {
                var tlPos = topBar.transform.localPosition;
                topBar.transform.localPosition = new Vector3(tlPos.x, tlPos.y + top_Y_Offset, tlPos.z);
            }
        }
        int currScore = 0;
        public override void Refresh()
        {
            currScore = 0;
            pauseButton.SetActive(true);
            NGUITools.SetActive(this.gameObject, true);

            UnlockUI();
            // Clears leftover triggers so a stale Hide or Show does not fire before the delayed
            // Show.
            gameHudAnimator.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
            gameHudAnimator.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
            StartCoroutine(DelayPlayShowAnimation());
        }

        public override void Remove()
        {
            gameHudAnimator.SetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
        }

        IEnumerator DelayPlayShowAnimation()
        {
            // Waits delayPlayDropTime seconds, 0 by default, before triggering Show.
            yield return new WaitForSeconds(delayPlayDropTime);
            gameHudAnimator.SetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
        }

        public void Init(IList<int> starPosition, string thousandsSeparator)
        {
            this.scoreView.Init(starPosition, thousandsSeparator);

            this.levelScores = starPosition;
            this.lastStarNum = 0;
            this.hintMessageLabel.gameObject.SetActive(false);
        }

        public void RefreshMoves(string moves, bool warning, int amount)
        {
            // Updates that arrive while the HUD is inactive are dropped, not queued.
            if (this.gameObject.activeInHierarchy)
            {
                this.movesAmountLabel.text = moves;
                // Uses the plural text for more than 1, and the singular text for 1, 0 or less.
                if (amount > 1)
                {
                    this.movesLabel.text = this.movesText_s;
                }
                else
                {
                    this.movesLabel.text = this.movesText;
                }

                NGUITools.SetActive(this.outOfMovesWarn, warning);
            }
        }

        public void RefreshScoreAndObjectives(int score, bool animated)
        {
            this.currScore = score;
            this.scoreView.SetScore(score);

            //Refresh obejctive
            this.objectiveIconsContainer.InitIcons(this.progress, animated);
        }

        public void RefreshStars()
        {
            var currStarNum = 0;
            for (var i = 0; i < this.levelScores.Count; ++i)
            {
                var score = this.levelScores[i];
                if (this.currScore >= score)
                {
                    currStarNum++;

                    // E.g. thresholds [1000, 3000, 5000], a score of 3500 and no stars announced
                    // yet: stars 1 and 2 each fire the event and animation once, leaving
                    // lastStarNum at 2.
                    if (currStarNum > this.lastStarNum)
                    {
                        this.lastStarNum = currStarNum;

                        this.onNewStarActivate(currStarNum);
                        this.scoreView.PlayStarAnimation(currStarNum);
                    }
                }
            }
        }

        public void OnPause()
        {
            // The lock is taken even when nothing listens to onPause.
            if (!LockUI(0.8f))
            {
                return;
            }

            if (this.onPause != null)
            {
                // Turns the HUD animator off for 0.5 seconds while pausing, then back on.
                StartCoroutine(DelayEnableGameHudAniamtor());

                this.onPause();
            }
        }

        IEnumerator DelayEnableGameHudAniamtor()
        {
            gameHudAnimator.enabled = false;
            yield return new WaitForSeconds(0.5f);
            gameHudAnimator.enabled = true;
        }

        public void ShowHintMessage(string text, HintMessageType type)
        {
            if (type == HintMessageType.Cascade)
            {
                ShowCascadeMessage(text);
            }
            else if (type == HintMessageType.Hint)
            {
                ShowCompanionMessage(text);
            }
        }

        public void HideHitMessage()
        {
            // Hides only the cascade label; the companion hint label is left as it is.
            cascadeMessageLabel.gameObject.SetActive(false);
        }

        private void ShowCompanionMessage(string text)
        {
            hintMessageLabel.text = text;
            hintMessageLabel.gameObject.SetActive(true);

            hintMessageLabel.GetComponent<Animation>().Play();
        }

        private void ShowCascadeMessage(string text)
        {
            cascadeMessageLabel.text = text;
            cascadeMessageLabel.gameObject.SetActive(true);

            cascadeMessageLabel.GetComponent<Animation>().Play();
        }

        public void SetBonusItem(string iconName, string itemName, int rare)
        {
            // Rarity 0 hides the bonus panel; 3 uses "rare_s", anything above 3 uses "rare_g", and
            // any other value uses "rare_n".
            if (rare == 0)
            {
                bonusLabel.transform.parent.gameObject.SetActive(false);
                return;
            }

            bonusLabel.transform.parent.gameObject.SetActive(true);

            bonusIcon.spriteName = iconName;
            bonusLabel.text = itemName;

            if (rare == 3)
            {
                bonusRare.spriteName = "rare_s";
            }
            else if (rare > 3)
            {
                bonusRare.spriteName = "rare_g";
            }
            else
            {
                bonusRare.spriteName = "rare_n";
            }

            // Offsets the icon's parent by half the label width minus 10; e.g. a width of 120
            // gives x = 50.
            bonusIcon.transform.parent.localPosition = new Vector3(bonusLabel.width / 2 - 10, 0);
        }

        public void PlayOutMoveAniamtion(int leftMoves)
        {
            animationLabel.text = leftMoves.ToString();

            // Resetting speed and time makes each clip restart from its first frame, and StopAll
            // cuts any clip already running.
            moveShakeAnimation["StageMovesOut_1"].speed = 1.0f;
            moveShakeAnimation["StageMovesOut_1"].time = 0.0f;
            moveShakeAnimation.Play("StageMovesOut_1", PlayMode.StopAll);

            miniMoveAnimation["StageMovesOut"].speed = 1.0f;
            miniMoveAnimation["StageMovesOut"].time = 0.0f;
            miniMoveAnimation.Play("StageMovesOut", PlayMode.StopAll);
        }
        public void HidePause()
        {
            pauseButton.SetActive(false);
        }

        public void AddMovesFlyUI(Vector3 startPos, int moves, IRound round, UpdateGameUISignal updateGameUI)
        {
            //- add moves item
            GameObject item = NGUITools.AddChild(movesAmountLabel.gameObject, flyMovesItem);
            AddMovesFlyItemView add = item.GetComponent<AddMovesFlyItemView>();
            add.gameObject.SetActive(true);

            // startPos is in world space; converting it into the moves label's local space makes
            // the new child start at that point.
            Vector3 newPos = movesAmountLabel.transform.InverseTransformPoint(startPos);
            add.transform.localPosition = newPos;

            add.Init(moves, round, updateGameUI);
        }
    }
}
