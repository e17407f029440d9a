/*
 * Drives the level victory screen. Refresh shows the panel and fades it in, then starts the clap
 * and character coroutines after 0.2 s, while a separate coroutine counts the coin labels up from
 * zero. Data arrives through setters such as SetStars, SetScore, SetAward and AddTreasureAward.
 * The star_num value set by SetStars is later read by the character, spark and clap animations,
 * and RollCoin counts up to the coin and coinEx values stored by SetAward. Buttons raise the
 * onNext, onRetry, onQuit and onScreenShot events 0.2 s later, guarded by LockUI and, for next and
 * retry, by the _inTransition flag that ShowPanel clears. Remove resets the animations, hides the
 * next-goal nodes and destroys the treasure rows.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using GAF.Core;
using Spine;
using Spine.Unity;
using Alsanor.NumberUtils;

namespace Alsanor.Hex4
{
	public class VictoryView : WireableView, IObjectivesView, IVictoryView
	{
		private const string starFlightAnimation = "StarFlight";
		private const string starOnAnimation = "StarOn";

        public CurveLabel title;

        /// <summary>
        /// timeBeforeStart, timeBeforeShake and timeBeforeNextStar pace DoAnimateStars, and
        /// SetScore also sums them to get the length of the score roll.
        /// </summary>
        [SerializeField]
        public float timeBeforeStart = 0.8f;
        [SerializeField]
        private float timeBeforeShake = 0.21666667f;
        [SerializeField]
        public float timeBeforeNextStar = 0.5f;
        
        public Animation[] starAnimations;


        public Animator shakeAnimator;
        /// <summary>
        /// Hashed once, so SetTrigger in DoAnimateStars does not hash the Play trigger name again
        /// for every star.
        /// </summary>
        private readonly int playAnimationId = Animator.StringToHash("Play");

        public UILabel scoreLabel;

        public GameObject spark;

		public GAFMovieClip paishouMC;
		public GAFMovieClip piaodaiMC;

        public SkeletonAnimation flyStarsAni;

        public SkeletonAnimation[] clearSumikkos;
        /// <summary>
        /// The one character picked by AddVictoryAvatar for this showing; Remove hides it and
        /// clears the reference.
        /// </summary>
        private SkeletonAnimation currentVictorySumikko;

        public  float spine_delay_time = 1.5f;
        public  float paishou_delay_time = 1.5f;

        public GameObject panelNode;
        public GameObject coinNode;
        public GameObject coinExNode;
        public GameObject energyNode;
        public UILabel coinLabel;
        public UILabel energyLabel;
        public UILabel totalCoinLabel;
        public UILabel totalEnergyLabel;
        public UILabel coinExLabel;
        public UILabel awardTitleLabel;
        public GameObject talkNode;
        public UISprite avatarBody;
        public UISprite avatarHandL;
        public UISprite avatarHandR;

        /// <summary>
        /// Star count from SetStars. InitVictorySumikko reads it to build the animation names, and
        /// PlaySumikkoAnimation and PlayPaishouAni read it to show the spark and the clap only for
        /// three or more stars.
        /// </summary>
        private int star_num;

        public GameObject sharebutton;
        
        public GameObject closeBt;
        public GameObject retryBt;
        public GameObject okBt; 
        public GameObject nextBt;
        
        public event Action onNext;
        public event Action onRetry;
        public event Action onQuit;
        public event Action onScreenShot;
        public event Action playVictorySound;  
        public event Action<int> playStarAudio;
        public event Action onMiniQuit;
        
        public UISprite nextCornerPic;
        public UILabel nextCornerDesc;
        public UISprite nextCornerProgress;
        public GameObject nextCornerNode;

        public UISprite nextAvatarPic;
        public UILabel nextAvatarDesc;
        public GameObject nextAvatarNode;

        public UILabel happinessScoreLabel;
        public UILabel happinessScoreLabelTitle;
        private Color baseColor;
        public Transform scoreBoardTrans;

        public UISprite[] event_currency_icon;
        public UILabel event_currency_normal;
        public UILabel event_currency_award;
        public UILabel event_currency_total;


        public GameObject normalLevelAward;
        public GameObject eventLevelAward;

        /// <summary>
        /// Set by OnNext and OnRetry so that a second press during the transition is ignored; only
        /// ShowPanel clears it.
        /// </summary>
        private bool _inTransition;

        public string titleText { private get; set; }
        public string awardTitleText { private get; set; }

        public GameObject normalLabelNode;
        public GameObject recommendLabelNode;
        public GameObject tutorialLabelNode;

        public GameObject touchPanel;

        public GameObject toysScoreUp;
        public GameObject themeScoreUp;
        public GameObject coinDouble;

        public UILabel _toysScoreUpAvatar;
        public string toysScoreUpAvatar { set { _toysScoreUpAvatar.text = value; } }
        public UILabel _themeScoreUpAvatar;
        public string themeScoreUpAvatar { set { _themeScoreUpAvatar.text = value; } }

        public GameObject topBar;
        public float topBar_Y_Offset = 0f;

        TweenAlpha taPanel;
        TweenPosition tpNextCorner;

        /// <summary>
        /// Targets for RollCoin and final values for StopRollCoin, both stored by SetAward.
        /// </summary>
        private int coin;
        private int coinEx;

        public int currentFightAvatar { get; set; }

        public void OnEsc()
        {
            OnClose();
        }
        
        /// <summary>
        /// Saves the label's design-time colour so SetActivity can restore it after tinting it red,
        /// and keeps the panel hidden until ShowPanel fades it in.
        /// </summary>
        private void Awake()
        {
            baseColor = happinessScoreLabel.color;
            panelNode.SetActive(false);
            tpNextCorner = nextCornerNode.GetComponent<TweenPosition>();
        }

        public override void Refresh()
        {
            this.gameObject.SetActive(true);
            UnlockUI();
            StartCoroutine(ShowPanel());

            // Started by name so that StopRollCoin can stop it with StopCoroutine("RollCoin"); a
            // coroutine started from an IEnumerator cannot be stopped by its name.
            StartCoroutine("RollCoin");
        }

        public string objectivesDescriptionText { private get; set; }

        public IList<ObjectiveProgress> progress { private get; set; }
        
        //display victory avatar on the right position
        IEnumerator InitVictorySumikko()
        {
            // Rounds down to a multiple of 1000, so 3042 becomes 3000; AddVictoryAvatar then
            // divides by 1000 again, so only the thousands part chooses the character.
            int index = currentFightAvatar / 1000 * 1000;
            currentVictorySumikko = AddVictoryAvatar(index);
            if (currentVictorySumikko != null)
            {
                currentVictorySumikko.gameObject.SetActive(true);
                // The Spine state may not exist yet on the frame the object is activated, so the
                // coroutine waits frame by frame before queuing animations.
                while (currentVictorySumikko.state == null)
                {
                    yield return new WaitForEndOfFrame();
                }
                currentVictorySumikko.state.ClearTrack(0);
                // Queues star{n}_all, then a looping star{n}_loop after it, but sets TimeScale to
                // 0 so nothing moves until PlaySumikkoAnimation releases it after
                // spine_delay_time.
                float delayTime = currentVictorySumikko.state.SetAnimation(0, "star" + star_num + "_all", false).EndTime;
                currentVictorySumikko.state.AddAnimation(0, "star" + star_num + "_loop", true, delayTime);
                currentVictorySumikko.state.TimeScale = 0;
            }
        }

        private SkeletonAnimation AddVictoryAvatar(int avatarType)
        {
            // 3000 maps to clearSumikkos[3]; anything below 1000 falls back to index 1, so element
            // 0 is never chosen here.
            int index =  avatarType / 1000;
            if (index < 1)
            {
                index = 1;
            }
            return clearSumikkos[index];
        }

        IEnumerator ShowPanel()
        {
            // Re-enables OnNext and OnRetry for this showing.
            _inTransition = false;
            
            title.SetText(titleText);
            
            // Looked up on the first show and then cached.
            if (taPanel == null)
            {
                taPanel = panelNode.gameObject.GetComponent<TweenAlpha>();
            }
            panelNode.SetActive(true);
            shakeAnimator.Play("Idle");
            // Restarting the tween from its beginning makes every Refresh fade the panel in again
            // instead of resuming the last run.
            taPanel.ResetToBeginning();
            taPanel.Play();

            // The clap and character animations start only after this head start; both then run in
            // parallel, each with its own delay.
            yield return new WaitForSeconds(0.2f);

            StartCoroutine(PlayPaishouAni());
            StartCoroutine(PlaySumikkoAnimation());
        }


        public override void Remove()
        {
            // Returns each animation to a hidden start state so the next Refresh replays it;
            // paishouMC is rewound to frame 1 before it is hidden.
            flyStarsAni.gameObject.SetActive(false);
            panelNode.SetActive(false);

            if (paishouMC != null)
            {
                paishouMC.gotoAndStop(1);
                paishouMC.gameObject.SetActive(false);
            }

            if (currentVictorySumikko != null)
            {
                currentVictorySumikko.gameObject.SetActive(false);
                currentVictorySumikko = null;
            }
            spark.gameObject.SetActive(false);

            HideNextGoal();

            // Destroys every row added by AddTreasureAward, so a later showing starts with an
            // empty list.
            NGUITools.DestroyChildren(grid.transform);

            base.Remove();
        }

        private void Start()
        {
            HideNextGoal();
            ForIPhoneX();
        }

        void ForIPhoneX()
        {
            // Uses integer division: a 1125×2436 screen gives 2 and moves the top bar by
            // topBar_Y_Offset, while 1080×1920 gives 1 and leaves the bar in place.
            if (Screen.height / Screen.width >= 2)
            {
                var pos = topBar.transform.localPosition;
                topBar.transform.localPosition = new Vector3(pos.x, pos.y + topBar_Y_Offset, pos.z);
            }
        }

        private void HideNextGoal()
        {
            nextCornerNode.SetActive(false);
            nextAvatarNode.SetActive(false);
        }

        private IEnumerator PlaySumikkoAnimation()
        {
            yield return StartCoroutine(InitVictorySumikko());
            yield return new WaitForSeconds(spine_delay_time);
			int index = this.star_num - 1;
			if (index < 0) {
				index = 0;
			}
            // The spark appears only for three stars or more.
            if (star_num > 2)
            {
                spark.gameObject.SetActive(true);
            }

            if (currentVictorySumikko != null)
            {
                // Releases the animation that InitVictorySumikko queued and froze.
                currentVictorySumikko.state.TimeScale = 1;
            }
        }
        private IEnumerator PlayPaishouAni()
        {
            yield return new WaitForSeconds(paishou_delay_time);

            // The clap and ribbon movies play only for three or more stars; with fewer, the
            // coroutine ends after the wait and nothing is shown.
            if (star_num < 3)
            {
                yield break;
            }
            paishouMC.gameObject.SetActive(true);
            piaodaiMC.gameObject.SetActive(true);

            // Waits one frame after activating the movies before starting both from frame 1.
            yield return new WaitForEndOfFrame();
            paishouMC.gotoAndPlay(1);
            piaodaiMC.gotoAndPlay(1);

			yield return new WaitForSeconds(1.4f);

			// The applause starts 1.4 s after the movies begin.
			DefaultButton.audioService.Play(AudioId.ResultApplause, true);
		}

        public void SetLevelNum(int currLevel, List<int> checkList, bool isLastLevel, bool forceHide)
        {
            // && binds tighter than ||, so this reads as (the next unlocked level is currLevel + 1
            // and checkList holds it) or forceHide. In that case retry is hidden, and close is
            // hidden too, except on treasure levels.
            if (ModelInstance.Instance.user.newLevelIndex == currLevel +1 && checkList.Contains(currLevel + 1) || forceHide)
            {
                if (!LevelType.IsTreasureLevel(currLevel))
                {
                    closeBt.SetActive(false);
                }
                
                retryBt.SetActive(false);
            }
            else
            {
                closeBt.SetActive(true);
                retryBt.SetActive(true);
            }

            // Exactly one of Next and OK is shown: OK on the last level, Next otherwise.
            nextBt.SetActive(!isLastLevel);
            okBt.SetActive(isLastLevel);
        }

        public void OnNext()
        {
            // The press is ignored during a transition or when there are no listeners. If LockUI
            // returns false, the press is also dropped and _inTransition stays unset.
            if (!_inTransition && onNext != null)
            {
                if (!this.LockUI(1.5f)) return;
                _inTransition = true;

                // The listener runs 0.2 s later through DelayInvoke, not during this click.
                StartCoroutine(DelayInvoke(onNext, 0.2f));
            }
        }

        public void SetAwardType(LevelType.TypeID typeID)
        {
            // Activity levels show the same normal award panel as the default branch; only
            // SetEventAward shows the event panel.
            if (typeID == LevelType.TypeID.Activity)
            {
                normalLevelAward.SetActive(true);
                eventLevelAward.SetActive(false);
                treasureLevelAward.SetActive(false);
            }
            else if(typeID == LevelType.TypeID.Treasure)
            {
                normalLevelAward.SetActive(false);
                eventLevelAward.SetActive(false);
                treasureLevelAward.SetActive(true);
            }
            else
            {
                normalLevelAward.SetActive(true);
                eventLevelAward.SetActive(false);
                treasureLevelAward.SetActive(false);
            }
        }

        public void SetEventAward(string coin, string coinEx, string total, string coinIcon)
        {
            // Switches to the event award panel whatever SetAwardType chose earlier, then writes
            // the three amounts as given.
            normalLevelAward.SetActive(false);
            eventLevelAward.SetActive(true);
            treasureLevelAward.SetActive(false);

            event_currency_award.text = coinEx;
            event_currency_normal.text = coin;
            event_currency_total.text = total;
            // Every event currency icon gets the same sprite.
            for (int i = 0; i < event_currency_icon.Length; ++i )
            {
                event_currency_icon[i].spriteName = coinIcon;
            }    
        }

        public void SetAward(int coin, int coinEx, int energy, int avatarID)
        {
            // The normal label shows only when some energy is awarded.
            normalLabelNode.SetActive(energy > 0);
            coinExNode.SetActive(true);

            this.coin = coin;
            this.coinEx = coinEx;

            // The coin labels start at 0 because RollCoin counts them up to the stored coin and
            // coinEx; energy is shown at its final value straight away.
            coinExLabel.text = "0";
            coinLabel.text = "0";
            totalCoinLabel.text = "0";

            energyLabel.text = "" + energy;
            totalEnergyLabel.text = "" + energy;

            // With bonus coins, the recommend label shows when an avatar is set and the tutorial
            // label shows when avatarID is 0; without bonus coins, neither shows.
            recommendLabelNode.SetActive(coinEx != 0 && avatarID != 0);
            tutorialLabelNode.SetActive(coinEx != 0 && avatarID == 0);

            // The talking avatar appears only with no bonus coins and a non-zero avatarID. Its
            // sprite names are built from the id: 12 gives victory_12 and victory_hand_12.
            if (coinEx != 0 || avatarID == 0)
            {
                talkNode.SetActive(false);
            }
            else
            {
                talkNode.SetActive(true);
                avatarBody.spriteName = "victory_" + avatarID;
                avatarHandL.spriteName = "victory_hand_" + avatarID;
                avatarHandR.spriteName = "victory_hand_" + avatarID;
            }
        }

        private IEnumerator RollCoin()
        {
            // touchPanel stays active for the whole roll and is turned off at the end or by
            // StopRollCoin.
            touchPanel.SetActive(true);
            int currCoin = 0;
            while (currCoin < coin)
            {
                // Adds rollCoinStep each frame and clamps at the target: coin 5 with step 2 shows
                // 2, 4, 5.
                currCoin = Math.Min(coin, currCoin + rollCoinStep);
                coinLabel.text = currCoin.ToString();
                totalCoinLabel.text = currCoin.ToString();
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();
            currCoin = 0;

            // The bonus then rolls on its own label while the total shows coin plus the bonus so
            // far: coin 5 and coinEx 3 end at a total of 8.
            while (currCoin < coinEx)
            {
                currCoin = Math.Min(coinEx, currCoin + rollCoinStep);
                coinExLabel.text = currCoin.ToString();
                totalCoinLabel.text = (coin + currCoin).ToString();
                yield return new WaitForEndOfFrame();
            }

            touchPanel.SetActive(false);
        }

        public void StopRollCoin()
        {
            // Jumps straight to the final figures; the sum matches what RollCoin would end on.
            touchPanel.SetActive(false);
            StopCoroutine("RollCoin");
            coinLabel.text = coin.ToString();
            coinExLabel.text = coinEx.ToString();
            totalCoinLabel.text = (coinEx + coin).ToString();
        }

        /// <summary>
        /// Coins added per frame in RollCoin; a larger value finishes the roll in fewer frames.
        /// </summary>
        public int rollCoinStep = 2;


        public void OnRetry()
        {
            // Uses the same guard and 0.2 s delay as OnNext.
            if (!_inTransition && onRetry != null)
            {
                if (!this.LockUI(1.5f)) return;
                _inTransition = true;
                StartCoroutine(DelayInvoke(onRetry, 0.2f));
            }
        }

        public void OnScreenShot()
        {
            // Unlike Next and Retry, this does not set _inTransition, so only LockUI's 0.4 s
            // window guards it.
            if (onScreenShot != null)
            {
                if (!this.LockUI(0.4f)) return;
                StartCoroutine(DelayInvoke(onScreenShot, 0.2f));
            }
        }

		public void OnClose()
		{
            // Only LockUI for 1.5 s guards this; OnEsc also routes here.
            if (onQuit != null)
            {
                if (!this.LockUI(1.5f)) return;
                StartCoroutine(DelayInvoke(onQuit, 0.2f));
            }
        }

		public void SetStars(int value, bool animate)
		{
			// Raises playVictorySound before it stores the count and starts the star animation.
			playVictorySound ();

            star_num = value;
            StartCoroutine(DoAnimateStars(value));
		}

        private IEnumerator DoAnimateStars(int value)
        {
            // Waits 0.4 s, then activates the fly-stars skeleton and waits until its state exists.
            yield return new WaitForSeconds(0.4f);
            
            flyStarsAni.gameObject.SetActive(true);
            
            while (flyStarsAni.state == null)
            {
                yield return new WaitForEndOfFrame();
            }

            // For n stars, star{n}_fly plays once and star{n}_loop then repeats, with the state
            // frozen for timeBeforeStart first. With 0 stars, the skeleton is activated but
            // nothing is queued.
            int starIndex = value;
            if (value > 0)
            {
                float delayTime = flyStarsAni.state.SetAnimation(0, "star" + starIndex + "_fly", false).EndTime;
                flyStarsAni.state.AddAnimation(0, "star" + starIndex + "_loop", true, delayTime);
                flyStarsAni.state.TimeScale = 0;
                //startflay
                yield return new WaitForSeconds(this.timeBeforeStart);
                flyStarsAni.state.TimeScale = 1;

                // One shake and one star sound per star, spaced timeBeforeShake plus
                // timeBeforeNextStar apart; playStarAudio receives the zero-based star index.
                for (int i = 0; i < value; i++)
                {
                    yield return new WaitForSeconds(this.timeBeforeShake);
                    this.shakeAnimator.SetTrigger(this.playAnimationId);
                    this.playStarAudio(i);

                    yield return new WaitForSeconds(this.timeBeforeNextStar);
                }
            }
            
        }

        public void SetHappinessScore(int happinessScore, string thousandsSeparator)
        {
            happinessScoreLabel.text = happinessScore.FormatWithThousandsSeparator(thousandsSeparator);
        }

		public void SetScore(int value, string prefixText, string thousandsSeparator, bool animate , int stars)
		{
			// The prefix argument is replaced with an empty string, and the private SetScore does
			// not use it, so no prefix reaches the label.
			prefixText = string.Empty;
            if (animate)
            {
                // Matches the star sequence's timing: with the default values and 3 stars, 0.8 +
                // (0.21666667 + 0.5) × 3 = 2.95 s.
                float totalTime = this.timeBeforeStart + (timeBeforeShake + this.timeBeforeNextStar) * stars;
                StartCoroutine(DoAnimateScore(value, prefixText, thousandsSeparator, totalTime));
            }
            else
            {
                SetScore(value, prefixText, thousandsSeparator);
            }
        }

        private IEnumerator DoAnimateScore(int target, string prefixText, string thousandsSeparator, float totalTime)
        {
            float startTime = Time.time;
            int score = 0;

            while (score < target)
            {
                // Linear in elapsed time: a target of 10000 over 2.95 s shows 5000 after about
                // 1.475 s. The loop ends once the clamped value reaches the target; a target of 0
                // or less sets nothing.
                score = Math.Min(target, (int)(target * (Time.time - startTime) / totalTime));
				SetScore(score, prefixText, thousandsSeparator);
                yield return new WaitForEndOfFrame();
            }
        }

        private void SetScore(int value, string prefixText, string thousandsSeparator)
        {
            scoreLabel.text =value.FormatWithThousandsSeparator(thousandsSeparator).FormatToBetterNumber();

            var pos = scoreBoardTrans.localPosition;
            pos.x = 0;

            // Places the board half the label width plus 80 units left of centre: a width of 200
            // gives x = -180.
            int width = scoreLabel.width / 2;
            pos.x = -width - 80;

            // Applies only when the new x is further left than the current one, so the board never
            // moves right here.
            if (pos.x < scoreBoardTrans.localPosition.x)
            {
                scoreBoardTrans.localPosition = pos;
            }
	    }

        public void SetRefillBadge(bool visible)
        {
        }

        public void SetShareButton(bool visible)
        {
        }

        public void SetStr(string title , string desc)
        {
        }

        public void InitIcons(IList<ObjectiveProgress> progress)
        {
        }

        public void SetMiniLevelsProgress(List<int> states)
        {
        }

        public void SetNextCorner(string pic, string desc, float progress, bool visible)
        {
            if (visible)
            {
                nextCornerPic.spriteName = pic;
                nextCornerDesc.text = desc;
                // progress goes straight into the sprite's fill fraction, and the slide-in tween
                // restarts each time the node is shown.
                nextCornerProgress.fillAmount = progress;
                nextCornerNode.SetActive(true);

                tpNextCorner.ResetToBeginning();
                tpNextCorner.Play();   
            }
            else
            {
                nextCornerNode.SetActive(false);
            }
        }

        /// <summary>
        /// Unlike SetNextCorner, this always shows its node; HideNextGoal, called in Start and
        /// Remove, hides it again.
        /// </summary>
        public void SetNextAvatar(string pic, string desc)
        {
            nextAvatarPic.spriteName = pic;
            nextAvatarDesc.text = desc;
            nextAvatarNode.SetActive(true);
        }

        void OnDestroy()
        {
            ResourcesReloadManager.RemoveAllGafMovies(this.gameObject);
        }

        public void SetCoinDouble(bool isCoinDouble)
        {
            coinDouble.SetActive(isCoinDouble);
        }

        public void SetActivity(IActivityConfig activity)
        {
            toysScoreUp.SetActive(activity.toysScoreUp);
            themeScoreUp.SetActive(activity.themeScoreUp);

            // A toy score bonus tints both the score label and its title red; otherwise both go
            // back to the colour saved in Awake.
            if (activity.toysScoreUp)
            {
                happinessScoreLabel.color = new Color(1, 0, 0);
                happinessScoreLabelTitle.color = new Color(1, 0, 0);
            }
            else
            {
                happinessScoreLabel.color = baseColor;
                happinessScoreLabelTitle.color = baseColor;
            }
        }

        //Treasure Box Level put Awards on
        public GameObject treasureBoxItem;
        public UIGrid grid;
        public UIScrollView scrollView;
        public GameObject treasureLevelAward;
        public void AddTreasureAward(string treasureBox, string treasureIcon, string numLabel, bool isBase, int y)
        {
            // Each row is a child copy of the treasureBoxItem template under the grid, placed at
            // the given y and activated before SetTreasure fills it.
            GameObject go = NGUITools.AddChild(grid.gameObject, treasureBoxItem);
            go.transform.localPosition = new Vector3(0, y, 0);
            go.SetActive(true);

            VictoryTreasureLevelitem item = go.GetComponent<VictoryTreasureLevelitem>();
            item.SetTreasure(treasureBox, treasureIcon, numLabel, isBase);
        }

        public void ResetTreasureAwards()
        {
            // Called after rows are added, so the grid lays them out and the scroll view goes back
            // to its start.
            grid.Reposition();
            scrollView.ResetPosition(); 
        }
    }
}
