using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Pre-start popup for a mini level. Refresh fills the title, objectives, talk text and
    /// objective icons from properties set beforehand. Start and cancel raise their events after
    /// short delays, with the buttons disabled. ClickBuffItem toggles buff slots: it keeps
    /// selectedBuff in sync, tracks pending spending in castCoin and castCurrency for paid items,
    /// and raises onBuyCoin or onBuyCurrency when a paid item is not affordable. The popup also
    /// builds an avatar preview from a prefab and frame animation layers, and sets the mini-level
    /// progress markers.
    /// </summary>
    public class MiniPreStartView : WireableView, IObjectivesView, IMiniPreStartView
    {
        public FacebookContainerView facebookContainer
        {
            get
            {
                return facebookContainerUnity;
            }
        }
        public CurveLabel levelTitle;
        public UILabel objectivesDescription;
        public ObjectiveCollectionView objectiveIconsRoot;
        public UIButton startButton;
        public UIButton closeButton;
        public BuffItemStateController[] buffItemController;
        public UnityEngine.Sprite defaultImage;
        public UILabel recommendTalk;
        public GameObject avatarShowContainer;
        public GameObject panelDifficulty;

        public UILabel buffDesc;

        public MiniCharItem[] progressitems;

        public FacebookContainerView facebookContainerUnity;

        /// <summary>
        /// Returned directly by selectedBuff, so callers see and can change the live list;
        /// SetSkillItem clears it.
        /// </summary>
        private List<int> _selectedBuff = new List<int>();

        public string switchBtText
        {
            private get;
            set;
        }

        public string energyAmountText
        {
            private get;
            set;
        }

        public int energyAmount
        {
            private get;
            set;
        }

        public event Action onStart;

        public event Action onCancel;

        public event Action onAvatar;

        public event Action<int> onDice;

        public event Action onBuyCurrency;
        public event Action onBuyCoin;

        public event Action onUpdateUI;

        public event Action onSwitchAvatar;

        public string titleText
        {
            private get;
            set;
        }

        public string buttonText
        {
            private get;
            set;
        }

        public string energyButtonText
        {
            private get;
            set;
        }

        public string talkText
        {
            private get;
            set;
        }

        public int avatarID
        {
            private get;
            set;
        }

        public string avatarSprite
        {
            private get;
            set;
        }

        public string objectivesTitleText
        {
            private get;
            set;
        }

        public string objectivesDescriptionText
        {
            private get;
            set;
        }

        public string objectivesLabelText
        {
            private get;
            set;
        }

        public string itemdesc { get; set; }

        /// <summary>
        /// Set from itemdesc in SetSkillItem and written back into buffDesc whenever a buff is
        /// turned off.
        /// </summary>
        private string defaultItemDesc { get; set; }

        public IList<ObjectiveProgress> progress
        {
            private get;
            set;
        }

        /// <summary>
        /// coin and currency are balances checked against item_cost. castCoin and castCurrency
        /// change by item_cost when a paid item is turned on (minus) or off (plus), and OnCancel
        /// zeroes them. Example: turning a 30-coin item on and off moves castCoin from 0 to -30 and
        /// back to 0.
        /// </summary>
        public int coin { get; set; }
        public int castCoin { get; set; }
        public int currency { get; set; }
        public int castCurrency { get; set; }
        public List<int> selectedBuff
        {
            get
            {
                return _selectedBuff;
            }
        }

        /// <summary>
        /// Shows the view again, unlocks it and re-enables both buttons, undoing the locking done
        /// by OnStart or OnCancel.
        /// </summary>
        public override void Refresh()
        {
            this.gameObject.SetActive(true);
            UnlockUI();
            EnableButtons(true);
            levelTitle.SetText(titleText);
            objectivesDescription.text = this.objectivesDescriptionText;
            if (this.energyAmount < 1)
            {
                SetUseEnergy(false);
            }

            this.objectiveIconsRoot.InitIcons(this.progress, false);

            recommendTalk.text = talkText;
        }

        public void OnStart()
        {
            // The long lock covers the 0.2-second delay before DelayedStartClick. onStart and
            // onUpdateUI are invoked there without a null check, so each needs a subscriber.
            if (LockUI(3.5f))
            {
                EnableButtons(false);
                Invoke("DelayedStartClick", 0.2f);
            }
        }

        private void DelayedStartClick()
        {
            onStart();
            onUpdateUI();
        }

        /// <summary>
        /// The pending costs are zeroed before onUpdateUI so the refreshed UI shows none. Unlike
        /// OnStart, this does not take LockUI; onCancel follows 0.2 seconds later.
        /// </summary>
        public void OnCancel()
        {
            castCurrency = 0;
            castCoin = 0;
            onUpdateUI();
            EnableButtons(false);
            StartCoroutine(DelayInvoke(onCancel, 0.2f));
        }

        private void EnableButtons(bool enabled)
        {
            startButton.isEnabled = enabled;
            closeButton.isEnabled = enabled;
        }

        public void SetStars(int stars)
        {

        }

        public void SetFriendTargetScore(UnityEngine.Sprite sprite, string text)
        {

        }

        public void SetStarTarget(int currentStars, string text)
        {

        }

        public void SetNoTarget()
        {
            
        }

        public void SetUseEnergy(bool useEnergy)
        {

        }

        private void SetReachedStarPosition(float y)
        {

        }

        private void SetTargetText(string text)
        {

        }

      

        /// <summary>
        /// onAvatar fires only when LockUI allows it and a handler exists.
        /// </summary>
        public void OnAvatar()
        {
            if (LockUI(0.1f))
            {
                if (onAvatar != null)
                {
                    onAvatar();
                }
            }
        }

        public void SetBuffItem(Custem_Level_Item itemData)
        {
            // Always writes to slot index 3, so buffItemController needs at least four entries.
            // The slot is then turned on through ClickBuffItem unless it is already selected;
            // ClickBuffItem does not read diceResult.
            BuffItemStateController line = buffItemController[3];
            line.SetBuffInfo(itemData, false);
            if(!line.isSelected)
            ClickBuffItem(line.gameObject,true);
        }

        public void OnClickBuffItem(GameObject obj)
        {
            if (LockUI(0.2f))
            {
                ClickBuffItem(obj);
            }
        }
        public void OnSwitcAvatar()
        {
        }

        /// <summary>
        /// Builds a new list from each slot's isSelected flag; this is separate from the
        /// selectedBuff list that ClickBuffItem maintains.
        /// </summary>
        public List<int> getSelectedBuff()
        {
            List<int> selectedBuff = new List<int>();
            foreach (BuffItemStateController item in buffItemController)
            {
                if (item.isSelected)
                    selectedBuff.Add(item.itemData.item_id);
            }
            return selectedBuff;
        }

        /// <summary>
        /// Empty slots (no itemData) change nothing but still trigger onUpdateUI. Which branch runs
        /// depends on the count owned, then the current toggle state, then costtype.
        /// </summary>
        public void ClickBuffItem(GameObject obj, bool diceResult = false)
        {
            BuffItemStateController itemController = obj.GetComponent<BuffItemStateController>();
            if (itemController.itemData != null)
            {
                // Owned item (num > 0): it toggles freely with no cost. The label shows num - 1
                // while on, for example 3 becomes 2, and num again when off.
                if (itemController.itemData.num > 0)
                {
                    itemController.SetBuffToggle();
                    if (itemController.currentToggleState == BuffItemStateController.BuffToggleState.Toggle)
                    {
                        int item_id = itemController.itemData.item_id;
                        itemController.num_label.text = (itemController.itemData.num - 1).ToString();
                        if (!selectedBuff.Contains(item_id))
                            selectedBuff.Add(item_id);
                        buffDesc.text = itemController.itemData.item_desc;
                    }
                    else
                    {
                        int item_id = itemController.itemData.item_id;
                        itemController.num_label.text = ( itemController.itemData.num ).ToString();
                        if (selectedBuff.Contains(item_id))
                            selectedBuff.Remove(item_id);
                        buffDesc.text = defaultItemDesc;
                    }
                }
                else if (itemController.currentToggleState == BuffItemStateController.BuffToggleState.Toggle)
                {
                    // Unowned item that is on: it is turned off and its cost added back to
                    // castCurrency when costtype is 1, otherwise to castCoin.
                    itemController.SetBuffToggle();
                    int item_id = itemController.itemData.item_id;
                    if (selectedBuff.Contains(item_id))
                        selectedBuff.Remove(item_id);

                    if (itemController.itemData.costtype == 1)
                        castCurrency += itemController.itemData.item_cost;
                    else
                        castCoin += itemController.itemData.item_cost;

                    buffDesc.text = defaultItemDesc;
                }
                else if (itemController.itemData.costtype == 1)
                {
                    // Unowned item priced in currency (costtype 1): it turns on only if item_cost
                    // is at most currency, checked against the balance alone and not net of
                    // castCurrency; otherwise onBuyCurrency is raised and nothing changes.
                    if (itemController.itemData.item_cost <= currency)
                    {
                        itemController.SetBuffToggle();
                        int item_id = itemController.itemData.item_id;
                        if (!selectedBuff.Contains(item_id))
                            selectedBuff.Add(item_id);
                        castCurrency -= itemController.itemData.item_cost;
                        buffDesc.text = itemController.itemData.item_desc;
                    }
                    else
                        onBuyCurrency();

                }
                else
                {
                    // Any other costtype is treated as coin, using the same rule against coin and
                    // raising onBuyCoin when the item is not affordable.
                    if (itemController.itemData.item_cost <= coin)
                    {
                        itemController.SetBuffToggle();
                        int item_id = itemController.itemData.item_id;
                        if (!selectedBuff.Contains(item_id))
                            selectedBuff.Add(item_id);
                        castCoin -= itemController.itemData.item_cost;
                        buffDesc.text = itemController.itemData.item_desc;
                    }
                    else
                        onBuyCoin();
                }
            }
            onUpdateUI();
        }

        /// <summary>
        /// Marks the given controller as selected and every other slot that has item data as
        /// unselected; slots without data keep their background.
        /// </summary>
        void SetItemState(BuffItemStateController selectItem)
        {
            for (int i = 0; i < buffItemController.Length; i++)
            {
                BuffItemStateController itemController = buffItemController[i].GetComponent<BuffItemStateController>();
                if (itemController.itemData != null)
                {
                    if (selectItem == itemController)
                    {
                        itemController.SetBGState(BuffItemStateController.BuffItemBGState.Select);
                    }
                    else
                    {
                        itemController.SetBGState(BuffItemStateController.BuffItemBGState.UnSelect);
                    }
                }
            }
        }

        /// <summary>
        /// Every slot's background is reset. Slot i gets skillItems[i] and is switched off; slots
        /// beyond the list get null data. Example: two items and four slots fills slots 0 and 1 and
        /// empties 2 and 3. With a null list, all slots get null data but their toggle state is not
        /// reset.
        /// </summary>
        public void SetSkillItem(List<Custem_Level_Item> skillItems)
        {
            buffDesc.text = itemdesc;
            defaultItemDesc = itemdesc;

            selectedBuff.Clear();
            for (int i = 0; i < buffItemController.Length; i++)
            {
                BuffItemStateController itemContorller = buffItemController[i];
                itemContorller.SetBGState(BuffItemStateController.BuffItemBGState.UnSelect);
                if (skillItems == null)
                    itemContorller.SetBuffInfo(null, false);
                else
                {
                    int count = skillItems.Count;
                    if (i < count)
                    {
                        Custem_Level_Item skill = skillItems[i];
                        itemContorller.SetBuffInfo(skill, false);
                        itemContorller.SetBuffToggle(BuffItemStateController.BuffToggleState.UnToggle);
                    }
                    else
                    {
                        itemContorller.SetBuffInfo(null, false);
                        itemContorller.SetBuffToggle(BuffItemStateController.BuffToggleState.UnToggle);
                    }
                }
            }

        }

        private List<int> GetItemIDs(List<IAvatarItem> items)
        {
            List<int> results = new List<int>();
            for (int i = 0; i < items.Count; i++)
            {
                IAvatarItem item = items[i];
                results.Add(item.id);
            }
            return results;
        }

        private GameObject GetAvatarByID(int id)
        {
            // Loads the prefab at "Prefabs/Avatar/<id>" and returns a new instance; the caller
            // parents and positions it.
            string path = "Prefabs/Avatar/" + id;
            GameObject avatarPrefab = shaco.ResourcesEx.LoadResourcesOrLocal(path) as GameObject;
            GameObject newAvatar = GameObject.Instantiate<GameObject>(avatarPrefab);
            return newAvatar;
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
        /// and every child is removed.
        /// </summary>
        private void RemoveOldAnimation(GameObject gameObj)
        {
            for (int i = 0; i < gameObj.transform.childCount; i++)
            {
                GameObject childObj = gameObj.transform.GetChild(i).gameObject;
                GameObject.Destroy(childObj);
            }
        }

        public void RefreshShowAvatar(ICharacterInfo avatar, List<IAvatarItem> items, int miniID, IAvatarAnimation animation)
        {
            RemoveOldAnimation(avatarShowContainer);
            AddAvatarTo(avatar.id, items, animation, avatarShowContainer.transform, new Vector3(0.7f, 0.7f, 1.0f), miniID);
            // Integer division by CHARACTER_NUM_LIMIT groups ids, and the flag is true when the
            // shown avatar is in a different group from avatarID. ShowRecommendAvatar ignores the
            // flag and only resets the talk text.
            ShowRecommendAvatar(!(avatar.id / CharacterConstants.CHARACTER_NUM_LIMIT == this.avatarID / CharacterConstants.CHARACTER_NUM_LIMIT));
        }

        private void ShowRecommendAvatar(bool show)
        {
            recommendTalk.text = talkText;
        }

        private void AddAvatarTo(int avatarID, List<IAvatarItem> items, IAvatarAnimation animation, Transform parent, Vector3 scale, int miniID)
        {
            List<int> coverIDs = this.GetItemIDs(items);
            // The avatar is instantiated first, then given the animation layers built from the
            // equipped item ids and miniID, then parented at local zero with the given scale.
            GameObject avatarObj = GetAvatarByID(avatarID);
            FrameAnimation avatarFrameAnima = avatarObj.GetComponent<FrameAnimation>();
            Dictionary<int, IAnimationLayer> anima = animation.GetFrameAnimation(coverIDs, miniID);
            avatarFrameAnima.SetAnimationLayer(anima, 70, true); //using the avatar Default Layer
            avatarObj.transform.SetParent(parent);
            avatarObj.transform.localPosition = Vector3.zero;
            avatarObj.transform.localScale = scale;
            avatarObj.gameObject.SetActive(true);
            avatarObj.name = avatarID.ToString();
        }

        /// <summary>
        /// states is indexed in parallel with progressitems and must have at least as many entries.
        /// </summary>
        public void SetMiniLevelsProgress(List<int> states)
        {
            for (int i = 0; i < progressitems.Length; i++)
            {
                MiniCharItem item = progressitems[i];
                item.SetState(states[i]);
            }
        }

        public void SetAvatatBtn(bool visible)
        {
        }

        public void SetDifficultyLabelActive(bool active)
        {
            panelDifficulty.SetActive(active);
        }
    }
}
