/*
 * Drives the event shop screen: it turns the configured shop items for the current event into up
 * to nine slot entries, marks each as unlimited, buyable or sold out from the user's saved data,
 * and hands them to the view. A purchase checks the event currency against the item price, grants
 * the reward, refreshes the currency display and the slots, and sends an analytics log; if the
 * currency is short, a single-button confirm dialog is shown. Tips clicks are passed back to the
 * view as an event argument, and hiding plays an animation before the view object is switched off.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
    public class EventShopMediator : ManagedMediator<IEventShopView> {
        public EventShopMediator() {}
        [Inject]
        public IEventShopItemList eventShopList { get ;set; }
        [Inject]
        public IUser user { get; set; }
        [Inject]
        public IActivityConfig activityConfig { get; set; }
        [Inject]
        public IRewardHelper rewardHelper { get; set; }
        [Inject]
        public UpdateEventShopCurrency updateEventCurrency { get; set; }
        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }
        [Inject]
        public IRewardDic rewardDic { get; set; }

        /// <summary>
        /// Fixed nine slots, indexed by each item's 1-based position minus one; slots with no item
        /// stay null and are passed to the view as null.
        /// </summary>
        private IEventShopItem[] shopItemsData = new IEventShopItem[9];

        protected override void WireUp() {
            view.onCancel += OnCancel;
            view.onSelect += OnSelect;
            view.onClickTis += OnClickTips;
        }

        protected override void TearDown() {
            view.onCancel -= OnCancel;
            view.onSelect -= OnSelect;
            view.onClickTis -= OnClickTips;
        }

        private void OnCancel() {
    			managedViewEvent.Dispatch("!Close");
    		}

        /// <summary>
        /// The shop list is looked up by the reward ID the view sends, so that ID must match an
        /// item's key in the list.
        /// </summary>
        private void OnSelect(int rewardID) {

            int current = user.eventShopData.GetEventCurrency(activityConfig.eventShopEventID);
            IEventShopItem itemData = eventShopList.GetItemByID(rewardID);
            // This comparison is the only currency check in this method; the reward, currency
            // update and refresh run only when the balance is at least the price, e.g. 120 against
            // a price of 100.
            if(current >= itemData.price) {
                rewardHelper.AddReward(rewardID);

                updateEventCurrency.Dispatch();
                RefreshView();
                // The log records the event and reward IDs of the item that was just granted.
                Dictionary<string, string> pitayaLog = new Dictionary<string, string>();
                pitayaLog["type"] = "event_shop_reward";
                pitayaLog["event_id"] = itemData.eventID.ToString();
                pitayaLog["reward_id"] = itemData.rewardID.ToString();
                pitayaService.pushLog(pitayaLog);
            } else {
                // Reset clears the shared confirm context before the text and single-button state
                // are set, so values left by an earlier dialog do not carry over.
                commonConfirmContext.Reset();
                commonConfirmContext.descLabel = localizationService.GetText("event_shop_out_currency");
                commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
                commonConfirmContext.state = ConfirmState.Single;
                managedViewEvent.Dispatch("!ShowCommonView");
            }

        }

        private void OnClickTips(EventShopItemView itemView) {
            EventShopItemTipsArg arg = new EventShopItemTipsArg();
            arg.itemView = itemView;
            view.InvokeEvent(arg);
        }

        /// <summary>
        /// The hide animation starts first, and the deactivation is queued through Loom with a 0.5
        /// delay, so the view object stays active while it animates out.
        /// </summary>
        override protected void OnHide() {
            _managedView.TriggerAnimation("Hide", false, null);
            worldMapDragSignal.Dispatch();

            System.Action action = delegate {
                WireableView view = (WireableView)(_managedView.currentView);
                view.gameObject.SetActive(false);
            };

            Loom.QueueOnMainThread(action, 0.5f);
        }

        /// <summary>
        /// Rebuilds the slot array on every call, both from the view lifecycle and after each
        /// purchase, so slot states always reflect the latest purchase counts.
        /// </summary>
        public override void RefreshView() {
            int i = 0;
            IEventShopItem itemData = null;

            // clear shopItemsData
            for(i=0; i < shopItemsData.Length; i++) {
                shopItemsData[i] = null;
            }
            // The slots were emptied above, so an item that has dropped out of the list does not
            // keep its old slot.
            List<IEventShopItem> itemList = null;
            // Items are only loaded while one of the two event map shop flags is set; otherwise
            // the list stays null and the error branch below returns without updating the view.
            if(activityConfig.inEventMapShop || activityConfig.outEventMapShop) {
                itemList = eventShopList.GetItemsByEventID(activityConfig.eventShopEventID, activityConfig.eventShopEventnum);
            }

            if(itemList == null || itemList.Count == 0) {
                UnityEngine.Debug.LogError("load eventShop error: shop event id=" + activityConfig.eventShopEventID +
                    " inEventMapShop=" + activityConfig.inEventMapShop + " outEventMapShop=" + activityConfig.outEventMapShop);
                return;
            }

            for(i=0; i < itemList.Count; i++ ) {
                itemData = itemList[i];
                itemData.name = localizationService.GetText(itemData.nameKey);

                // A buyTimes of -1 gives state 0 and skips every ownership and count check; any
                // other value starts at state 1 and may be raised to state 2 below.
                if(itemData.buyTimes == -1) {
                    itemData.shopItemState = 0;
                } else {
                    itemData.shopItemState = 1;

                    if(itemData.rewardType == (int)EventShopRewardType.Gift) {
                        //gift check
                        IReward g = rewardDic.GetItemByID(itemData.rewardID);
                        // The gift ID checked against the user's gift head list is the last three
                        // digits of the reward type, e.g. type 2015 gives 15; owning it or
                        // reaching buyTimes marks the item as state 2.
                        int tarID = g.type % 1000;
                        bool haveGift = user.GetGiftHeadList().Contains(tarID);
                        if(haveGift || user.eventShopData.GetShopItemNum(itemData.eventID, itemData.rewardID) >= itemData.buyTimes) {
                            itemData.shopItemState = 2;
                        }

                    } else if(itemData.rewardType == (int)EventShopRewardType.Banner) {
                        IReward banner = rewardDic.GetItemByID(itemData.rewardID);
                        // The user's banner list holds strings, so the reward type is converted to
                        // text before the lookup.
                        if(user.totalBanners.Contains(banner.type.ToString())) {
                            itemData.shopItemState = 2;
                        }
                    } else if(itemData.rewardType == (int)EventShopRewardType.MiniTicket) {
                        if(user.miniLevelData.isMapMiniGot(itemData.rewardID)) {
                            itemData.shopItemState = 2;
                        }
                    } else if(itemData.rewardType == (int)EventShopRewardType.DoubleRewardItem) {
                        IReward rewardItem = rewardDic.GetItemByID(itemData.rewardID);
                        // A heart-limit reward counts as taken once the user has any added heart
                        // limit, whatever the purchase count; other double-reward items fall back
                        // to the buyTimes count.
                        if(rewardItem.type == RewardType.addHeartLimit) {
                            if(user.add_heart_limit > 0) {
                                itemData.shopItemState = 2;
                            }
                        } else {
                            if(user.eventShopData.GetShopItemNum(itemData.eventID, itemData.rewardID) >= itemData.buyTimes) {
                                itemData.shopItemState = 2;
                            }
                        }

                    } else {
                        //others
                        if(user.eventShopData.GetShopItemNum(itemData.eventID, itemData.rewardID) >= itemData.buyTimes) {
                            itemData.shopItemState = 2;
                        }

                    }
                }

                // Position must be 1 to 9; a later item with the same position overwrites the
                // earlier one in that slot.
                shopItemsData[itemData.position - 1] = itemData;
                itemData.times = user.eventShopData.GetShopItemNum(itemData.eventID, itemData.rewardID);
                // The remaining count passed to the localized text is buyTimes minus purchases,
                // e.g. 3 allowed and 1 bought shows 2.
                itemData.showLeftTimes = localizationService.GetText("ui_level_lock1_button_num", itemData.buyTimes - itemData.times);
            }

            //show
            view.RefreshItems(shopItemsData);
            string str_shopnumber = localizationService.GetText("shop_number");
            view.currencyNum = user.eventShopData.GetEventCurrency(activityConfig.eventShopEventID) + str_shopnumber;
            // The currency icon comes from the first item, as the list is non-empty at this point.
            view.currencyIcon = itemList[0].currencyIcon;
            view.tips = localizationService.GetText(activityConfig.eventShopTipsKey);
        }
    }
}
