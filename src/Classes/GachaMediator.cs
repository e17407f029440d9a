/*
 * Runs the gacha screen. View events go to handlers that draw an item from a pool in gachaItemDic,
 * record it in user.gachaData, settle coin and ticket balances against the values the view holds,
 * award exchange credit and fill the result, avatar and score panels. The draw handlers
 * (OnGachaDone, OnGachaSpecialDone, OnCreditExchange) set the shared fields isNewItem, isNewAvatar
 * and avatarID first. ShowGachaEnd, OnRefreshAvatar and RefreshScorePanel read those fields
 * afterwards, so that order must hold. RefreshView chooses the active pool and the costs each time
 * the screen opens, and CheckGachaProgress offers a credit exchange once credit reaches 100.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class GachaMediator : ManagedMediator<IGachaView>
    {
        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IAvatarItemDic avatarItemDic { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public IGachaItemDic gachaItemDic { get; set; }

        [Inject]
        public UpdateGachaDataSignal updateGachaData { get; set; }

        [Inject]
        public SaveUserSignal saveUserdata { get; set;}

        [Inject]
        public ICharacterInfoList characterInfoList {get; set;}

        [Inject]
        public UpdateAppUISignal updateAppUI {get; set;}

        [Inject]
        public IAvatarAnimationList animationList {get; set;}

        [Inject]
        public ILocalizationService localizationService {get; set;}

        [Inject]
        public Pitaya.Services.IPitayaService pitaya {get; set;}

        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }

        [Inject]
        public MissionDoneSignal missionDone {get; set;}

        /// <summary>
        /// Given to the view in RefreshView; OnRefreshAvatar uses the separately injected
        /// avatarAnimations instead.
        /// </summary>
        [Inject]
        public IAvatarAnimationList avatarAnimationList { get; set; }

        [Inject]
        public IBuyCoinEnvironment buyCoinEnvironment { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public GetNewAvatarSignal getNewAvatarSignal { get; set;}

        [Inject]
        public TrackGachaSignal trackGachaSignal { get; set; }

        [Inject]
        public ITrackingService trackingService { get; set; }

        [Inject]
        public CommonTutorialSignal commonTutorialSignal { get; set; }

        [Inject]
        public IBuffDic buffDic { get; set; }

        [Inject]
        public IThemeLevelList themeLevelList { get; set; }

        [Inject]
        public RefreshGachaTipSignal refreshGachaTipSignal { get; set; }

        [Inject]
        public IAvatarAnimationList avatarAnimations { get; set; }

        /// <summary>
        /// True when the avatar owning the last drawn item was not yet among the user's avatars.
        /// Each draw handler sets it through IsGachaNewAvatar, and RefreshView clears it, as does
        /// CheckGachaProgress while credit is below 100.
        /// </summary>
        private bool isNewAvatar;

        /// <summary>
        /// True when the last drawn item was not owned before the draw. It decides whether credit
        /// is awarded (duplicates earn it, new items earn 0) and which result panel ShowGachaEnd
        /// shows.
        /// </summary>
        private bool isNewItem;

        /// <summary>
        /// Avatar that owns the last drawn or exchanged item; OnRefreshAvatar, ShowGachaEnd and
        /// RefreshScorePanel read it later.
        /// </summary>
        private int avatarID;

        /// <summary>
        /// Whether the active pool still holds items the user lacks, computed in RefreshView; it
        /// gates the coin discount and the activity banner.
        /// </summary>
        private bool hasNew = true;

        [Inject]
        public IUIState uiState { get; set; }

        [Inject]
        public IPricing pricing { get; set; }

        [Inject]
        public IActivityConfig activity { get; set; }

        protected override void WireUp()
        {
            view.onGachaDone += OnGachaDone;
            view.onCancel += OnCancel;
            view.onCoinShop += OnCoinShop;
            view.onCreditExchange += OnCreditExchange;
            view.onClickItemTip += OnClickItemTip;
            view.checkHasNewItem += CheckHasNewItem;
            view.outOfTicket += OutOfTicket;
            view.onRefreshAvatar += OnRefreshAvatar;
            view.onRefreshScoreUp += OnRefreshScoreUp;
            view.onCheckCreditExchange += OnCheckCreditExchange;
            // The view gets the mediator's audio service directly rather than through an event.
            view.audioService = audioService;
            view.onGachaSpecialDone += OnGachaSpecialDone;
            view.onShowGachaTicketList += OnShowGachaTicketList;
            view.onSetAnnouncementPanel += OnSetAnnouncementPanel;
            // Keeps view.coin equal to user.coin whenever the app UI refresh is dispatched,
            // including the dispatch each draw makes after syncing coins.
            updateAppUI.AddListener(RefreshCoin);
        }

        protected override void TearDown()
        {
            view.onGachaDone -= OnGachaDone;
            view.onCancel -= OnCancel;
            view.onCoinShop -= OnCoinShop;
            view.onCreditExchange -= OnCreditExchange;
            view.onClickItemTip -= OnClickItemTip;
            view.checkHasNewItem -= CheckHasNewItem;
            view.outOfTicket -= OutOfTicket;
            view.onRefreshAvatar -= OnRefreshAvatar;
            view.onRefreshScoreUp -= OnRefreshScoreUp;
            view.onCheckCreditExchange -= OnCheckCreditExchange;
            view.onGachaSpecialDone -= OnGachaSpecialDone;
            view.onShowGachaTicketList -= OnShowGachaTicketList;
            updateAppUI.RemoveListener(RefreshCoin);
        }

        const string UI_EVENT_SHOW_GACHA = "!ShowGacha";

        /// <summary>
        /// Fills the ticket list. Normal tickets come first with id 0 when the view has any, then
        /// every special ticket type with a positive count, named by its id. For example,
        /// view.ticket 3 and specials {2:1, 5:0} add only special_ticket_0 and special_ticket_2.
        /// The scroll view is refreshed once at the end.
        /// </summary>
        public void OnShowGachaTicketList()
        {
            string name = string.Empty;
            string itemName = string.Empty;
            string itemCount = string.Empty;
            int id = 0;
            if (view.ticket > 0)
            {
                name = "special_ticket_0";
                itemName = localizationService.GetText("gacha_ticket_0");
                itemCount = localizationService.GetText("gacha_ticket_count",view.ticket);
                id = 0;
                view.AddGachaTicket(name,itemName,itemCount,id);
            }
            Dictionary<int,int> specialTicket = user.gachaData.specialGachaDic;
            foreach(int p in specialTicket.Keys)
            {
                if(specialTicket[p]>0)
                {
                    name = "special_ticket_"+p.ToString();
                    itemName = localizationService.GetText("gacha_ticket_"+p.ToString());
                    itemCount = localizationService.GetText("gacha_ticket_count",specialTicket[p]);
                    id = p;
                    view.AddGachaTicket(name,itemName,itemCount,id);
                }
            }
            view.UpdateTicketScrollView();
        }

        protected override void OnHide()
        {
            _managedView.TriggerAnimation("Hide");
            worldMapDragSignal.Dispatch();

            // The GameObject is deactivated half a second later on the main thread instead of at
            // once, leaving the Hide animation time to play before the view disappears.
            Loom.QueueOnMainThread(delegate
            {
                WireableView tempview = (WireableView)(this._managedView.currentView);
                tempview.gameObject.SetActive(false);
            }, 0.5f);
        }

        /// <summary>
        /// Gathers the avatar IDs the user already has, from avatar items and minis resolved
        /// through characterInfoList, and reports the avatar as new only when it is not among them.
        /// </summary>
        private bool IsGachaNewAvatar(int avatarID)
        {
            List<int> noItemAvatarList = user.avatarData.GetAllAvatarIDByItem();
            List<int> allMiniList = user.miniLevelData.GetAllMini();
            List<int> allItemAvatarIDList = characterInfoList.GetAllAvatarID(noItemAvatarList,allMiniList);
            bool isNewAvatar = false;
            if(!allItemAvatarIDList.Contains(avatarID))
            {
                isNewAvatar = true;
            }
            return isNewAvatar;
        }

        /// <summary>
        /// Draw paid with a special ticket. The item is rolled from, and recorded under, the pool
        /// numbered by view.currentSpecialTicket, and one ticket of that type is removed. Otherwise
        /// it repeats OnGachaDone's result, credit and balance steps but sends no tracking event or
        /// push log.
        /// </summary>
        public void OnGachaSpecialDone(int id)
        {
            int item_id = 0;
            item_id = this.gachaItemDic.GetGachItemByPercent(view.currentSpecialTicket, gachaItemDic.GetRandomPercent()).item_id;
            
            this.isNewItem = this.user.gachaData.IsNewItem(item_id);

            this.user.gachaData.AddGachaItemOfPool(view.currentSpecialTicket, item_id);

            IAvatarItem itemConfig = this.avatarItemDic.GetAvatarItemByID(item_id);

            itemConfig.item_des = localizationService.GetText(itemConfig.item_des_key);

            avatarID = itemConfig.GetAvatarID();

            isNewAvatar = IsGachaNewAvatar(avatarID);

            // Snapshot of the avatar's buff totals into view.oldScoreLevel. The second call, after
            // updateGachaData.Dispatch, fills view.newScoreLevel, and OnRefreshScoreUp later hands
            // both to the view.
            CaculateScoreUp(avatarID,view.oldScoreLevel);

            OnRefreshAvatar("idle");

            if(this.isNewAvatar){
                getNewAvatarSignal.Dispatch(avatarID);
                uiState.avatarState.getNewAvatarID = avatarID;
            }

            string resultTip = localizationService.GetText("gacha_get_new",itemConfig.item_name);

            updateGachaData.Dispatch();

            CaculateScoreUp(avatarID,view.newScoreLevel);

            // Credit before this draw's award; it becomes view.progressTotal, the bar's starting
            // point, while progressDelta holds the award.
            int addCreditNum = user.gachaData.gachaCredit;


            // Duplicates earn 20 credit and new items 0; a new item's id is also stored in
            // uiState.gachaState. With creditUp the award is scaled by 1.5 and truncated, so 20
            // becomes 30 and 0 stays 0.
            int credit = 0;
            if (!this.isNewItem)
            {
                credit = 20;
            }
            else
            {
                credit = 0;
                uiState.gachaState.newItemID = itemConfig.id;
            }
            if(activity.creditUp)
            {
                float count = (float)credit*1.5f;
                credit=(int)count;
            }
            int coin = view.coin;
            int ticket = view.ticket;

            // view.coin holds the balance after the view's spend, so only a drop is applied. For
            // example, user.coin 500 and view.coin 300 pass HandleCoin(0, -200, 0) and sync the
            // result tagged Gacha. A higher view value is ignored.
            if (user.coin > coin)
            {
                pitaya.syncEcnomicLaw(user.HandleCoin(0, coin - user.coin, 0),"Gacha");
            }
            // Tickets are only lowered, never raised, and a zero or negative view count clamps to
            // 0.
            if (user.gachaData.gachaTicket > ticket)
            {
                user.gachaData.gachaTicket = ticket <= 0 ? 0 : ticket;
            }
            // Consumes one ticket of the special type that paid for this draw.
            user.gachaData.RemoveSpeicialTicke(view.currentSpecialTicket, 1);

            this.updateAppUI.Dispatch();
            if (this.isNewItem)
            {
                this.user.myPageData.newItem = item_id;
            }
            // Example: credit 90 and a duplicate give progressTotal 90, progressDelta 20 and a
            // stored credit of 110.
            view.progressDelta = credit;
            view.progressTotal = addCreditNum;
            user.gachaData.gachaCredit =  user.gachaData.gachaCredit + credit;

            ShowGachaEnd(itemConfig,resultTip,false);

            RefreshScorePanel();

            missionDone.Dispatch(new MissionVO(9,0,1,false));
            this.saveUserdata.Dispatch(false);
            // Runs after the ticket removal so the displayed special count already reflects it; it
            // also resets view.currentSpecialTicket to 0.
            RefreshSpecialTicket();
        }

        /// <summary>
        /// Normal draw. The first draw of an account (no gacha data yet) uses GetFirstGachItem
        /// instead of a random roll. Coin draws roll the current pool. Ticket draws roll
        /// settings.gacha_pool_ticket and fall back to the current pool when that lookup returns
        /// null.
        /// </summary>
        public void OnGachaDone(bool isCoinGacha)
        {
            int item_id = 0;
            //for new user
            bool isFirstGacha = false;
            // isCoinGacha picks the pool, while view.isCurrencyGacha later decides the tracking
            // type, the spent price and the push log.
            if (isCoinGacha)
            {
                if(!user.gachaData.hasGachaData)
                {
                    isFirstGacha = true;
                    item_id = gachaItemDic.GetFirstGachItem(user.gachaData.currentGachaPoolID).item_id;
                }else if (view.isCurrencyGacha)
                {
                    item_id = gachaItemDic.GetGachItemByPercent(user.gachaData.currentGachaPoolID, gachaItemDic.GetRandomPercent()).item_id;
                }else
                {
                    item_id = gachaItemDic.GetGachItemByPercent(user.gachaData.currentGachaPoolID, gachaItemDic.GetRandomPercent()).item_id;
                }

            }
            else
            {
                if(!user.gachaData.hasGachaData)
                {
                    isFirstGacha = true;
                    IGachaItem tmpItem = gachaItemDic.GetFirstGachItem(settings.gacha_pool_ticket);
                    if(tmpItem == null)
                    {
                        item_id = gachaItemDic.GetFirstGachItem(user.gachaData.currentGachaPoolID).item_id;
                    }else
                    {
                        item_id = tmpItem.item_id;
                    }
                }else
                {
                    IGachaItem tmpTicketItem = gachaItemDic.GetGachItemByPercent(settings.gacha_pool_ticket, gachaItemDic.GetRandomPercent());
                    if(tmpTicketItem == null)
                    {
                        item_id = gachaItemDic.GetGachItemByPercent(user.gachaData.currentGachaPoolID, gachaItemDic.GetRandomPercent()).item_id;
                    }else
                    {
                        item_id = tmpTicketItem.item_id;
                    }
                }

            }

            this.isNewItem = this.user.gachaData.IsNewItem(item_id);

            // The item is recorded under the current pool even when it came from the ticket pool.
            this.user.gachaData.AddGachaItemOfPool(user.gachaData.currentGachaPoolID, item_id);

            IAvatarItem itemConfig = this.avatarItemDic.GetAvatarItemByID(item_id);
            itemConfig.item_des = localizationService.GetText(itemConfig.item_des_key);

            avatarID = itemConfig.GetAvatarID();

            isNewAvatar = IsGachaNewAvatar(avatarID);

            CaculateScoreUp(avatarID,view.oldScoreLevel);

            OnRefreshAvatar("idle");

            if(this.isNewAvatar){
                getNewAvatarSignal.Dispatch(avatarID);
                uiState.avatarState.getNewAvatarID = avatarID;
            }

            string resultTip = localizationService.GetText("gacha_get_new",itemConfig.item_name);

            updateGachaData.Dispatch();

            CaculateScoreUp(avatarID,view.newScoreLevel);

            int addCreditNum = user.gachaData.gachaCredit;


            int credit = 0;
            if (!this.isNewItem)
            {
                credit = 20;
            }
            else
            {
                credit = 0;
                uiState.gachaState.newItemID = itemConfig.id;
            }
            if(activity.creditUp)
            {
                float count = (float)credit*1.5f;
                credit=(int)count;
            }

            //track gacha
            int allItemNum = user.gachaData.GetAllItemNum();
            string gachaType = view.isCurrencyGacha ? "coins" : "tickets";
            // The spent amount is the gap between the user's stored balance and the view's, so it
            // must be read before the sync below closes that gap. For example, 500 coins stored
            // and 300 in the view give 200.
            int spentPrice;
            if (view.isCurrencyGacha)
            {
                spentPrice = user.coin - view.coin;
            }else
            {
                spentPrice = user.gachaData.gachaTicket - view.ticket;
            }
            // itemNum and gatchProgess both carry the total item count, and the theme name is
            // built from the pool id, for example Theme_1000.
            TrackGacha.TrackGachaData gacheData = new TrackGacha.TrackGachaData()
            {
                gachaType = gachaType,
                price = spentPrice,
                itemNum = allItemNum,
                itemName = itemConfig.item_name,
                gatchProgess = allItemNum,
                themeName = "Theme_"+user.gachaData.currentGachaPoolID.ToString(),
                itemType = 0,
                wSource = "Home",
                rareStatus = 0,
                gachaTicketNum = user.gachaData.gachaTicket
            };
            trackGachaSignal.Dispatch(gacheData);

            //pushLog update quest
            if(view.isCurrencyGacha)
            {
                // Only coin draws push a quest log, each with an amount of 1.
                Dictionary<string,string> logData = new Dictionary<string, string>();
                logData["type"] = "gacha";
                logData["amount"] = 1.ToString();
                pitaya.pushLog(logData);
            }

            int coin = view.coin;
            int ticket = view.ticket;

            if (user.coin > coin)
            {
                pitaya.syncEcnomicLaw(user.HandleCoin(0, coin - user.coin, 0),"Gacha");
            }
            if (user.gachaData.gachaTicket > ticket)
            {
                user.gachaData.gachaTicket = ticket <= 0 ? 0 : ticket;
            }

            this.updateAppUI.Dispatch();
            if (this.isNewItem)
            {
                this.user.myPageData.newItem = item_id;
            }
            view.progressDelta = credit;
            view.progressTotal = addCreditNum;
            user.gachaData.gachaCredit =  user.gachaData.gachaCredit + credit;

            // isFirstGacha lets the result panel's close callback trigger the tutorial step.
            ShowGachaEnd(itemConfig,resultTip,isFirstGacha);

            RefreshScorePanel();

            missionDone.Dispatch(new MissionVO(9,0,1,false));

            RefreshSpecialTicket();
            this.saveUserdata.Dispatch(false);
        }

        private void RefreshCoin()
        {
            view.coin = user.coin;
        }
        /// <summary>
        /// Duplicate items show the short result with no theme. New items look up the theme through
        /// the avatar's character, localize its name onto the theme object and pass a close
        /// callback. That callback dispatches the close_gacha tutorial only for the first draw,
        /// then clears the captured flag so a repeat call does nothing. The tutorial signal is
        /// reachable only through the new-item branch.
        /// </summary>
        private void ShowGachaEnd(IAvatarItem avatarItem, string itemName, bool isFirstGacha)
        {
            if (!isNewItem)
            {
                view.RefreshGachaEnd(true, avatarItem, itemName, false, avatarID,avatarItem.item_des,string.Empty);
            }
            else
            {
                IThemeLevel theme = themeLevelList.getThemeByID(characterInfoList.GetCharacterByID(avatarID).themeID);
                theme.themeName = localizationService.GetText(theme.themeName_key);
                view.RefreshGachaEnd(false, avatarItem, itemName, this.isNewAvatar, avatarID,avatarItem.item_des,theme.themeName,
                delegate{
                    if(isFirstGacha){
                        //new easy mode task
                        commonTutorialSignal.Dispatch("close_gacha");
                    }
                    isFirstGacha = false;
                });
            }
        }

        /// <summary>
        /// Sums score_up, skill_up and speed_up over every buff of every item the user owns for the
        /// avatar. It then overwrites the given list in place with exactly three entries in that
        /// order. Example: items with buffs (score 10) and (score 5, speed 2) leave [15, 0, 2], and
        /// an empty item list leaves [0, 0, 0].
        /// </summary>
        private void CaculateScoreUp(int avatarID, List<int> scoreUp)
        {
            //calculate score up
            List<int> itemIDsList = user.avatarData.GetItemIDOfAvatar(avatarID);
            List<IAvatarItem> items = avatarItemDic.GetAvatarGotItems(itemIDsList);
            IBuff tmpBuff = null;

            int normalScoreUp = 0;
            int skillScoreUp = 0;
            int speedUp = 0;

            for (int i = 0; i < items.Count; i++)
            {
                IAvatarItem tmpItem = items[i];

                List<int> buffList = tmpItem.GetBuffList();
                for (int j = 0; j < buffList.Count; j++)
                {
                    tmpBuff = buffDic.getBuffById(buffList[j]);
                    normalScoreUp += tmpBuff.score_up;
                    skillScoreUp += tmpBuff.skill_up;
                    speedUp += tmpBuff.speed_up;
                }
            }
            scoreUp.Clear();
            scoreUp.Add(normalScoreUp);
            scoreUp.Add(skillScoreUp);
            scoreUp.Add(speedUp);
        }

        /// <summary>
        /// Resets the selection to the normal ticket (0), reads the special count and builds the
        /// tip. Both kinds held give two lines, and only special tickets held gives the special
        /// line alone. Otherwise the normal line is shown, even when the user holds no tickets at
        /// all.
        /// </summary>
        private void RefreshSpecialTicket()
        {
            view.currentSpecialTicket = 0;
            view.specialTicketNum = user.gachaData.specialTicketNum;
            string specialTicketTip = string.Empty;
            string ticketTip = string.Empty;
            if(view.ticket>0 && view.specialTicketNum>0){
                ticketTip = localizationService.GetText("normal_ticket_num",view.ticket);
                specialTicketTip = localizationService.GetText("special_ticket_num",view.specialTicketNum);
                view.totalTicketNumTip = ticketTip+"\n"+specialTicketTip;
            }else if(view.specialTicketNum > 0)
            {
                specialTicketTip = localizationService.GetText("special_ticket_num",view.specialTicketNum);
                view.totalTicketNumTip = specialTicketTip;
            }else
            {
                ticketTip = localizationService.GetText("normal_ticket_num",view.ticket);
                view.totalTicketNumTip = ticketTip;
            }
        }

        public override void RefreshView()
        {
            try{
            audioService.Play(AudioId.MenuAppearance);

            view.avatarAnimationList = avatarAnimationList;
            // Pool choice, with later steps overriding earlier ones. The index_1 pool is the
            // default, and the index_60 pool applies once maxLevelIndex reaches
            // gacha_pool_open_60. Pool 1000 applies whenever a rate-up avatar or theme activity is
            // set, regardless of level.
            this.user.gachaData.currentGachaPoolID = settings.gacha_pool_index_1;
            if(user.maxLevelIndex >= settings.gacha_pool_open_60)
            {
                user.gachaData.currentGachaPoolID = settings.gacha_pool_index_60;
            }
            if(activity.rateUpAvatar > 0 || activity.rateUpTheme > 0)
            {
                user.gachaData.currentGachaPoolID = 1000;
            }

            this.hasNew = user.gachaData.HasNewItemOfPool(gachaItemDic.GetGachaItemsByPoolID(user.gachaData.currentGachaPoolID));

            view.coin = this.user.coin;
            view.ticket = user.gachaData.gachaTicket;
            view.ticket_cost = this.pricing.gachaTicketCost;
            view.ticket_cost_str = localizationService.GetText("gacha_ticket_num",view.ticket_cost.ToString()); 
            // The discounted coin cost applies only while the discount activity runs and the pool
            // still has new items; originCost always carries the full price for display.
            this.view.cost = activity.discountGacha && hasNew ? pricing.gachaCoinCostDiscount : this.pricing.gachaCoinCost;
            this.view.originCost = this.pricing.gachaCoinCost;
            this.view.RefreshProgressBar(user.gachaData.gachaCredit,0);
            // Flags from a previous visit are cleared before CheckGachaProgress passes them to the
            // exchange panel.
            this.isNewItem = false;
            this.isNewAvatar = false;
            this.view.Refresh();
            CheckGachaProgress();
            if(trackingService.persistentData!=null){
                trackingService.persistentData.data.gachaOpenNum += 1;
            }
            // Example: rateUpAvatar 105 gives (105 % 100) * 1000 + 3 = 5003. When no character has
            // that id, the name is left empty.
            int activeAvatarID = (activity.rateUpAvatar%100)*1000 +3;
            ICharacterInfo charInfo = characterInfoList.GetCharacterByID(activeAvatarID);
            // Activity banners are only shown while the pool has new items; otherwise the rate-up
            // ids are passed as 0.
            view.SetActivity(activity.creditUp && hasNew, hasNew?activity.rateUpAvatar:0,hasNew?activity.rateUpTheme:0,charInfo == null?string.Empty:charInfo.avatar_name);

            RefreshSpecialTicket();
            }catch(System.Exception)
            {
                // Any exception ends the refresh at the failing step and is not rethrown. The log
                // records which injected services and data objects were null, to help locate the
                // cause.
                bool isAudioNull = audioService==null;
                bool isViewNull = view==null;
                bool isUserNull = user==null;
                bool isUserGachaNull = isUserNull?true:user.gachaData==null;
                bool isActivityNull = activity==null;
                bool isTrackSerNull = trackingService == null;
                bool isTrackPerDataNull = isTrackSerNull?true:trackingService.persistentData==null;
                bool isTrackDataNull = isTrackPerDataNull?true:trackingService.persistentData.data==null;
                Log.Error("GachaMediator RefreshView ",
                 "audionnull->"+isAudioNull+";"+
                 "viewnull->"+isViewNull+";"+
                 "usernull->"+isUserNull+";"+
                 "usergachanull->"+isUserGachaNull+";"+
                 "activitynull->"+isActivityNull+";"+
                 "trackSernull->"+isTrackSerNull+";"+
                 "trackperdatanull->"+isTrackPerDataNull+";"+
                 "trackdatanull->"+isTrackDataNull+";");
            }
        }

        /// <summary>
        /// Below 100 credit, it resets the progress bar, the state and the new-item flags, then
        /// returns false. At 100 or more, it offers items from the current pool that the user
        /// lacks, returning false without touching the view when none remain. A comma-separated id
        /// list saved in PlayerPrefs under LastExchangeRandomItems is reused only when every id is
        /// still a candidate. With candidates [11, 12, 13], a saved 12,13 offers those two, while
        /// 12,14 offers all three. A non-numeric saved entry makes Int32.Parse throw.
        /// </summary>
        private bool CheckGachaProgress()
        {
            if (user.gachaData.gachaCredit >= 100)
            {
                List<int> allGotItems = user.gachaData.GetAllItems();
                List<int> randomItemIDs = this.gachaItemDic.GetGachaRandomItemsExclude(user.gachaData.currentGachaPoolID,allGotItems);
                if (randomItemIDs.Count <= 0)
                {
                    return false;
                }
                string lastRandomIDString = PlayerPrefs.GetString("LastExchangeRandomItems",string.Empty);
                if(!string.IsNullOrEmpty(lastRandomIDString))
                {
                    bool isContain = true;
                    List<int> lastRandomIDs = new List<int>();
                    string[] lastRandomID = lastRandomIDString.Split(new char[]{','});
                    for(int i=0;i<lastRandomID.Length;i++)
                    {
                        int tmpLastID = System.Int32.Parse(lastRandomID[i]);
                        lastRandomIDs.Add(tmpLastID);
                        if(!randomItemIDs.Contains(tmpLastID))
                        {
                            isContain = false;
                        }
                    }
                    if(isContain)
                    {
                        List<IAvatarItem> items = this.avatarItemDic.GetAvatarGotItems(lastRandomIDs);
                        IAvatarItem[] getItems = items.ToArray();
                        view.RefreshCreditExchange(getItems, this.isNewItem, this.isNewAvatar);
                    }else
                    {
                        lastRandomIDs.Clear();
                        List<IAvatarItem> items = this.avatarItemDic.GetAvatarGotItems(randomItemIDs);
                        IAvatarItem[] getItems = items.ToArray();
                        view.RefreshCreditExchange(getItems, this.isNewItem, this.isNewAvatar);
                    }
                }else
                {
                    List<IAvatarItem> items = this.avatarItemDic.GetAvatarGotItems(randomItemIDs);
                    IAvatarItem[] getItems = items.ToArray();
                    view.RefreshCreditExchange(getItems, this.isNewItem, this.isNewAvatar);
                }
                return true;
            }
            else
            {
                view.RefreshProgressBar(user.gachaData.gachaCredit,0);
                view.SetState(0);
                this.isNewItem = false;
                this.isNewAvatar = false;
                return false;
            }
        }

        private void RefreshScorePanel()
        {
            ICharacterInfo config = characterInfoList.GetCharacterByID(avatarID);

            List<int> itemIDList = user.avatarData.GetItemIDOfAvatar(avatarID);
            bool isMiniGot = user.miniLevelData.isMapMiniGot(config.miniChar);
            // Every item counts as got only when the avatar's mini is obtained and the number of
            // owned items equals the length of the character's item list. creditReady uses the
            // same 100 threshold as CheckGachaProgress.
            bool isAllItemGot = isMiniGot && ( config.getItemsID().Count == itemIDList.Count);
            bool creditReady = user.gachaData.gachaCredit>=100;
            view.RefreshAvatarScorePanel(isNewItem,isNewAvatar,creditReady,isAllItemGot);
        }

        private void OnCancel()
        {
            // The tip is refreshed before the screen is closed with the !Cancel event.
            this.refreshGachaTipSignal.Dispatch();
            this.managedViewEvent.Dispatch("!Cancel");
        }

        protected override void OnEsc()
        {
            base.OnEsc();
            view.OnEsc();
        }

        /// <summary>
        /// Fills the shared confirm context before showing the common dialog, which reads it. Its
        /// callback clears the coin purchase completion handler and opens the coin view.
        /// </summary>
        private void OnCoinShop()
        {
            this.commonConfirmContext.descLabel = localizationService.GetText("code_noenough_coin");
            this.commonConfirmContext.icon = "hud_c_icon";
            this.commonConfirmContext.num = 0;
            this.commonConfirmContext.state = 2;
            this.commonConfirmContext.callback = delegate {
                buyCoinEnvironment.completeHandler = null;
                this.managedViewEvent.Dispatch("!AddCoin");
            };
            this.managedViewEvent.Dispatch("!ShowCommonView"); 
        }

        /// <summary>
        /// Same dialog pattern as OnCoinShop, for missing tickets, with a callback that does
        /// nothing.
        /// </summary>
        private void OutOfTicket()
        {
            this.commonConfirmContext.descLabel = localizationService.GetText("code_noenough_ticket");
            this.commonConfirmContext.icon = "gacha_ticket";
            this.commonConfirmContext.num = 0;
            this.commonConfirmContext.state = 8;
            this.commonConfirmContext.callback = delegate {

            };
            this.managedViewEvent.Dispatch("!ShowCommonView"); 
        }

        /// <summary>
        /// Unlike CaculateScoreUp, this totals the buffs of a single item and returns three
        /// localized lines such as label: +15. An unknown item id yields an empty list.
        /// </summary>
        private List<string> GetScoreUp(int itemID)
        {
            List<string> scoreUp = new List<string>();
            IAvatarItem item = avatarItemDic.GetAvatarItemByID(itemID);
            if (item == null)
            {
                return scoreUp;
            }
            IBuff tmpBuff = null;

            int normalScoreUp = 0;
            int skillScoreUp = 0;
            int speedUp = 0;

            List<int> buffList = item.GetBuffList();
            for (int j = 0; j < buffList.Count; j++)
            {
                tmpBuff = buffDic.getBuffById(buffList[j]);
                normalScoreUp += tmpBuff.score_up;
                skillScoreUp += tmpBuff.skill_up;
                speedUp += tmpBuff.speed_up;
            }
            scoreUp.Add(localizationService.GetText("avatarscreen_normal_score") + ": +" + normalScoreUp);
            scoreUp.Add(localizationService.GetText("avatarscreen_skill_score") + ": +" + skillScoreUp);
            scoreUp.Add(localizationService.GetText("avatarscreen_skill_charge") + ": +" + speedUp);
            return scoreUp;
        }

        /// <summary>
        /// Resolves the item's localized name and its theme through the avatar's character, then
        /// shows its buff lines at the given slot index.
        /// </summary>
        private void OnClickItemTip(int id,int index)
        {
            IAvatarItem item = avatarItemDic.GetAvatarItemByID(id);
            string itemName = localizationService.GetText(item.item_name);
            IThemeLevel theme = themeLevelList.getThemeByID(characterInfoList.GetCharacterByID(item.GetAvatarID()).themeID);
            string themeName = localizationService.GetText(theme.themeName_key);
            List<string> scoreUp = GetScoreUp(id);
            view.ShowItemTip(index, itemName,themeName, scoreUp,item.GetAvatarID());

        }

        /// <summary>
        /// Spends the credit on the chosen item. The saved offer in PlayerPrefs is cleared so the
        /// next check offers the full candidate list. The item is then recorded and shown like a
        /// drawn item, but no credit is awarded and no coins or tickets change.
        /// </summary>
        private void OnCreditExchange(int id)
        {
            PlayerPrefs.SetString("LastExchangeRandomItems",string.Empty);
            PlayerPrefs.Save();
            int addCreditNum = user.gachaData.gachaCredit;
            // All accumulated credit is consumed, not just 100: 130 credit drops to 0.
            user.gachaData.gachaCredit = 0;
            view.progressDelta = 0;
            view.progressTotal = 0;
            this.isNewItem = this.user.gachaData.IsNewItem(id);
            this.user.gachaData.AddGachaItemOfPool(user.gachaData.currentGachaPoolID, id);

            IAvatarItem itemConfig = this.avatarItemDic.GetAvatarItemByID(id);
            avatarID = itemConfig.GetAvatarID();

            CaculateScoreUp(avatarID,view.oldScoreLevel);

            OnRefreshAvatar("idle");

            itemConfig.item_des = localizationService.GetText(itemConfig.item_des_key);

            this.isNewAvatar = IsGachaNewAvatar(itemConfig.GetAvatarID());

            string resultTip = localizationService.GetText("gacha_get_new",itemConfig.item_name);

            updateGachaData.Dispatch();

            CaculateScoreUp(avatarID,view.newScoreLevel);

            if(this.isNewAvatar){
                getNewAvatarSignal.Dispatch(avatarID);
                uiState.avatarState.getNewAvatarID = avatarID;
            }

            // The result panel is filled directly here, without ShowGachaEnd's tutorial callback.
            if (!this.isNewItem)
            {
                view.RefreshGachaEnd(true, itemConfig, resultTip, false, avatarID,itemConfig.item_des,string.Empty);
            }
            else
            {
                IThemeLevel theme = themeLevelList.getThemeByID(characterInfoList.GetCharacterByID(itemConfig.GetAvatarID()).themeID);
                theme.themeName = localizationService.GetText(theme.themeName_key);
                view.RefreshGachaEnd(false, itemConfig, resultTip,this.isNewAvatar,  avatarID,itemConfig.item_des,theme.themeName);
            }

            this.saveUserdata.Dispatch(false);

            RefreshScorePanel();
        }

        /// <summary>
        /// The sell-up marker is shown once the pool has no new items left. The local hasNew
        /// shadows the field, which stays unchanged.
        /// </summary>
        private void CheckHasNewItem()
        {
            bool hasNew = user.gachaData.HasNewItemOfPool(gachaItemDic.GetGachaItemsByPoolID(user.gachaData.currentGachaPoolID));
            view.SetSellUp(!hasNew);
        }

        private void OnRefreshAvatar(string animtionType)
        {
            ICharacterInfo config = characterInfoList.GetCharacterByID(avatarID);
            // A missing item list becomes empty, so the animation lookup and the view always get a
            // list.
            List<int> itemIdsList = this.user.avatarData.GetItemIDOfAvatar(avatarID) ?? new List<int>();
            int miniID = user.miniLevelData.GetMiniIDByAvatar(config);
            IAvatarAnimation animationInfo = avatarAnimations.GetAnimationOfType(avatarID,itemIdsList,miniID,animtionType);
            view.RefreshAvatar(config,itemIdsList,miniID,animationInfo);

            // The localized theme name is written back onto the shared theme object and copied to
            // the view.
            IThemeLevel theme = themeLevelList.getThemeByID(config.themeID);
            theme.themeName = localizationService.GetText(theme.themeName_key);
            view.themeName = theme.themeName;
        }

        private void OnRefreshScoreUp()
        {
            view.RefreshScoreUp(view.oldScoreLevel,view.newScoreLevel);
        }

        private void OnCheckCreditExchange()
        {
            CheckGachaProgress();
        }

        /// <summary>
        /// Adds two announcement entries cloned from the template under the grid, the first
        /// initialized with true and the second with false. Each InitItem's return is added to
        /// prevNum and passed to the next, so if the first returns 3 the second starts from 3.
        /// </summary>
        private void OnSetAnnouncementPanel(GameObject announcementGrid, AnnouncementItem announcementItem)
        {
            GameObject giftActivityItem = NGUITools.AddChild(announcementGrid.gameObject, announcementItem.gameObject);
            int prevNum = 0;
            prevNum += giftActivityItem.GetComponent<AnnouncementItem>().InitItem(true,this.avatarItemDic,prevNum);
            GameObject giftActivityItem2 = NGUITools.AddChild(announcementGrid.gameObject, announcementItem.gameObject);
            prevNum += giftActivityItem2.GetComponent<AnnouncementItem>().InitItem(false,this.avatarItemDic,prevNum);
        }
    }
}
