/*
 * Runs the out-of-moves screen shown when a level is lost. RefreshView fades the level music,
 * picks the extra-moves package from how many revives have been bought, builds the title for the
 * level type and passes price, discount and tutorial details to the view. Buying dispatches
 * BuyExtraMovesSignal, and success comes back through BuyExtraMovesOKSignal, which restarts the
 * view and sends analytics. Giving up goes through Continue, which may first ask for confirmation
 * and then dispatches a quit event that depends on the level type.
 */
using System.Linq;
using Alsanor.Utils;
using System;
using System.Collections.Generic;
using Pitaya.Services;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ExtraMovesMediator : ManagedMediator<IExtraMovesView>
    {
        [Inject]
        public ISettings settings
        {
            get;
            set;
        }

        [Inject]
        public IScoreAndObjectivesUpdatedArgs scoreAndObjectivesArgs
        {
            get;
            set;
        }

        [Inject]
        public HandleGiveUpSignal handleGiveUp
        {
            get;
            set;
        }

        [Inject]
        public BuyExtraMovesSignal buyExtraMoves
        {
            get;
            set;
        }

        [Inject]
        public IBoostsConfig boostsConfig
        {
            get;
            set;
        }

        [Inject]
        public IRoundStats roundStats
        {
            get;
            set;
        }

        [Inject]
        public IBuyCurrencyEnvironment buyCurrencyEnvironment
        {
            get;
            set;
        }

        [Inject]
        public ILevelList levelList
        {
            get;
            set;
        }
        
        [Inject]
        public BuyExtraMovesOKSignal buyMovesOK
        {
            get;
            set;
        }
        
        [Inject]
        public IUser user
        {
            get;
            set;
        }

        [Inject]
        public IMiniCharDic miniCharDic
        {
            get;
            set;
        }


        [Inject]
        public CommonTutorialSignal commonTutorialSignal
        {
            get;
            set;
        }

        [Inject]
        public IActivityConfig activityConfig { get; set; }

        [Inject]
        public IPitayaService pitaya { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext
        {
            get; set;
        }


        [Inject]
        public IUIState uiState
        {
            get;
            set;
        }

        protected override void WireUp()
        {
            view.onBuyMoves += BuyMoves;
            view.onContinue += Continue;
            view.onResumeGame += OnResumeGame;
            buyMovesOK.AddListener(OnBuyMovesOK);
            base.WireUp();
        }

        protected override void TearDown()
        {
            view.onBuyMoves -= BuyMoves;
            view.onContinue -= Continue;
            view.onResumeGame -= OnResumeGame;
            buyMovesOK.RemoveListener(OnBuyMovesOK);
            base.TearDown();
        }

        protected override void OnEsc()
        {
            base.OnEsc();
            view.OnEsc();
        }

        /// <summary>
        /// The GameObject is switched off through a Loom queue with a 0.5 delay argument, after the
        /// hide animation has been triggered, so the animation has time to run first.
        /// </summary>
        protected override void OnHide()
        {
            view.Remove();
            _managedView.TriggerAnimation("Hide", false, null);
            worldMapDragSignal.Dispatch();
            Loom.QueueOnMainThread(() =>
            {
                var wableView =(WireableView) _managedView.currentView;
                wableView.gameObject.SetActive(false);
            }, 0.5f);
        }

        public override void RefreshView()
        {
            // The Christmas stream is faded only on the event map with eventReplaceMusic set;
            // every other case fades the normal game stream.
            if (ModelInstance.Instance.levelListService.isInEventMap)
            {
                if (activityConfig.eventReplaceMusic)
                {
                    audioService.FadeOut(MusicStreamId.Chrismas_Game);
                }
                else
                {
                    audioService.FadeOut(MusicStreamId.Game);
                }
            }
            else
            {
                audioService.FadeOut(MusicStreamId.Game);
            }
            audioService.Play(AudioId.LevelLost);

            // Example: reviveTimes 2 and 2 moves bought gives 1; reviveTimes 3 and 1 bought gives
            // 1; 0 and 0 gives -1, which the next line clamps to 0.
            int reviveTime = user.reviveTimes <= roundStats.extraMovesBought ? roundStats.extraMovesBought -1 : roundStats.extraMovesBought;
            reviveTime = Math.Max(0, reviveTime);

            var fixPackage = boostsConfig.GetPackage(reviveTime);
            var discountPackage = boostsConfig.GetDiscountPackage(reviveTime);
            // Both packages are looked up every time because the view text uses the regular price
            // and the discount percentage, whichever package is actually sold.
            var package = activityConfig.discountRevive
                        ? discountPackage
                        : fixPackage;

            // The closure captures this local, so the handler keeps using the dispatcher held at
            // the time RefreshView ran.
            ManagedViewEventSignal _managedViewEvent = managedViewEvent;
            // After a currency purchase started from here finishes, this screen is reopened via
            // "!ExtraMoves", and the result flag is ignored.
            buyCurrencyEnvironment.completeHandler = delegate(bool result) 
            {
                _managedViewEvent.Dispatch("!ExtraMoves");
            };

            if (LevelType.IsEventLevel(levelList.currentLevelIndex))
            {
                // Event levels are numbered from EVENT_AREAR_START_LEVEL. For example, the level
                // whose index equals that constant is shown as stage 1.
                view.titleText = localizationService.GetText("summer_event_stage_title", levelList.currentLevelIndex + 1 - LevelType.EVENT_AREAR_START_LEVEL);
            }
            else
            {
                view.titleText = localizationService.GetText("ui_defeat_title", levelList.currentLevelIndex + 1);
            }

            LevelType.TypeID type = LevelType.GetLevelType(levelList.currentLevelIndex);
            // Mini levels replace the title with the next mini level number, which is the count of
            // recorded scores for the current mini character plus 1.
            if (type == LevelType.TypeID.Mini)
            {
                int miniID = this.user.miniLevelData.currentMiniID;
                IMiniChar miniChar = miniCharDic.getMiniCharByID(miniID);
                int miniCharLevelID = user.miniLevelData.GetLevelScoresByID(miniChar.id).Count + 1;
                view.titleText = localizationService.GetText("minivictory_title", miniCharLevelID.ToString());
            }
            // The price passed is 0 while reviveTimes is 0 or less, and the discount flag is set
            // only when there has been a revive and discountRevive is on. Example percentage:
            // regular 100 and discount 70 gives "30%OFF".
            view.SetPriceAndMoves(user.reviveTimes <= 0 ? 0 : package.price,
                                    package.moves,
                                   user.reviveTimes > 0 && activityConfig.discountRevive,
                                   localizationService.GetText("addcoin_sale_extra_tip_diamond", fixPackage.price),
                                   ((fixPackage.price - discountPackage.price) * 100 / fixPackage.price).ToString() + "%OFF");
            
            // The "extra_moves" tutorial is dispatched only while reviveTimes is exactly 0.
            if (user.reviveTimes == 0)
            {
                commonTutorialSignal.Dispatch("extra_moves");
            }

            view.Init(scoreAndObjectivesArgs.progress);
            view.Refresh();
        }

        private void BuyMoves()
        {
            // The static reason is set before the buy is dispatched, so it is already in place
            // during the purchase.
            TrackPayment.currentReason = "out_of_moves";
            audioService.Play(AudioId.NeutralButton);

            buyExtraMoves.Dispatch(true);

        }

        /// <summary>
        /// Runs on the purchase-success signal: it restarts the view, pushes a log with amount 1 to
        /// Pitaya and sends an AppsFlyer event with quantity "15".
        /// </summary>
        private void OnBuyMovesOK()
        {
            view.Restart();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["type"] = "extra_moves";
            dic["amount"] = (1).ToString();
            pitaya.pushLog(dic);


            // Any exception from AppsFlyer is caught and logged, so an analytics failure does not
            // interrupt the success handling.
            try
            {
                Dictionary<string, string> _params = new Dictionary<string, string>();
                _params.Add("af_quantity", "15");
                AppsFlyer.trackRichEvent("af_buy_moves", _params);
            }
            catch(Exception)
            {
                Debug.LogError("AppsFlyer:trackRichEvent Error");
            }
        }


        private void OnResumeGame()
        {
            audioService.Play(AudioId.NeutralButton);
            managedViewEvent.Dispatch("!Resume");
        }

        /// <summary>
        /// Serial levels ask for confirmation first, and only "yes" gives up, clears the serial
        /// level data and quits. Other types give up at once: Mini dispatches MiniQuit, the four
        /// listed types dispatch Quit, and any other type gives up with no screen event.
        /// </summary>
        private void Continue()
        {
            audioService.Play(AudioId.NeutralButton);
            LevelType.TypeID type = LevelType.GetLevelType(levelList.currentLevelIndex);
            if(type==LevelType.TypeID.Serial)
            {
                commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
                commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
                commonConfirmContext.descLabel = localizationService.GetText("Christmas2017_challenge_tips");
                commonConfirmContext.titleLabel = string.Empty;
                commonConfirmContext.callback = delegate()
                {
                    handleGiveUp.Dispatch();
                    uiState.serialLevel.SetSerialLevelData(levelList.currentLevelIndex,false);
                    managedViewEvent.Dispatch(_screenId + "!Quit");
                };
                commonConfirmContext.state = 0;
                managedViewEvent.Dispatch ("!ShowCommonView");

            }
            else
            {
                handleGiveUp.Dispatch();
                if (type == LevelType.TypeID.Mini)
                {
                    managedViewEvent.Dispatch(_screenId + "!MiniQuit");
                }
                else
                {
                    switch (type)
                    {
                        case LevelType.TypeID.Normal:
                        case LevelType.TypeID.Activity:
                        case LevelType.TypeID.Test:
                        case LevelType.TypeID.LongChallenge:
                            managedViewEvent.Dispatch(_screenId + "!Quit");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes "collected/target" (for example "3/10") into each objective in place and returns
        /// the same list.
        /// </summary>
        private IList<ObjectiveProgress> FormatObjectives(IList<ObjectiveProgress> progress)
        {
            foreach (var objective in progress)
            {
                objective.displayText = string.Format("{0}/{1}", objective.collected, objective.target);
            }
            return progress;
        }

        /// <summary>
        /// Returns a new list holding only the unfinished objectives, each labelled with how many
        /// are still needed. For example, target 10 and collected 3 gives "7".
        /// </summary>
        private IList<ObjectiveProgress> FormatObjectivesForAlmost(IList<ObjectiveProgress> progress)
        {
            var almostProgress = new List<ObjectiveProgress>();
            foreach (var objective in progress)
            {
                if ( !objective.isComplete )
                {
                    objective.displayText = ( objective.target - objective.collected ).ToString();
                    almostProgress.Add(objective);
                }
            }
            return almostProgress;
        }

        /// <summary>
        /// The threshold is inclusive, so a percentage exactly equal to completionPercentageAlmost
        /// counts as almost.
        /// </summary>
        private bool IsAlmost(float completionPercentage)
        {
            return completionPercentage >= settings.completionPercentageAlmost;
        }

    }
}
