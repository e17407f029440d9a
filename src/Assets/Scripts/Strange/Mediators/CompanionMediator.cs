/*
 * Drives the companion widget and the companion's skill use during a round. Each UpdateGameUI
 * pushes companion state, charge progress, the activate button and the speech bubble to the view
 * in that order. Activation, cancel and skill use come from view events and from board-index
 * input, and LockUI rejects repeated skill use while a delayed activation is pending. Win, pause
 * and loss quiet the progress view, while resume and the two purchase confirmations restore it.
 * Signal listeners are paired in OnRegister/OnRemove and view events in WireUp/TearDown. The
 * precharge is applied at most once per game, at round start or after the tutorial closes.
 */
using System.Collections.Generic;
using Alsanor.Utils.Math;
using Alsanor.Hex4;
using Entitas;

namespace Alsanor.Hex4
{
    public class CompanionMediator : OrientatedMediator<ICompanionView>
    {
        #region attributes

        /// <summary>
        /// Latch so the EnergyFull sound plays once each time the charge reaches 1. It is cleared
        /// when the charge drops below 1 and at round start.
        /// </summary>
        bool _energyFull = false;
        /// <summary>
        /// True while a tutorial step with a current step is on screen. While it is set, character
        /// state changes are not forwarded, and the precharge waits for OnHideTutorial.
        /// </summary>
        bool _tutorialActive = false;
        /// <summary>
        /// Keeps AddPrechargeBoost, which is called from both round start and tutorial hide, to one
        /// application per game. OnGameEnded clears it.
        /// </summary>
        bool _companionPrechargeGotAdded = false;
        /// <summary>
        /// Set at round start from the level's skill-open setting. It gates the energy-full sound.
        /// </summary>
        bool _canUseSkill=false;
        /// <summary>
        /// Open/closed flag used by LockUI.
        /// </summary>
        bool _isAcceptInput=true;

        [Inject]
        public ICompanion companion { get; set; }

        [Inject]
        public UpdateGameUISignal updateGameUI { get; set; }

        [Inject]
        public StartGameSignal startGameSignal { get; set; }

        [Inject]
        public GameEndedSignal gameEnded { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public MarkCompanionTargetsSignal markCompanionTargets { get; set; }

        [Inject]
        public ResetCompanionTargetsSignal resetCompanionTargets { get; set; }

        [Inject]
        public ShowTutorialStepSignal showTutorialStep { get; set; }

        [Inject]
        public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal { get; set; }

        [Inject]
        public ShowCompanionCharacterSignal showCharacterSignal { get; set; }

        [Inject]
        public HideTutorialSignal hideTutorial { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public ResetHintSignal resetHint { get; set; }

        [Inject]
        public PrepareHintSignal prepareHint { get; set; }

        [Inject]
        public ITutorial tutorial { get; set; }

        [Inject]
        public AdvanceTutorialSignal advanceTutorial { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

        [Inject]
        public ISkillDic skillDic { get; set; }

        [Inject]
        public SetBackgroundColorSignal setBackgroundColor { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public HandleWinSignal handleWinGame { get; set; }

        [Inject]
        public HandleLossSignal handleLossSignal { get; set; }

        [Inject]
        public ActivateCompanionSignal activateCompanion { get; set; }

        [Inject]
        public MissionDoneSignal missionDone { get; set; }

        [Inject]
        public ICurrentMove move { get; set; }

        [Inject]
        public ComboSignal comboSignal{get;set;}

        [Inject]
        public PlayUIAnimationSignal playUIAnimationSignal{get;set;}

        [Inject]
        public CompanionSkilltInputSignal companionSkillInputSignal{get;set;}

        [Inject]
        public TutorialGemSwapSignal tutorialGemSwapSignal{get;set;}

        [Inject]
        public SetSelectionSignal setSelection{get;set;}

        [Inject]
        public TrackFunnelSignal trackFunnel{get;set;}

        [Inject]
        public IItemHelper itemHelper{get;set;}

        [Inject]
        public BuyExtraMovesOKSignal buyExtraMovesOK{get;set;}

        [Inject]
        public BuyClimberContinueOKSignal buyClimberContinueOK{get;set;}

        [Inject]
        public ResumeGameSignal resumeGame{get;set;}

        [Inject]
        public PauseGameSignal pauseGame{get;set;}

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public PostResumeGameSignal postResumeGame { get; set; }

        #endregion

        #region protected

        /// <summary>
        /// OnQuiet serves both win and pause, and OnDelayUnQuiet serves both purchase
        /// confirmations, so each of these handlers is registered twice.
        /// </summary>
        public override void OnRegister()
        {
            updateGameUI.AddListener(OnUIUpdate);
            showTutorialStep.AddListener(OnShowTutorialStep);
            hideTutorial.AddListener(OnHideTutorial);
            startGameSignal.AddListener(OnRoundStart);
            gameEnded.AddListener(OnGameEnded);
            comboSignal.AddListener(OnCombo);
            companionSkillInputSignal.AddListener(OnCompanionSkillInput);
            handleWinGame.AddListener(OnQuiet);
            pauseGame.AddListener(OnQuiet);
            handleLossSignal.AddListener(OnLoss);
            buyExtraMovesOK.AddListener(OnDelayUnQuiet);
            buyClimberContinueOK.AddListener(OnDelayUnQuiet);
            resumeGame.AddListener(OnUnQuiet);
            postResumeGame.AddListener(OnPostUnquit);


            base.OnRegister();
        }


        public override void OnRemove()
        {
            updateGameUI.RemoveListener(OnUIUpdate);
            showTutorialStep.RemoveListener(OnShowTutorialStep);
            hideTutorial.RemoveListener(OnHideTutorial);
            startGameSignal.RemoveListener(OnRoundStart);
            gameEnded.RemoveListener(OnGameEnded);
            comboSignal.RemoveListener(OnCombo);
            companionSkillInputSignal.RemoveListener(OnCompanionSkillInput);
            handleWinGame.RemoveListener(OnQuiet);
            pauseGame.RemoveListener(OnQuiet);
            handleLossSignal.RemoveListener(OnLoss);
            buyExtraMovesOK.RemoveListener(OnDelayUnQuiet);
            buyClimberContinueOK.RemoveListener(OnDelayUnQuiet);
            resumeGame.RemoveListener(OnUnQuiet);
            postResumeGame.RemoveListener(OnPostUnquit);
            base.OnRemove();
        }

        /// <summary>
        /// View-event counterpart of OnRegister, undone in TearDown.
        /// </summary>
        protected override void WireUp()
        {
            view.activateCompanion += OnActivating;
            view.cancelCompanion += OnCancel;
			view.activateCompanionSkill += ActivateCompanionSkill;
            view.companionProgressView.characterAnimationStateChanged+=OnCharacterStateChange;
            base.WireUp();
        }

        protected override void TearDown()
        {
            view.activateCompanion -= OnActivating;
            view.cancelCompanion -= OnCancel;
			view.activateCompanionSkill -= ActivateCompanionSkill;
            view.companionProgressView.characterAnimationStateChanged-=OnCharacterStateChange;
            base.TearDown();
        }
        #endregion
        /// <summary>
        /// Acts as a one-shot gate. The first call closes input and returns true, and Loom reopens
        /// it after delayTime. Any call before then returns false and is rejected. Example: with a
        /// delay of 3.5, a second skill request 1 second later is ignored.
        /// </summary>
        protected bool LockUI(float delayTime)
        {
            if(_isAcceptInput)
            {
                _isAcceptInput=false;
                Loom.QueueOnMainThread(delegate
                {
                    _isAcceptInput=true;
                },delayTime);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The loss reason is ignored; a loss only quiets the progress view, as win and pause do.
        /// </summary>
        private void OnLoss(LossReasonId lossReasonId)
        {
            view.companionProgressView.quiet=true;
        }

        private void OnQuiet()
        {
            view.companionProgressView.quiet=true;
        }

        private void OnUnQuiet()
        {
            view.companionProgressView.quiet=false;
        }

        /// <summary>
        /// After a resume completes, the whole widget is redrawn from the current companion state.
        /// </summary>
        private void OnPostUnquit()
        {
            OnUIUpdate();
        }

        /// <summary>
        /// Purchase confirmations restore the progress view only after 2.5, rather than immediately
        /// as a resume does.
        /// </summary>
        private void OnDelayUnQuiet()
        {
            Loom.QueueOnMainThread(delegate
            {
                view.companionProgressView.quiet=false;
            },2.5f);
        }

        /// <summary>
        /// Handles a board index chosen while the skill is active. The index must pass
        /// CanPlaceSpecial and the companion must be Activated. ColorCollect companions may also
        /// target InputBlocking cells. With the fly-head flag set, the activation waits 3 and
        /// LockUI is held for 3.5, otherwise 0 and 0.5. The bubble is hidden at once, and the
        /// selection reset, activation, tracking and tutorial swap run after the delay.
        /// </summary>
        private void OnCompanionSkillInput(int index)
        {
            if(!CanPlaceSpecial(index))
            {
                return;
            }

            if(companion.state==CompanionState.Activated)
            {
                bool bColorCollect=level.companionType==CompanionTypeId.ColorCollect;
                if(bColorCollect||!HasComponent(CId.InputBlocking,index))
                {
                    float delay=0.0f;
                    if(settings.companionSkillFlyHeadFlag>0)
                    {
                        delay=3f;
                    }
                    if(!LockUI(delay+0.5f))
                    {
                        return;
                    }
                    if(settings.companionSkillFlyHeadFlag>0)
                    {
                        playUIAnimationSignal.Dispatch(UIAnimationID.STAGE_COMPANION_FLY_HEAD);
                    }
                    view.ShowBubble(false,string.Empty,true,string.Empty,false);
                    Loom.QueueOnMainThread(delegate
                    {
                        ResetSelection();
                        activateCompanion.Dispatch(index);
                        // currentLevelIndex is zero-based, so index 11 is reported as level 12.
                        if(levelList.currentLevelIndex+1==12)
                        {
                            trackFunnel.Dispatch(1203,"used skill of level 12");
                        }

                        // Integer division rounds the fight avatar ID down to a multiple of 1000.
                        // For example, 2345 becomes 2000.
                        missionDone.Dispatch(new MissionVO(11,user.avatarData.currentFightAvatarID/1000*1000,1,false));
                        if(tutorial.isActive)
                        {
                            tutorialGemSwapSignal.Dispatch();
                        }
                    },delay);
                }
            }
        }

        /// <summary>
        /// Skills with selection &gt; 0 need a cell holding at least one item with Hitpoints, and
        /// an empty cell fails. Other skills are refused only on blocking or glue cells.
        /// </summary>
        private bool CanPlaceSpecial(int index)
        {
            int skillId=companion.skillID;
            ISkill skill=skillDic.getSkillByID(skillId);
            //magic
            if(skill.selection>0)
            {
                IList<Entity> items=board.GetItemsAt(index);
                bool hasGem=false;
                foreach(var item in items)
                {
                    // The |= keeps scanning the whole list; the result is true if any item has
                    // hitpoints.
                    hasGem|=item.HasComponent(CId.Hitpoints);
                }
                return hasGem;
            }
            else
            {
                if(itemHelper.IsBlockingOrGlue(index))
                {
                    return false;
                }
            }
            return true;
        }

        private void ResetSelection()
        {
            // Clears the selection marker on the move's origin and sets the target to -2.
            SetSelectionLayer(move.origin);
            move.target=-2;
        }

        protected void SetSelectionLayer(int itemIndex,bool selected=false)
        {
            setSelection.Dispatch(itemIndex,selected);
        }

        /// <summary>
        /// True when any item at the index has the component.
        /// </summary>
        private bool HasComponent(int compId,int index)
        {
            IList<Entity> items=board.GetItemsAt(index);
            Entity blocker=FindByComponent(items,compId);
            return blocker!=null;
        }

        /// <summary>
        /// Returns the first entity in list order that has the component, or null for an empty list
        /// or no match.
        /// </summary>
        protected Entity FindByComponent(IList<Entity> entities,int compTypeId)
        {
            int length=entities.Count;
            for(int i=0;i<length;++i)
            {
                Entity entity=entities[i];
                if(entity.HasComponent(compTypeId))
                {
                    return entity;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies only when the round grants a positive precharge and none has been added this
        /// game. The state is set to Charging before Charge is called.
        /// </summary>
        private void AddPrechargeBoost()
        {
            if(roundStats.companionPrecharge>0&&!_companionPrechargeGotAdded)
            {
                Log.Info("____Precharge Companion: "+roundStats.companionPrecharge);
                companion.state=CompanionState.Charging;
                companion.Charge(roundStats.companionPrecharge);
                _companionPrechargeGotAdded=true;
            }
        }

        #region Signalhandlers

        /// <summary>
        /// The order matters: ShowBubble may write a new currentColor to the companion, and it runs
        /// last.
        /// </summary>
        private void OnUIUpdate()
        {
            UpdateCompanionState();
            ShowProgress();
            ShowButton();
            ShowBubble();
        }

        /// <summary>
        /// With tutorial steps, precharge and character display are left to OnHideTutorial.
        /// avatar_skill_open_level is one-based against a zero-based index. Example: with an open
        /// level of 5, indexes 0 to 3 get no skill, and index 4 (level 5) does.
        /// </summary>
        private void OnRoundStart()
        {
            if(!tutorial.hasSteps)
            {
                AddPrechargeBoost();
                showCharacterSignal.Dispatch(CharacterPosition.bottom,0f,null);
            }
            _energyFull=false;
            view.Show();
            view.StartRound();
            if(settings.avatar_skill_open_level-1>levelList.currentLevelIndex)
            {
                _canUseSkill=false;
                view.SetCompanionSkill(false);
            }
            else
            {
                _canUseSkill=true;
                view.SetCompanionSkill(true);
            }
        }

        /// <summary>
        /// Clearing the precharge flag lets the next game apply its precharge again.
        /// </summary>
        private void OnGameEnded()
        {
            showCharacterSignal.Dispatch(CharacterPosition.off,0f,null);
            view.Hide();
            companion.Reset();
            _companionPrechargeGotAdded=false;
        }

        /// <summary>
        /// The flag is true only if the tutorial actually has a current step.
        /// </summary>
        private void OnShowTutorialStep(TutorialViewData data)
        {
            _tutorialActive=tutorial.GetCurrentStep()!=null;
        }

        /// <summary>
        /// Runs only after an active tutorial. It shows the widget again, replays the character
        /// state that was suppressed meanwhile, and applies the deferred precharge.
        /// </summary>
        private void OnHideTutorial()
        {
            if(_tutorialActive)
            {
                view.Show();
                _tutorialActive=false;
                OnCharacterStateChange(view.companionProgressView.currentCharacterState);
                AddPrechargeBoost();
            }
        }

        #endregion
        private void UpdateCompanionState()
        {
            view.UpdateState(companion.state);
        }

        /// <summary>
        /// The listed states show the real charge. Any other state hides the bar and reports 0. The
        /// sound fires when the charge first reaches 1 and _canUseSkill is true. The latch is still
        /// set when the skill is locked, so no sound follows later at the same full charge.
        /// </summary>
        private void ShowProgress()
        {
            bool show=false;
            switch(companion.state)
            {
            case CompanionState.None:
            case CompanionState.Charging:
            case CompanionState.Ready:
            case CompanionState.Activated:
            case CompanionState.Running:
                show=true;
                break;
            }
            float chargeLevel=show?companion.chargeLevel:0f;

            view.ShowProgress(show,chargeLevel);
            if(chargeLevel>=1f)
            {
                if(!_energyFull)
                {
                    _energyFull=true;
                    if(_canUseSkill)
                    {
                        audioService.Play(AudioId.EnergyFull,true);
                    }
                }
            }
            else
            {
                _energyFull=false;
            }
        }

        /// <summary>
        /// The activate button shows only when the companion is Ready and the board is waiting for
        /// input.
        /// </summary>
        private void ShowButton()
        {
            bool show= companion.state==CompanionState.Ready &&
                       phases.currentType==PhaseType.ReceivingInput;
            view.ShowButton(show);
        }

        /// <summary>
        /// In the Activated state it picks and stores the companion color and builds localized
        /// text. Skill 1 gets the color sprite id, prefixed with "#", as a text argument. In the
        /// Running state only the remaining move count is updated. Nothing is sent while a tutorial
        /// step is current. isSelect is true when the skill's selection is 0 or less.
        /// </summary>
        private void ShowBubble()
        {
            bool hints=tutorial.GetCurrentStep()!=null;
            bool showButton=companion.state==CompanionState.Activated;
            string bubbleText=string.Empty;
            bool cancable=companion.isCancelable;
            if(showButton)
            {
                ColorId colorId=ReplaceColorIfNotPresentAndNeededAndOnBoard();
                companion.currentColor=colorId;
                string color=colors.GetSpriteId(colorId);
                if(companion.movesAmount>0)
                {
                    bubbleText=localizationService.GetText(companion.descriptionLocalizationKey);
                }
                else
                {
                    bubbleText=localizationService.GetText(companion.descriptionLocalizationKey);
                }
                cancable&=companion.state!=CompanionState.Running;
                //magic
                if(companion.skillID==1)
                {
                    bubbleText=localizationService.GetText(companion.descriptionLocalizationKey,"#"+color);
                }
            }
            else if(companion.state==CompanionState.Running)
            {
                view.movesCount=companion.remainingMoves;
            }

            if(!hints)
            {
                int mskillId = companion.skillID;
                ISkill skill=skillDic.getSkillByID(mskillId);
                //magic
                bool isSelect=skill.selection>0?false:true;
                view.ShowBubble(showButton,bubbleText,cancable,skill.icon,isSelect);
            }

        }

        /// <summary>
        /// Applies only to ColorChanger companions. The choice falls back in this order: the
        /// current color if the objectives still need it; the first board color, in dictionary
        /// order, that they need; the current color if it is on the board; the first board color;
        /// otherwise the current color. An empty board returns the current color.
        /// </summary>
        private ColorId ReplaceColorIfNotPresentAndNeededAndOnBoard()
        {
            if(level.companionType==CompanionTypeId.ColorChanger)
            {
                ColorId companionColor=companion.currentColor;
                ColorId staticColorid;
                var colorsSummary=GetColorCountsOnBoard();
                if(IsNeededInObjectives(companionColor))
                {
                    return companionColor;
                }
                foreach(var color in colorsSummary)
                {
                    staticColorid=color.Key;
                    if(IsNeededInObjectives(staticColorid))
                    {
                        return staticColorid;
                    }
                }
                if(colorsSummary.ContainsKey(companionColor))
                {
                    return companionColor;
                }
                foreach(var color in colorsSummary)
                {
                    staticColorid=color.Key;
                    if(colorsSummary.ContainsKey(staticColorid))
                    {
                        return staticColorid;
                    }
                }
            }
            return companion.currentColor;
        }

        /// <summary>
        /// Only the first winning condition that lists the color decides. Example: amount 10 with 7
        /// collected gives true, and 10 collected gives false. A color listed in no condition is
        /// not needed.
        /// </summary>
        private bool IsNeededInObjectives(ColorId colorId)
        {
            var colorconds=level.colorWinningConditions;
            var collected=objectives.GetColorCount(colorId);
            bool isNeeded;
            foreach(var cond in colorconds)
            {
                foreach(var compareWith in cond.colors)
                {
                    if(compareWith==colorId)
                    {
                        isNeeded=cond.amount>collected;
                        return isNeeded;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts colored items on the Items layer, by color. Colors with no items on the board are
        /// absent from the result, never present with 0.
        /// </summary>
        private IDictionary<ColorId,int> GetColorCountsOnBoard()
        {
            Dictionary<ColorId,int> colors=new Dictionary<ColorId,int>();
            for(int i=0;i<board.count;i++)
            {
                Entity item=board.GetItemAt(LayerId.Items,i);
                if(item.HasComponent(CId.ItemColor))
                {
                    var color=item.GetComponent<ItemColor>(CId.ItemColor).id;
                    if(!colors.ContainsKey(color))
                    {
                        colors[color]=0;
                    }
                    colors[color]++;
                }
            }
            return colors;
        }

        #region ButtonHandlers

        /// <summary>
        /// Does nothing outside ReceivingInput. Drop-type companions also enter the
        /// ActivatingCompanion phase and dim the background to 0.5 grey. updateGameUI comes after
        /// the state change, so the bubble is drawn for Activated.
        /// </summary>
        private void OnActivating()
        {
            if(phases.currentType!=PhaseType.ReceivingInput)
            {
                return;
            }
            //reset in EnterAnimationPhase
            companion.state=CompanionState.Activated;
            if(companion.inputType==CompanionInputType.Drop)
            {
                phases.Enter(PhaseType.ActivatingCompanion);
                setBackgroundColor.Dispatch(new Vector4<float>{r=0.5f,g=0.5f,b=0.5f,a=1f});
            }
            advanceTutorial.Dispatch();
            resetHint.Dispatch();
            updateGameUI.Dispatch();
            markCompanionTargets.Dispatch();
            passiveSkillDataPerRound_Game.FreezeMoveByCompanion();
        }
        /// <summary>
        /// Button path for using the skill, with the same delay and LockUI gate as
        /// OnCompanionSkillInput. The target cell is board.FindFirstCanPlaceSpecial instead of a
        /// chosen index. The selection reset and the tutorial swap are not done here.
        /// </summary>
        private void ActivateCompanionSkill()
        {
            if(companion.state == CompanionState.Activated)
            {
                float delay=0.0f;
                if(settings.companionSkillFlyHeadFlag>0)
                {
                    delay=3f;
                }
                if(!LockUI(delay+0.5f))
                {
                    return;
                }
                if(settings.companionSkillFlyHeadFlag>0)
                {
                    playUIAnimationSignal.Dispatch(UIAnimationID.STAGE_COMPANION_FLY_HEAD);
                }
                view.ShowBubble(false,string.Empty,true,string.Empty,false);
                Loom.QueueOnMainThread(delegate
                {
                    int index=board.FindFirstCanPlaceSpecial();
                    activateCompanion.Dispatch(index);

                    if(levelList.currentLevelIndex+1==12)
                    {
                        trackFunnel.Dispatch(1203,"used skill of level 12");
                    }
                    missionDone.Dispatch(new MissionVO(11,user.avatarData.currentFightAvatarID/1000*1000,1,false));
                },delay);
            }
        }

        /// <summary>
        /// Undoes OnActivating: restores the white background, clears the targets, returns to Ready
        /// and ReceivingInput, and redraws the UI so the button shows again.
        /// </summary>
        private void OnCancel()
        {
            setBackgroundColor.Dispatch(new Vector4<float>{r=1f,g=1f,b=1f,a=1f});
            //reset in EnterAnimationPhase
            resetCompanionTargets.Dispatch();
            companion.state=CompanionState.Ready;
            phases.Enter(PhaseType.ReceivingInput);
            prepareHint.Dispatch();
            OnUIUpdate();
        }
        #endregion
        /// <summary>
        /// Suppressed during a tutorial; OnHideTutorial replays the current state afterwards.
        /// </summary>
        private void OnCharacterStateChange(CharacterState state)
        {
            if(!_tutorialActive){
                setCompanionCharacterStateSignal.Dispatch(state,false);
            }
        }

        /// <summary>
        /// Passes the combo count straight to the view.
        /// </summary>
        private void OnCombo (int num){
            view.SetCombo(num);
        }

    }
}
