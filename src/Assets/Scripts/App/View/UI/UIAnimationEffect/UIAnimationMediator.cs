/*
 * Plays UI animations on request and applies the effects of items flown in at round start.
 * OnInitScoreAndObjectives caches the objective progress, which the item fly animation uses later.
 * STAGE_FLY_ITEM gathers the round's passive buffs, dispatches their IDs and icons on
 * InitBoardFlyItemsSignal, and has the view fly them. When the view reports a fly item done,
 * OnFlyItemDone applies that buff's effect: extra moves, companion charge or free boosts. Every
 * PlayUIAnimationSignal also schedules a view reset three seconds later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Strange.Mediators;
using UnityObject = UnityEngine.Object;

namespace Alsanor.Hex4 
{
    public class UIAnimationMediator : Mediator<IUIAnimation>
    {
        /// <summary>
        /// Null until OnInitScoreAndObjectives has run. It is passed to the view by the
        /// STAGE_FLY_ITEM animation.
        /// </summary>
        private IList<ObjectiveProgress> levelObjective;

		[Inject] public ManagedViewEventSignal managedViewEvent { get; set; }
        [Inject] public PlayUIAnimationSignal playUIAnimationSignal { get; set; }
        [Inject] public DelayScreenFlow delayScreenFlow { get; set; }
        [Inject] public InitUIAniScoreAndObjectivesSignal initUIAniScoreAndObjectives {get;set;}
        [Inject] public IPassiveSkillDataPerRound passiveSkillData { get; set; }
        [Inject] public IBuffDic buffDic { get; set; }
        [Inject] public InitBoardFlyItemsSignal initBoardFlyItemsSignal { get; set; }
        [Inject] public InitCompanionFlyHead initCompanionFlyHead { get; set; }
        [Inject] public ILevelList levelList { get; set; }
        [Inject] public ICustomLevelDic customLevelDic { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public ISkillDic skillDic { get; set; }
        [Inject] public IGameConfig gameConfig { get; set; }
        [Inject] public UpdateBoostsUISignal updateBoostUI { get; set; }
        [Inject] public ICommandQueue commandQueue { get; set; }
        [Inject] public IAudioService audioService { get; set; }

        public override void OnRegister()
		{
			base.OnRegister();
			view.OnClose += OnClose;
            view.onFlyItemDone += OnFlyItemDone;
            playUIAnimationSignal.AddListener(OnPlayUIAnimation);
			delayScreenFlow.AddListener(OnDelayScreenFlow);
			initUIAniScoreAndObjectives.AddListener(OnInitScoreAndObjectives);
            initCompanionFlyHead.AddListener(OnInitCompanionFlyHead);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			view.OnClose -= OnClose;
            view.onFlyItemDone -= OnFlyItemDone;
			playUIAnimationSignal.RemoveListener(OnPlayUIAnimation);
            delayScreenFlow.RemoveListener(OnDelayScreenFlow);
            initUIAniScoreAndObjectives.RemoveListener(OnInitScoreAndObjectives);
            initCompanionFlyHead.RemoveListener(OnInitCompanionFlyHead);
		}

		protected void OnClose()
        {
            view.Reset();
        }

        /// <summary>
        /// The avatarID argument is ignored. The head shown comes from the type of the user's
        /// current fight avatar.
        /// </summary>
        void OnInitCompanionFlyHead(int avatarID)
        {
            view.SetAvatarHead(user.avatarData.GetAvatarType(user.avatarData.currentFightAvatarID).ToString());
        }

        void OnPlayCompanionFlyHead()
        {
            view.PlayCompanionSkillHead();
        }
        
        void OnInitScoreAndObjectives(IList<ObjectiveProgress> progress, float completionPercentage, IScore score)
        {
            levelObjective = null;
            levelObjective = progress;
        }

        /// <summary>
        /// iconNames and effectedBuffID are filled in the same order, so index i of each refers to
        /// the same buff. Every passive skill ID must resolve to a buff in buffDic.
        /// </summary>
        void OnFlyItemsAndObjectives()
        {
            List<string> iconNames = new List<string>();
            List<int> effectedBuffID = new List<int>();
            for(int i=0;i<passiveSkillData.passiveSkillID.Count; i++)
            {
                int bfID = passiveSkillData.passiveSkillID[i];
                IBuff buff = buffDic.getBuffById(bfID);

                iconNames.Add(buff.icon);
                effectedBuffID.Add(bfID);
            }

            // Listeners such as UIAnimationMediator_UGUI receive the same ID and icon lists in the
            // same order.
            initBoardFlyItemsSignal.Dispatch(effectedBuffID, iconNames);
            ILevel level = levelList.level;
            view.PlayRoundObjectiveAndItems(levelObjective, iconNames, effectedBuffID, level, buffDic);
        }

        /// <summary>
        /// The screen flow event is dispatched four seconds after the request.
        /// </summary>
        void OnDelayScreenFlow(string screenFlow)
        {
            Loom.QueueOnMainThread(() =>
            {
                managedViewEvent.Dispatch(screenFlow);

            }, 4.0f);
        }

		/// <summary>
		/// Star animations go through commandQueue, and each plays its sound and animation 0.2s
		/// after its turn comes. IDs without a case play nothing but still schedule the reset.
		/// </summary>
		void OnPlayUIAnimation(UIAnimationID animationID)
		{
            switch (animationID)
            {
                case UIAnimationID.STAGE_FLY_STAR_1:
                    commandQueue.AddTE(() =>
                    {
                        Loom.QueueOnMainThread(delegate 
                        {
                            audioService.Play(AudioId.MapStarGet, true);
                            view.PlayStageStarFlyAni(1);
                        }, 0.2f);
                    });
                    break;
                case UIAnimationID.STAGE_FLY_STAR_2:
                    commandQueue.AddTE(() =>
                    {
                        Loom.QueueOnMainThread(delegate
                        {
                            audioService.Play(AudioId.MapStarGet, true);
                            view.PlayStageStarFlyAni(2);
                        }, 0.2f);
                    });
                    break;
                case UIAnimationID.STAGE_FLY_STAR_3:
                    commandQueue.AddTE(() =>
                    {
                        Loom.QueueOnMainThread(delegate
                        {
                            audioService.Play(AudioId.MapStarGet, true);
                            view.PlayStageStarFlyAni(3);
                        }, 0.2f);
                    });
                    break;
                case UIAnimationID.APP_FLY_HEART:
                    view.PlayAppHeartFlyAni();
                    break;
                case UIAnimationID.STAGE_FLY_BANNER:
                    view.FlyBarnner();
                    break;
                case UIAnimationID.STAGE_FLY_ITEM:
                    OnFlyItemsAndObjectives();
                    break;
                case UIAnimationID.STAGE_CHANGE_ALL_COLOR:
                    OnGameColorChanger("change_all_color");
                    break;
                case UIAnimationID.STAGE_COMPANION_FLY_HEAD:
                    OnPlayCompanionFlyHead();
                    break;
            }
            // A reset is scheduled for each call, so several animations in quick succession queue
            // several resets, each three seconds after its own call.
            Loom.QueueOnMainThread(OnClose, 3f);
        }

        void OnGameColorChanger(string animationName)
        {
            view.PlaySkillAnimation(animationName);
        }

        /// <summary>
        /// The buff must exist in buffDic. Buff types without a case here have no effect when their
        /// item lands.
        /// </summary>
        void OnFlyItemDone(int buffID)
        {
            IBuff buff = buffDic.getBuffById(buffID);
            switch ((BuffTypeID)buff.buff_type)
            {
                case BuffTypeID.ADD_MOVE:
                    // Only a positive param_1 adds moves and refreshes the game UI.
                    if (buff.param_1 > 0)
                    {
                        passiveSkillData._round.maxMoves = passiveSkillData._round.maxMoves + buff.param_1;
                        passiveSkillData._updateGameUi.Dispatch();
                    }
                    break;
                case BuffTypeID.INIT_SKILL_CHARGE:
                    int value = 0;
                    value = buff.param_1;
                    if (value > 0)
                    {
                        // param_1 is a percentage of the required charge. Example: requiredCharge
                        // 200 and param_1 25 give 200*25/100 = 50.
                        float chargePercent = passiveSkillData._companion.requiredCharge * value / 100f;
                        // A companion that is already Ready is left alone, so its state is not
                        // pushed back to Charging.
                        if (passiveSkillData._companion.state != CompanionState.Ready)
                        {
                            passiveSkillData._companion.state = CompanionState.Charging;
                            passiveSkillData._companion.Charge(chargePercent);
                            passiveSkillData._updateGameUi.Dispatch();
                        }
                    }
                    break;
                // The shown code handles this type exactly like INIT_SKILL_CHARGE.
                case BuffTypeID.INIT_SKILL_CHARGE_AND_SPEED_UP:
                    int value1 = buff.param_1;
                    if (value1 > 0)
                    {
                        float chargePercent = passiveSkillData._companion.requiredCharge * value1 / 100f;
                        if (passiveSkillData._companion.state != CompanionState.Ready)
                        {
                            passiveSkillData._companion.state = CompanionState.Charging;
                            passiveSkillData._companion.Charge(chargePercent);
                            passiveSkillData._updateGameUi.Dispatch();
                        }
                    }
                    break;
                case BuffTypeID.FREE_BOOST:
                    FreeBoost(user, buff);
                    break;
            }
        }

        /// <summary>
        /// param_3 holds '|'-separated 1-based indices into the current level's stageItem list.
        /// Example: "2|3" grants a free boost for the skills of stageItem[1] and stageItem[2].
        /// Every entry must parse as an integer between 1 and stageItem.Count. The loop stops after
        /// stageItem.Count entries.
        /// </summary>
        void FreeBoost(IUser user, IBuff buff)
        {
            if (!string.IsNullOrEmpty(buff.param_3))
            {
                ISkill skillData = null;
                int gamelevel = levelList.currentLevelIndex;
                ICustomLevel customLevel = customLevelDic.GetItemByLevel(gamelevel);
                List<Custem_Level_Item> scriptItems = customLevel.stageItem;
                Custem_Level_Item scriptItem = null;

                string[] scriptIndexa = buff.param_3.Trim().Split('|');
                for (int i = 0; i < scriptIndexa.Length && i < scriptItems.Count; i++)
                {
                    int scriptIndex = int.Parse(scriptIndexa[i]);
                    scriptItem = scriptItems[scriptIndex - 1];
                    skillData = skillDic.getSkillByID(scriptItem.item_id);
                    // freeAmount is set to 1 rather than increased, so two entries with the same
                    // skill type still grant one free use.
                    user.boosts[(BoostType)skillData.skill_type].freeAmount = 1;
                    updateBoostUI.Dispatch((BoostType)skillData.skill_type);
                }
            }
        }
    }
}
