/*
 * Runs the avatar selection screen: a scrolling grid of avatars, a row of type tabs, the avatar on
 * display with its item and mini-character slots, and the skill panel. Outside code pushes data in
 * through the Refresh and Set methods, and the view reports user actions back through its events,
 * often after locking input and waiting 0.2 s through DelayInvoke. Selecting a grid entry updates
 * the selected states and raises onRefreshShowAvatar with the avatar id, which is read from the
 * entry's GameObject name. RefreshShowAvatar clears avatarShowContainer and shows either a
 * frame-animated avatar or a Spine _max prefab. Tab ids are also parsed from each tab's GameObject
 * name, so those names must be integers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Alsanor.Hex4
{
    public class AvatarView :WireableView, IAvatarView{

        /// <summary>
        /// Parent for the avatar on display; RefreshShowAvatar and CleanGAF clear everything under
        /// it before a new avatar is added.
        /// </summary>
        public GameObject avatarShowContainer;
        public HorizontalGrid avatarGrid;
        public UIButton fightBtn;
        public GameObject recommondAvatarTip;
        public AvatarTab[] avatarTabBar;
        public UITexture bgTexture;
        /// <summary>
        /// Fixed item slots that RefreshItems fills by position, so slot i shows entry i of the
        /// item list.
        /// </summary>
        public AvatarItemUnit[] avatarItems;
        public MiniAvatarItemUnit miniItem;
        /// <summary>
        /// Template that HorizontalGrid.AddChild clones for each grid entry in RefreshAvatars; it
        /// must carry an AvatarContainer component.
        /// </summary>
        public GameObject avatarCache;
        public UILabel avatarSkillDesc;
        public UILabel avatarSkillName;
        public UISprite avatarSkillIcon;
        public AvatarTip avatarTip;
        public GameObject gotSkillTip;
        public GameObject notGotSkillTip;

        public UILabel scoreUp;
        public UILabel normalScoreUp;
        public UILabel skillScoreUp;
        public UILabel chargeSpeedUp;

        /// <summary>
        /// Its integer parameter "state" is switched between 1 and 2 by DelayDetailBtn.
        /// </summary>
        public Animator skillDetailAnimator;
        public GameObject skillDetailBtn;
        public UILabel avatarName;



        #region outer events && methods

        /// <summary>
        /// onTabChange, onRefreshShowAvatar, onGetScoreUp and onFight are invoked without a null
        /// check, so a handler must be attached before the matching UI action happens.
        /// </summary>
        public event Action<int>  onTabChange;
        public event Action  onBack;
        public event Action onFight;
        public event Action onCancel;
        public event Action  onGacha;
        public event Action<IMiniChar> onGetMiniChar;
        public event Action <int> onRefreshShowAvatar;
        public event Action onApplicationQuit;
        public event Action<int, List<int>> onGetScoreUp;

        public void OnEsc()
        {
            // Escape is ignored when the inherited LockUI returns false; otherwise it takes the
            // same path as the back button.
            if (!LockUI(0.6f))
                return;

            OnBack();
        }

        public void SetScoreUp(int total, int normal, int skill, int charge)
        {
            // The total is shown as a bare number and the three parts with an LV prefix, e.g.
            // normal 3 shows as LV3.
            string lvStr = "LV";
            scoreUp.text = total.ToString();
            normalScoreUp.text = lvStr + normal;
            skillScoreUp.text = lvStr + skill;
            chargeSpeedUp.text = lvStr + charge;
        }

        #endregion

        #region public methods
        /// <summary>
        /// Id of the avatar last passed to RefreshShowAvatar; OnSelectAvatar compares against it so
        /// the tip closes only when a different avatar is chosen.
        /// </summary>
        private int currentShowAvatarID;

        public void OnShowSkillDetail()
        {
            // The 0.8 s lock is longer than the 0.5 s wait in DelayDetailBtn.
            NGUIMask.CurrentInstance.LockUI(0.8f);

            int currentState = skillDetailAnimator.GetInteger("state");

            StartCoroutine(DelayDetailBtn(currentState));
        }

        /// <summary>
        /// Toggles the panel: state 1 moves to 2 and restores the button's scale, and any other
        /// value, including an animator still at 0, moves to 1 and mirrors the button on x; the
        /// scale change comes 0.5 s after the animator change.
        /// </summary>
        private IEnumerator DelayDetailBtn(int state)
        {
            if (state == 1)
            {
                skillDetailAnimator.SetInteger("state", 2);
                yield return new WaitForSeconds(0.5f);
                skillDetailBtn.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                skillDetailAnimator.SetInteger("state", 1);
                yield return new WaitForSeconds(0.5f);
                skillDetailBtn.transform.localScale = new Vector3(-1, 1, 1);
            }
        }

        public void SetState(int state)
        {

        }

        public void CleanGAF()
        {
           
                // Removes GAF movies under the display container; RefreshShowAvatar calls this
                // before it destroys the container's children.
                ResourcesReloadManager.RemoveAllGafMovies(avatarShowContainer);
        }

        public void RefreshShowAvatar(ICharacterInfo avatar, List<int> items, int miniID,IAvatarAnimation animation, bool isFullSet)
        {
            CleanGAF();
            NGUITools.DestroyChildren(avatarShowContainer.transform);
            // A full set shows the Spine prefab that AddAvatarMaxTo loads over later frames;
            // otherwise the frame-animated prefab is built at once at unit scale.
            if (isFullSet)
            {
                StartCoroutine(AddAvatarMaxTo(avatar.id, avatarShowContainer.transform));
            }
            else
            {
                AddAvatarTo(avatar.id, items,animation, avatarShowContainer.transform, new Vector3(1, 1, 1), miniID);
            }
            // Set right away, even while AddAvatarMaxTo is still waiting on its frames.
            currentShowAvatarID = avatar.id;
        }

        /// <summary>
        /// Instantiates the avatar prefab, which must carry a FrameAnimation, and hands it the
        /// layer map that the animation object builds from the item ids and mini id, with 70 as the
        /// base depth for its sprites.
        /// </summary>
        private void AddAvatarTo(int avatarID, List<int> items,IAvatarAnimation animation, Transform parent,Vector3 scale, int miniID)
        {
            GameObject avatar = GetAvatarByID(avatarID);
            FrameAnimation frameAni = avatar.GetComponent<FrameAnimation>();
            IAvatarAnimation ani = animation;
            Dictionary<int, IAnimationLayer> num = ani.GetFrameAnimation(items,miniID);
            frameAni.SetAnimationLayer(num, 70, true);
            avatar.transform.SetParent(parent);
            avatar.transform.localPosition = Vector3.zero;
            avatar.transform.localScale = scale;
            avatar.gameObject.SetActive(true);
            avatar.name = avatarID.ToString();

            // The background index is the id modulo 1000 with a floor of 1: id 2003 loads
            // AvatarBG/3, and id 2000 gives 0, which falls back to AvatarBG/1.
            var bgIndex = Mathf.Max(1, (avatarID % 1000));
            NGUITools.LoadNGUITexture("AvatarBG/" + bgIndex.ToString(), bgTexture);
        }

        IEnumerator AddAvatarMaxTo(int avatarID, Transform parent)
        {
            var path = "Prefabs/Avatar/" + avatarID.ToString() + "_max";
            GameObject avatarPrefab = shaco.ResourcesEx.LoadResourcesOrLocal(path) as GameObject;
            // A missing _max prefab ends the coroutine here, leaving the container empty and the
            // background unchanged.
            if (avatarPrefab == null)
            {
                yield break;
            }
            
            GameObject avatarCopy = UnityEngine.GameObject.Instantiate(avatarPrefab) as GameObject;

            avatarCopy.transform.SetParent(parent);
            avatarCopy.transform.localPosition = maxAniOffset;
            avatarCopy.transform.localScale = maxAniScale;
            avatarCopy.gameObject.SetActive(true);
            avatarCopy.name = avatarID.ToString();

            //layer setting
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // Sets the sorting order and starts the looping normal animation. A missing
            // SkeletonAnimation or MeshRenderer throws, and that is only logged with the prefab
            // path; the background is still loaded afterwards.
            try
            {
                var mc = avatarCopy.GetComponent<Spine.Unity.SkeletonAnimation>();
                MeshRenderer render = avatarCopy.GetComponent<MeshRenderer>();
                render.sortingOrder = orderInLayer;

                mc.state.SetAnimation(0, "normal", true);
            }
            catch (Exception)
            {
                Log.Error("Avatarview max spine animation " + path, string.Empty);
            }



            var bgIndex = Mathf.Max(1, (avatarID % 1000));
            NGUITools.LoadNGUITexture("AvatarBG/" + bgIndex.ToString(), bgTexture);

        }

        private GameObject GetAvatarByID(int id)
        {
            // Loads Prefabs/Avatar/{id} through shaco.ResourcesEx and returns a fresh instance;
            // the caller parents and positions it.
            GameObject avatarPrefab = shaco.ResourcesEx.LoadResourcesOrLocal("Prefabs/Avatar/" + id.ToString()) as GameObject;

            GameObject newAvatarGameObject = UnityEngine.GameObject.Instantiate(avatarPrefab) as GameObject;

            return newAvatarGameObject;
        }

        public void RefreshShowAvatarDetail(ICharacterInfo avatarInfo,ISkill avatarSkill,List<KeyValuePair<IAvatarItem,bool>> items, ILocalizationService localService,int newItemID, bool isGotMini, List<IBuff> buffs)
        {
            avatarSkillIcon.spriteName = avatarSkill.icon;
            avatarSkillDesc.text = avatarSkill.detail;
            avatarSkillName.text = avatarSkill.name;
            // Writes the localised description back into avatarInfo, so the caller's object
            // changes.
            avatarInfo.desc = localService.GetText(avatarInfo.desc_key);
            RefreshItems(avatarInfo,items, avatarItems,localService, newItemID, buffs);
            RefreshSkillState(isGotMini);
        }

        /// <summary>
        /// Exactly one of the two skill tips is active, chosen by whether the mini character is
        /// owned.
        /// </summary>
        private void RefreshSkillState(bool isGotMini)
        {
            if (isGotMini)
            {
                gotSkillTip.SetActive(true);
                notGotSkillTip.SetActive(false);
            }
            else
            {
                gotSkillTip.SetActive(false);
                notGotSkillTip.SetActive(true);
            }
        }

        private void RefreshItems(ICharacterInfo avatarInfo, List<KeyValuePair<IAvatarItem, bool>> items, AvatarItemUnit[] avatarItemsParam, ILocalizationService localService, int newItemID, List<IBuff> buffs)
        {

            // All slots are shown when there is at least one item and all are hidden when there
            // are none; slots past items.Count stay shown with whatever they held before.
            if (items.Count == 0)
            {
                for (int i = 0; i < avatarItemsParam.Length; i++)
                {
                    GameObject avatarItemGameObject = avatarItemsParam[i].gameObject;
                    avatarItemGameObject.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < avatarItemsParam.Length; i++)
                {
                    GameObject avatarItemGameObject  =avatarItemsParam[i].gameObject;
                    avatarItemGameObject.SetActive(true);
                }
            }

            // items, buffs and the slot array are indexed together, so buffs and avatarItemsParam
            // each need at least items.Count entries.
            for (int i = 0; i < items.Count; i++)
            {
                KeyValuePair<IAvatarItem, bool> pair = items[i];
                IAvatarItem itemInfo = pair.Key;
                AvatarItemUnit itemUnit = avatarItemsParam[i];
                // The localised description is also written into the item object itself.
                itemInfo.item_des = localService.GetText(itemInfo.item_des_key);
                IBuff itemBuff = buffs[i];
                if (pair.Value)
                {
                    // Owned items are drawn as got, and only the one whose id equals newItemID
                    // also gets the new flag.
                    if (itemInfo.id == newItemID)
                    {
                        itemUnit.Set(itemInfo.icon_name, true, true);
                    }
                    else
                    {
                        itemUnit.Set(itemInfo.icon_name, true, false);
                    }
                    // The trailing 0 marks an item tip; OnSelectIem checks this type to fetch
                    // score-up data, and RefreshMiniAvatar passes 1 instead.
                    itemUnit.SetTipInfo(itemInfo.id, itemInfo.item_name, itemBuff.buff_desc, itemInfo.item_des, itemInfo.icon_name, true, 0);
                }
                else
                {
                    itemUnit.Set(itemInfo.icon_name, false, false);
                    itemUnit.SetTipInfo(itemInfo.id, itemInfo.item_name, itemBuff.buff_desc, itemInfo.item_des, itemInfo.icon_name, false, 0);
                }
            }
        }

        public void RefreshMiniAvatar(IMiniChar miniCharParam,ISkill skill, bool isMiniGotParam)
        {
            if (isMiniGotParam)
            {
                miniItem.Set(miniCharParam.icon, true, false);
                miniItem.SetTipInfo(miniCharParam.id, miniCharParam.minichar_name, miniCharParam.detail, miniCharParam.story_desc, miniCharParam.icon, true, 1);
            }
            else
            {
                miniItem.Set(miniCharParam.icon, false,false);
                miniItem.SetTipInfo(miniCharParam.id, miniCharParam.minichar_name, miniCharParam.detail, miniCharParam.story_desc, miniCharParam.icon, false, 1);
            }

            // The skill icon greys out while the mini character is not owned, and the tip receives
            // the inverse flag.
            miniItem.SetSkillIcon(skill.icon,isMiniGotParam);

            avatarTip.SetSkill(skill.name, skill.icon, !isMiniGotParam);
        }

        public void RefreshFightBtn(bool value)
        {
            // Disabling the button also dims its sprite to half brightness; fightBtn must have a
            // UISprite.
            fightBtn.enabled = value;
            var sprite = fightBtn.GetComponent<UISprite>();
            if (value)
            {
                sprite.color = new Color(1, 1, 1);
            }
            else
            {
                sprite.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch. avatars and isGotMini are read by the same index, and
        /// avatar_items_map must hold a list for every available avatar's id, or the lookup throws.
        /// </summary>
        public void RefreshAvatars(IList<KeyValuePair<ICharacterInfo, bool>> avatars, Dictionary<int,List<IAvatarItem>> avatar_items_map, Dictionary<int, IAvatarAnimation> avatar_animation_map, int selectAvatar,ISkill skill,List<int> isGotMini)
        {
            
            avatarGrid.RemoveAllChild();
            int currentIndex = 0;//当前选中的Avatar的索引
            for (int i = 0; i < avatars.Count; i++)
            {
                KeyValuePair<ICharacterInfo,bool> pair = avatars[i];

                // Each grid entry is named with the avatar id; RefreshAvatarState and
                // OnSelectAvatar parse that name back from the container.
                ICharacterInfo info = pair.Key;

                //Avatar list
                GameObject avatarUnit = avatarGrid.AddChild(avatarCache,info.id.ToString());
                avatarUnit.SetActive(true);

                AvatarContainer container = avatarUnit.GetComponent<AvatarContainer>();
                //Normal
                if (pair.Value)
                {
                    List<IAvatarItem> item_list = avatar_items_map[info.id];
                    // Available avatars show the id-named icon once they have items, and
                    // default_icon otherwise.
                    if (item_list.Count > 0)
                    {
                         container.SetAvatar(info.themeName, info.id.ToString(), skill.icon,info.themeID);
                    }
                    else
                    {
                        container.SetAvatar(info.themeName, info.default_icon.ToString(), skill.icon,info.themeID);
                    }
                    if (pair.Key.id == selectAvatar)
                    {
                        container.SetState(AvatarContainer.AvatarState.Selected);
                        currentIndex = i;
                    }
                    else
                    {
                        container.SetState(AvatarContainer.AvatarState.Normal);
                    }
                        
                    // The count adds isGotMini[i] to the number of items, e.g. 3 items plus 1
                    // gives 4.
                    container.SetItemNum(item_list.Count + isGotMini[i]);
                }//Not available
                else
                {
                    // Unavailable avatars show ??? and the id_shadow icon with no skill icon, and
                    // they are disabled with an item count of 0.
                    container.SetAvatar("???", info.id + "_shadow", null,info.themeID);
                    container.SetState(AvatarContainer.AvatarState.Disabled);
                    container.SetItemNum(0);
                }
            }
            // After the reset, the grid pages forward currentIndex minus one times. A selection at
            // index 3 gives two OnNext calls, and index 0 or 1 gives none. If the selection is not
            // found or not available, the index stays 0, so no calls are made.
            currentIndex -= 1;
            avatarGrid.ReSetCenter();
            for (int i = 0; i < currentIndex; i++)
            {
                avatarGrid.OnNext();
            }
        }


        private void RefreshAvatarState(int selectedAvatarID)
        {
            var children = avatarGrid.GetChildren();
            for (int i = 0; i < children.Count; i++)
            {
                GameObject avatarObj = children[i];
                AvatarContainer container = avatarObj.GetComponent<AvatarContainer>();
                // Disabled and naked entries keep their state; every other entry becomes Selected
                // if its id matches and Normal otherwise.
                if (container.GetState()==AvatarContainer.AvatarState.Disabled||container.GetState() == AvatarContainer.AvatarState.Naked)
                {
                    continue;
                }
                int avatarID = int.Parse(container.name);
                if (avatarID == selectedAvatarID)
                {
                    container.SetState(AvatarContainer.AvatarState.Selected);
                }
                else
                {
                    container.SetState(AvatarContainer.AvatarState.Normal);
                }
            }
        }
        /// <summary>
        /// A null openAavatarTypes leaves each tab's clickable state as it was, and a null
        /// nakedAvatars leaves the labels unchanged. When nakedAvatars is given, it is read by tab
        /// position, so it needs an entry for every tab.
        /// </summary>
        public void RefreshAvatarTabBar(int selectedID, List<ICharacterInfo> nakedAvatars, List<int> openAavatarTypes)
        {
            for (int i = 0; i < avatarTabBar.Length; i++)
            {
                AvatarTab tab = avatarTabBar[i];

                int tabID = int.Parse((tab.gameObject.name.Trim()));

                if (openAavatarTypes != null)
                {
                    if (openAavatarTypes.Contains(tabID))
                    {
                        tab.SetTabState(AvatarTab.State.IsClickable);
                    }
                    else
                    {
                        tab.SetTabState(AvatarTab.State.UnClickable);
                    }

                }

                if (nakedAvatars != null)
                {
                    ICharacterInfo nakedAvatarInfo = nakedAvatars[i];
                    tab.Set(nakedAvatarInfo.avatar_name);
                }

                
                if (tabID == selectedID)
                {
                    tab.selected = true;
                }
                else
                {
                    tab.selected = false;
                }

            }
        }

        public void RefreshRecommandAvatarView(int currentAvatarType, int recommdAvatarType)
        {

            // The recommend badge appears only on the tab whose id equals recommdAvatarType, and
            // only when that type is non-zero and differs from the current type; in every other
            // case all badges are cleared.
            if (recommdAvatarType==0)
            {
                //没有推荐皮肤
                for (int i = 0; i < avatarTabBar.Length; i++)
                {
                    AvatarTab tab = avatarTabBar[i];
                    int tabID = int.Parse((tab.gameObject.name.Trim()));
                    tab.SetRecommondState(false);
                }
            }else if (currentAvatarType == recommdAvatarType)
            {
                for (int i = 0; i < avatarTabBar.Length; i++)
                {
                    AvatarTab tab = avatarTabBar[i];
                    int tabID = int.Parse((tab.gameObject.name.Trim()));
                    tab.SetRecommondState(false);
                }
            }
            else
            {
                for (int i = 0; i < avatarTabBar.Length; i++)
                {
                    AvatarTab tab = avatarTabBar[i];
                    int tabID = int.Parse((tab.gameObject.name.Trim()));
                    if (tabID == recommdAvatarType)
                    {
                        tab.SetRecommondState(true);
                    }
                    else
                    {
                        tab.SetRecommondState(false);
                    }

                }

            }

           

        }

        public void RefreshAvatarTabBarNew(int newAvatarType)
        {
            // Only tabs whose id equals newAvatarType show the new marker; the rest are cleared.
            for (int i = 0; i < avatarTabBar.Length; i++)
            {
                AvatarTab tab = avatarTabBar[i];
                int tabID = int.Parse((tab.gameObject.name.Trim()));
                if (tabID == newAvatarType)
                {
                    tab.SetNewState(true);
                }
                else
                {
                    tab.SetNewState(false);
                }

            }
        }

        public void RefreshAvatarTabBarActive(int activeAvatarType, int currentAvatarType)
        {
            for (int i = 0; i < avatarTabBar.Length; i++)
            {
                AvatarTab tab = avatarTabBar[i];
                int tabID = int.Parse((tab.gameObject.name.Trim()));
                // The active marker is shown on the tab for activeAvatarType unless that type is
                // already the current one.
                if (tabID == activeAvatarType&&activeAvatarType!= currentAvatarType)
                {
                    tab.SetActiveState(true);
                }
                else
                {
                    tab.SetActiveState(false);
                }
            }

        }


        public void OnBack()
        {
            NGUIMask.CurrentInstance.LockUI(1.0f);

            StartCoroutine(DelayInvoke(() =>
            {
                onFight();
            }, 0.2f));


        }

        public void OnFight()
        {
            // Locks input for 1 s and raises onFight through DelayInvoke after 0.2 s.
            NGUIMask.CurrentInstance.LockUI(1.0f);

            StartCoroutine( DelayInvoke(() =>
            {
                onFight();
            }, 0.2f));
          
        }



        public void OnSelectAvatar(AvatarContainer select)
        {
            // The click sound plays for every entry, disabled ones included.
            DefaultButton.audioService.Play(AudioId.NeutralButtonReal, true);

            int avatarID = int.Parse(select.name);

            // Choosing an avatar other than the one on display closes the open tip first.
            if (avatarID != currentShowAvatarID)
            {
                avatarTip.OnClose();
            }



            // Only Normal and Selected entries respond; disabled or naked entries change nothing
            // further.
            if (select.GetState() == AvatarContainer.AvatarState.Normal || select.GetState() == AvatarContainer.AvatarState.Selected)
            {
                //改变选中状态
                RefreshAvatarState(avatarID);
                //更换Avatar
                onRefreshShowAvatar(avatarID);
            }
        }

        public void OnSelectIem(AvatarItemUnit select)
        {
            DefaultButton.audioService.Play(AudioId.NeutralButtonReal, true);

            // For type 0 (an item), onGetScoreUp handlers receive a new empty list for the item
            // id, and the list is then handed to the tip.
            if (select.tpye == 0)
            {
                List<int> scoreUps = new List<int>();
                onGetScoreUp(select.id, scoreUps);
                avatarTip.SetScoreUp(scoreUps);
            }

            // When the item maps to a theme (id 0 or above), canGacha becomes whether its gacha
            // percent is above zero; otherwise it keeps its last value from UnlockEntry or an
            // earlier selection.
            int themeID = ModelInstance.Instance.gachaItemDic.GetThemeIDByID(select.id);
            if (themeID >= 0)
            {
                IGachaItem gachaItem = ModelInstance.Instance.gachaItemDic.GetGachaItemByID(themeID, select.id);
                canGacha = (gachaItem.percent > 0);
            }

            avatarTip.Set(select.itemName, select.itemDetail, select.itemStory, select.itemIcon, select.isGotItem, select.index, select.tpye, canGacha);
        }

        public void OnCancel()
        {
            NGUIMask.CurrentInstance.LockUI(1.0f);
            StartCoroutine(DelayInvoke(onCancel, 0.2f));


        }

        /// <summary>
        /// Shared flag set by UnlockEntry and OnSelectIem; the latest write wins and is passed on
        /// to avatarTip.Set.
        /// </summary>
        private bool canGacha = false;

        public void OnGacha()
        {
            NGUIMask.CurrentInstance.LockUI(1.0f);

            StartCoroutine(DelayInvoke(onGacha, 0.2f));



        }

        public void OnAvatarTab(AvatarTab tab)
        {
            // Only a tab in state 1 reacts. It updates just the selected flags, passing nulls so
            // labels and clickability stay as they are, plays the sound when an audio service
            // exists, and then raises onTabChange.
            if (tab.currentState == 1)
            {
                int tabID = int.Parse(tab.gameObject.name.Trim());
                RefreshAvatarTabBar(tabID, null, null);
                //Sound
                if (DefaultButton.audioService != null)
                {
                    DefaultButton.audioService.Play(AudioId.NeutralButtonReal, true);
                }
                onTabChange(tabID);
            }
        }

        /// <summary>
        /// Position, scale and sorting order that AddAvatarMaxTo applies to the Spine _max avatar.
        /// </summary>
        public Vector3 maxAniScale;
        public Vector3 maxAniOffset;
        public int orderInLayer;

        #endregion

        public void SetAvatarName(string name, string theme)
        {
            // Formats as name(theme), e.g. name A and theme B give A(B).
            avatarName.text = String.Format("{0}({1})", name, theme);
        }

        public void UnlockEntry(IUnlockConfigList config, int curr_level)
        {
            // Gacha is allowed once the current level reaches the unlock level: a requirement of
            // 10 with level 10 gives true, and level 9 gives false.
            canGacha = config.GetUnlockLevel(UnlockEntryType.GachaEntry) <= curr_level;
        }

        private void OnDestroy()
        {
            // Removes GAF movies under the whole view on destroy, not only those under the display
            // container.
            ResourcesReloadManager.RemoveAllGafMovies(gameObject);
        }

        public void SetMiniAnimation(int miniID, bool state)
        {
            
        } 
    }


}

public class MiniAvatarItemUnit : AvatarItemUnit
{
    public UISprite skillIcon;

    /// <summary>
    /// 设置Minichar的Skill
    /// </summary>
    public void SetSkillIcon(string icon, bool isGot)
    {
        // Unowned skills are tinted half grey and owned ones are reset to white, so a reused slot
        // loses an old tint.
        skillIcon.spriteName = icon;
        if (!isGot)
        {
            skillIcon.color = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            skillIcon.color = Color.white;
        }
    }
}
