/*
 * Grants rewards to the injected user. AddReward looks up an event shop item and picks a handler
 * by the item's reward type. The handler applies the reward and, when asked, fills the shared
 * commonConfirmContext and dispatches "!ShowCommonView" to show a dialog. AddReward then charges
 * the event currency, records the purchase and dispatches a save. AddRewardByID applies an entry
 * from the reward table directly, by reward type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class RewardHelper : IRewardHelper
    {
        /// <summary>
        /// These values are compared with the shop item's integer rewardType. A type that matches
        /// no member skips the switch, but the charge and the purchase record after it still run.
        /// </summary>
        public enum RewardType
        {
            Head = 0,
            SubReward = 1,
            Mini = 2,
            Banner = 3,
            InfiniteHeart = 5,
            LuckyBag = 6,
        }

        public RewardHelper()
        {
        }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public IEventShopItemList eventShopList { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public IRewardDic rewardDic { get; set; }

        [Inject]
        public ILuckyBagItemList luckyBagList { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitaya { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public BuyBoostsSignal buyBoost { get; set; }

        [Inject]
        public IBuyBoostsEnvironment buyBoostsEnvironment { get; set; }

        [Inject]
        public IBoostPurchase boostPurchase { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public GetNewAvatarSignal getNewAvatarSignal { get; set; }

        [Inject]
        public ICharacterInfoList characterInfoList { get; set; }

        [Inject]
        public IInfiniteItemList infiniteItemList { get; set; }

        [Inject]
        public IGachaItemDic gachaitemDic { get; set; }

        /// <summary>
        /// The id must exist in eventShopList. An unknown id yields null, and reading rewardType
        /// then throws before anything is charged.
        /// </summary>
        public void AddReward(int id)
        {
            var mailData = eventShopList.GetItemByID(id);
            switch (mailData.rewardType)
            {

                case (int)RewardType.Head:
                    OnReceiveHeadWithConfir(mailData, true);
                    break;
                case (int)RewardType.SubReward:
                    OnReceiveAwardWithConfirm(mailData, true);
                    break;
                case (int)RewardType.Mini:
                    OnReceiveMiniWitConfim(mailData, true);
                    break;
                case (int)RewardType.Banner:
                    OnReceiveBannerWithConfig(mailData, true);
                    break;
                case (int)RewardType.InfiniteHeart:
                    OnReceiveInfiniteHeartWithConfig(mailData, true);
                    break;
                case (int)RewardType.LuckyBag:
                    OnReceiveLuckyBag(mailData, true);
                    break;
            }
            // Runs after the handler whether or not the handler returned early, for example on an
            // empty lucky bag or zero infinite-heart minutes.
            user.eventShopData.SubEventCurrency(mailData.eventID, mailData.price);
            user.eventShopData.AddShopItem(mailData.eventID, mailData.rewardID, 1);
            saveUser.Dispatch(false);
        }

        /// <summary>
        /// Builds the avatar ids the user already has from avatar items and owned minis. If the
        /// mini's character id is not among them, it dispatches getNewAvatarSignal with that id.
        /// </summary>
        private bool CheckNewAvatar(int miniID)
        {
            ICharacterInfo characterInfo = characterInfoList.GetCharacterByMiniID(miniID);
            List<int> avatarItemIDs = user.avatarData.GetAllAvatarIDByItem();
            List<int> miniIDs = user.miniLevelData.GetAllMini();
            List<int> totalAvatarIDs = characterInfoList.GetAllAvatarID(avatarItemIDs, miniIDs);
            bool isNew = false;
            if (!totalAvatarIDs.Contains(characterInfo.id))
            {
                isNew = true;
                getNewAvatarSignal.Dispatch(characterInfo.id);
            }
            return isNew;
        }

        private void OnReceiveMiniWitConfim(IEventShopItem shopItem, bool showConfirm = true)
        {
            // Runs before the mini is recorded, so the ownership check sees the user's state from
            // before this grant.
            CheckNewAvatar(shopItem.rewardID);
            user.miniLevelData.AddMapGotMiniID(shopItem.rewardID);
            if (!showConfirm)
                return;

            // Reset clears fields left by an earlier dialog before this dialog's text is set.
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText(shopItem.descKkey);
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 8;
            managedViewEvent.Dispatch("!ShowCommonView");
        }


        private void OnReceiveHeadWithConfir(IEventShopItem shopItem, bool showConfirm = true)
        {
            IReward reward = rewardDic.GetItemByID(shopItem.rewardID);
            // The head id is the reward type modulo 1000. For example, type 1005 gives head 5.
            user.AddGiftHead(reward.type % 1000);

            if (!showConfirm)
                return;
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText(shopItem.descKkey);
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 8;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        private void OnReceiveBannerWithConfig(IEventShopItem shopItem, bool showConfirm = true)
        {
            IReward reward = rewardDic.GetItemByID(shopItem.rewardID);

            // The banner is stored as the reward type's string and added only when absent, so
            // granting it twice changes nothing.
            if (!user.totalBanners.Contains(reward.type.ToString()))
                user.totalBanners.Add(reward.type.ToString());



            if (!showConfirm)
                return;
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText(shopItem.descKkey);
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 8;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        private void OnReceiveInfiniteHeartWithConfig(IEventShopItem shopItem, bool showConfirm = true)
        {
            IReward reward = rewardDic.GetItemByID(shopItem.rewardID);
            var infiniteMinite = infiniteItemList.GetInfiniteHeartMinutes(reward.type);

            // When the lookup gives zero or fewer minutes, nothing is granted and no dialog is
            // shown.
            if (infiniteMinite > 0)
            {
                user.AddInfiniteHeartEndDateTime(infiniteMinite);
            }
            else
            {
                return;
            }
            if (!showConfirm)
                return;
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText(shopItem.descKkey);
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 8;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        /// <summary>
        /// Makes a weighted random draw among the bag's items the user has not yet received.
        /// Example: weights 3, 1 and 6 give allWeight 10 and a roll from 1 to 10. A roll of 1 to 3
        /// picks the first item, 4 picks the second, and 5 to 10 picks the third. When every item
        /// has been received, or the weights sum to 0, it returns without a grant.
        /// </summary>
        private void OnReceiveLuckyBag(IEventShopItem shopItem, bool showConfirm = true)
        {
            var luckyBag = luckyBagList.GetLuckyBagsByID(shopItem.rewardID);
            List<ILuckyBagItem> noGetList = luckyBag.FindAll((ILuckyBagItem item) =>
            {
                return !user.luckyBagHaveGet.Contains(item.id);
            });

            int allWeight = 0;
            noGetList.ForEach((ILuckyBagItem item) =>
            {
                allWeight += item.weight;
            });
            if (allWeight <= 0)
                return;

            var rnd = new System.Random();
            // Random.Next's upper bound is exclusive, so the +1 lets the roll reach allWeight.
            var rndNum = rnd.Next(1, allWeight + 1);

            var currentWeight = 0;
            string mailid = string.Empty;
            for (int i = 0; i < noGetList.Count; i++)
            {
                currentWeight += noGetList[i].weight;
                if (rndNum <= currentWeight)
                {
                    mailid = noGetList[i].mailID;
                    // The drawn item is recorded as received, so it cannot be drawn again. This
                    // happens before the mail id is checked, so an item with an empty mail id is
                    // still used up.
                    user.luckyBagHaveGet.Add(noGetList[i].id);
                    break;
                }
            }

            if (string.IsNullOrEmpty(mailid))
                return;

            // The prize is delivered as a local mail rather than applied directly, and it is saved
            // at once. AddReward dispatches another save afterwards.
            user.AddLocalMail(mailid, -1);
            saveUser.Dispatch(false);

            if (!showConfirm)
                return;
            commonConfirmContext.Reset();
            commonConfirmContext.state = 11;
            commonConfirmContext.imageTextureName = "luckybag_" + LocalFontContainer.Instance.language;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        /// <summary>
        /// The branches are tested in order. Reward.IsSpecialTicket is tested before the 7, 4 and 5
        /// checks, and the infinite-heart range 5001–6000 is tested before the boost test for types
        /// above 100. A type that matches no branch grants nothing, but the dialog can still show.
        /// </summary>
        public void AddRewardByID(int rewardID, bool showConfirm = false)
        {
            IReward reward = rewardDic.GetItemByID(rewardID);
            int num = reward.num;
            if (reward.type == 0)
            {
                // The change in currency is reported to pitaya under the tag "MailR" plus the
                // reward id. Coins below are reported the same way.
                pitaya.syncEcnomicLaw(user.HandleCurrency(num, false), "MailR" + reward.id);
            }
            else if (reward.type == 1)
            {
                user.energy += num;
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
            else if (reward.type == 7)
            {
                user.add_heart_limit += num;
            }
            else if (reward.type == 4)
            {
				user.friendPoint += num;
            }
			else if (reward.type == 5) {
				user.friendPoint += num;
			}
            else if (IsInfiniteHeart(reward.type))
            {
                int mintues = ModelInstance.Instance.infiniteItemList.GetInfiniteHeartMinutes(reward.type);
                user.AddInfiniteHeartEndDateTime(mintues);
            }
            else if (reward.type > 100)
            {
                // completeHandler is cleared before the dispatch, so this grant does not carry a
                // handler left from an earlier use of the shared environment. The reward type is
                // cast directly to BoostType.
                buyBoostsEnvironment.completeHandler = null;
                boostPurchase.type = (BoostType)reward.type;
                buyBoost.Dispatch(num, false);
            }

            // showConfirm defaults to false here, unlike the shop handlers, which default to true.
            if (!showConfirm) return;

            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
            commonConfirmContext.icon = reward.icon;
            commonConfirmContext.num = num;
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 1;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        /// <summary>
        /// Uses the same type chain as AddRewardByID, with two differences: it has no friend-point
        /// branches for 4 and 5, and it adds type 8 for avatar items. The dialog text comes from
        /// the shop item's key rather than the reward's.
        /// </summary>
        private void OnReceiveAwardWithConfirm(IEventShopItem shopItem, bool showConfirm = true)
        {
            IReward reward = rewardDic.GetItemByID(shopItem.rewardID);
            int num = reward.num;
            if (reward.type == 0)
            {
                pitaya.syncEcnomicLaw(user.HandleCurrency(num, false), "MailR" + reward.id);
            }
            else if (reward.type == 1)
            {
                user.energy += num;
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
            else if (reward.type == 7)
            {
                user.add_heart_limit += num;
            }
            else if (reward.type == 8)
            {
                // int.Parse throws if reward.item is not a number. The item is granted only when
                // its id is positive, the user does not own it yet and it belongs to a gacha
                // theme. A negative theme id only logs an error.
                int avatarItemID = int.Parse(reward.item);
                List<int> gachaGetItems = user.gachaData.GetAllItems();
                if (avatarItemID > 0 && !gachaGetItems.Contains(avatarItemID))
                {
                    var themeId = gachaitemDic.GetThemeIDByID(avatarItemID);
                    if (themeId >= 0)
                    {
                        user.gachaData.AddGachaItemOfPool(themeId, avatarItemID);
                    }
                    else
                    {
                        Debug.LogError("Mail avatar item has no pool ,item id is " + avatarItemID);
                    }
                }
            }
            else if (IsInfiniteHeart(reward.type))
            {
                int mintues = ModelInstance.Instance.infiniteItemList.GetInfiniteHeartMinutes(reward.type);
                user.AddInfiniteHeartEndDateTime(mintues);
            }
            else if (reward.type > 100)
            {
                buyBoostsEnvironment.completeHandler = null;
                boostPurchase.type = (BoostType)reward.type;
                buyBoost.Dispatch(num, false);
            }

            if (!showConfirm)
                return;
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText(shopItem.descKkey);
            commonConfirmContext.icon = reward.icon;
            commonConfirmContext.num = num;
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 1;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        /// <summary>
        /// These are half-open ranges. For example, 1000 is not a head, 1001 and 2000 are heads,
        /// and 2001 is a banner.
        /// </summary>
        public static bool IsAvatarHead(int mailType)
        {
            return mailType > 1000 && mailType <= 2000;
        }

        public static bool IsAvatarBanner(int mailType)
        {
            return mailType > 2000 && mailType <= 3000;
        }

        public static bool IsInfiniteHeart(int rewardType)
        {
            return rewardType > 5000 && rewardType <= 6000; 
        }
    }
}
