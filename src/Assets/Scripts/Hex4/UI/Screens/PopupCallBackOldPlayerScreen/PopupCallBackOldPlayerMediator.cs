/*
 * Grants a returning-player reward as soon as its popup refreshes. It adds five configured local
 * mails and an optional reward item. It stores a reward timestamp derived from estimated server
 * time and clears the show flag. It then saves, pushes a log entry to the server and sets the
 * optional language picture before the base refresh. OnReceiveAwardWithConfirm applies one reward
 * to the shared user model according to its type code. For most types it then shows a common
 * confirm popup describing the reward.
 */
using System.Collections.Generic;
#region using directives

using System;
using System.Collections.Generic;
using UnityEngine;
using Pitaya.Services;
using System.Linq;

#endregion using directives

namespace Alsanor.Hex4
{
    public class PopupCallBackOldPlayerMediator : ManagedMediator<IPopupCallBackOldPlayerView>    
    {
        [Inject]
        public IUser user
        { get; set;}

        [Inject]
        public IPitayaService pitaya
        { get; set; }

        [Inject]
        public ICallBackActivityConfig callBackActivityConfig
        { get; set; }

        [Inject]
        public IUIState uiState
        { get; set; }

        [Inject]
        public SaveUserSignal saveUserdata
        { get; set;}

        protected override void WireUp()
        {
            view.onClose += OnCloseButtonClicked;
            base.WireUp();
        }

        protected override void TearDown()
        {
            view.onClose -= OnCloseButtonClicked;
            base.TearDown();
        }

        public override void RefreshView()
        { 
            // The five mails are added on every refresh without any check.
            user.AddLocalMail(callBackActivityConfig.rewardMailItemMid_1);
            user.AddLocalMail(callBackActivityConfig.rewardMailItemMid_2);
            user.AddLocalMail(callBackActivityConfig.rewardMailItemMid_3);
            user.AddLocalMail(callBackActivityConfig.rewardMailItemMid_4);
            user.AddLocalMail(callBackActivityConfig.rewardMailItemMid_5);
            // A negative rewardItem_id means no item. Otherwise the item is applied with
            // showConfirm false, so only the avatar head and banner branches show a popup for it.
            if (callBackActivityConfig.rewardItem_id >= 0)
            {
                IReward rewardItem = ModelInstance.Instance.rewardDic.GetItemByID(callBackActivityConfig.rewardItem_id);
                OnReceiveAwardWithConfirm(rewardItem, false);
            }
            // Estimates current server time by adding the real seconds elapsed since the last sync
            // to the synced server date. A sync at 100 seconds of real time, read at 160, gives
            // serverDate plus 60 seconds.
            DateTime serverNow = pitaya.serverDate.AddSeconds(Time.realtimeSinceStartup - pitaya.gameTimeOfLastSynServer);
            // Shifted back 9 hours before conversion to epoch time, and stored as the last reward
            // time.
            DateTime time = serverNow.AddHours(-9);
            var zeroTime = Alsanor.ThreadSafe.Time.EpochTime(time);
            user.callBackLastRewardedTime = zeroTime;
            user.shouldShowCallBack = false;
            saveUserdata.Dispatch(false);
            Dictionary<string, string> logMessage = new Dictionary<string, string>();
            logMessage["type"] = "call_back_old_player";
            // The last_login_time field carries the value of nextEnergyAtUnchange.
            logMessage["last_login_time"] = user.nextEnergyAtUnchange.ToString();
            pitaya.pushLog(logMessage);
            var picUrl = callBackActivityConfig.showPicUrl;
            if (!string.IsNullOrEmpty(picUrl))
            {
                // The language code is appended directly onto the configured URL, with no
                // separator.
                view.SetLangPic(picUrl + LocalFontContainer.Instance.language);
            }
            base.RefreshView();
        }

        private void OnCloseButtonClicked()
        {
            if (uiFlow.screenStack == "EventWorldMap|BottomAppHUD|AppHUD|PopupComplete|ScoreRank")
            {
                managedViewEvent.Dispatch(_screenId + "!Cancel");
            }
            
            managedViewEvent.Dispatch(_screenId + "!Cancel");            
        }

        /// <summary>
        /// Applies one reward using services fetched from ModelInstance. The local user and pitaya
        /// variables shadow the injected properties of the same name. Types are tested in order and
        /// the first matching branch wins. A type that matches no branch still saves and, when
        /// showConfirm is true, still shows the popup.
        /// </summary>
        private void OnReceiveAwardWithConfirm(IReward reward, bool showConfirm = true)
        {
            IUser user = ModelInstance.Instance.user;
            IPitayaService pitaya = ModelInstance.Instance.pitayaService;
            ICommonConfirm commonConfirmContext = ModelInstance.Instance.commonConfirmContext;
            ILocalizationService localizationService = ModelInstance.Instance.localizationService;
            ManagedViewEventSignal managedViewEvent = ModelInstance.Instance.managedViewEvent;
            IGachaItemDic gachaItemDic = ModelInstance.Instance.gachaItemDic;
            SaveUserSignal saveUser = ModelInstance.Instance.saveUser;
            UpdateEventShopCurrency updateEventCurrency = ModelInstance.Instance.updateEventCurrency;
            IBuyBoostsEnvironment buyBoostsEnvironment = ModelInstance.Instance.buyBoostsEnvironment;
            BuyBoostsSignal buyBoost = ModelInstance.Instance.buyBoost;
            IBoostPurchase boostPurchase = ModelInstance.Instance.boostPurchase;

            int num = reward.num;
            if (reward.type == 0)
            {
                // Currency and coin rewards go through the user model's handlers. They are
                // reported to the server tagged MailR plus the reward id, for example MailR12 for
                // id 12.
                pitaya.syncEcnomicLaw(user.HandleCurrency(num), "MailR" + reward.id);
            }
            else if (reward.type == 1)
            {
                user.energy += num;
            }
            else if (reward.type == 4)
            {
                user.friendPoint += num;
            }
            else if (reward.type == 5)
            {
                // Types 4 and 5 are handled identically.
                user.friendPoint += num;
            }
            else if (reward.type == 2)
            {
                pitaya.syncEcnomicLaw(user.HandleCoin(0, 0, num), "MailR" + reward.id);
            }
            else if (reward.type == 3)
            {
                user.gachaData.gachaTicket += num;
            }
            else if (Reward.IsSpecialTicket(reward.type))
            {
                user.gachaData.AddSpeiciTicket(reward.type, reward.num);
            }
            else if (reward.type == 21
                     || reward.type == 81
                     || reward.type == 78)
            {
                // These three types update the event shop currency and notify listeners.
                user.eventShopData.AddEventCurrency(reward.type, num);
                updateEventCurrency.Dispatch();
            }
            else if (reward.type == 7)
            {
                user.add_heart_limit += num;
            }
            else if (RewardHelper.IsInfiniteHeart(reward.type))
            {
                // The number of minutes comes from the infinite item list for this type.
                int minute = ModelInstance.Instance.infiniteItemList.GetInfiniteHeartMinutes(reward.type);
                user.AddInfiniteHeartEndDateTime(minute);
            }
            else if (RewardHelper.IsAvatarHead(reward.type))
            {
                // Avatar heads and banners show their own popup and clear showConfirm, so the
                // generic popup at the end is not shown a second time.
                showConfirm = false;
                // Keeps the type modulo 1000, so type 2107 is stored as head 107.
                user.AddGiftHead(reward.type % 1000);
                commonConfirmContext.Reset();
                commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
                commonConfirmContext.icon = reward.icon;
                commonConfirmContext.num = num;
                commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
                commonConfirmContext.state = 1;
                managedViewEvent.Dispatch("!ShowCommonView");
            }
            else if (RewardHelper.IsAvatarBanner(reward.type))
            {
                showConfirm = false;
                // Banners are stored as strings and added only when not already present.
                if (!user.totalBanners.Contains(reward.type.ToString()))
                {
                    user.totalBanners.Add(reward.type.ToString());
                }
                commonConfirmContext.Reset();
                commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
                commonConfirmContext.icon = reward.icon;
                commonConfirmContext.num = num;
                commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
                commonConfirmContext.state = 1;
                managedViewEvent.Dispatch("!ShowCommonView");
            }
            else if (reward.type == 8)
            {
                // int.Parse throws on an item string that is not a number. An id of zero or less,
                // or one already owned, is skipped. An item with no theme pool only logs an error.
                var item_id = int.Parse(reward.item);
                var totalItems = user.gachaData.GetAllItems();
                if (item_id > 0 && !totalItems.Contains(item_id))
                {
                    var themeid = gachaItemDic.GetThemeIDByID(item_id);
                    if (themeid >= 0)
                    {
                        user.gachaData.AddGachaItemOfPool(themeid, item_id);
                    }else
                    {
                        Debug.LogError("Mail avatar item has no pool ,item id is " + item_id);   
                    }   
                }
            }
            else if (reward.type > 100)
            {
                // A type above 100 that no earlier branch took is cast to BoostType, and num is
                // passed to buyBoost with the completion handler cleared.
                buyBoostsEnvironment.completeHandler = null;
                boostPurchase.type = (BoostType)reward.type;
                buyBoost.Dispatch(num, false);
            }
            // Saved before any popup, whichever branch ran.
            saveUser.Dispatch(false);

            if (!showConfirm)return;
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
            commonConfirmContext.icon = reward.icon;
            commonConfirmContext.num = num;
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 1;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

    }
}
