/*
 * Drives the gacha screen. It moves between the start panel, the result panel, the credit exchange
 * view, the score-up panel and an announcement panel by firing Hide and Show triggers on each
 * panel's Animator, and it plays the draw on a GAF movie clip. A draw begins in CurrencyGacha,
 * TicketGacha or OnStartSpecialTicket. After a balance check these enter STATE_ANI, which loops
 * the "tap" sequence. TapSwfMC then plays the "go" sequence, and reaching skipFrame (or calling
 * SkipSwfMC) calls StartGacha, whose DelayGachaDone deducts the local coin or ticket count and
 * raises onGachaDone or onGachaSpecialDone. The listeners answer through RefreshGachaEnd,
 * RefreshCreditExchange and the score-up methods, which run timed coroutines; the shared state is
 * currentNode, isCurrencyGacha and the old and new score level lists.
 */
namespace Alsanor.Hex4
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using GAF.Core;
    using GAFInternal.Core;
    using shaco;
    using UnityEngine;

    public class GachaView : WireableView, IGachaView
    {
        #region vars
        /// <summary>
        /// Prefix of the unlock head sprite that RefreshGachaEnd loads for a new avatar; the avatar
        /// id is appended, so avatarID 1003 gives "gacha_unlock/unlock_1003".
        /// </summary>
        private const string GACHA_UNLOCK_AVATAR = "gacha_unlock/unlock_";

        /// <summary>
        /// Values SetState switches on. They are separate from the integers written to the
        /// animators' "state" parameter, which use their own numbering.
        /// </summary>
        public const int STATE_START = 0;
        public const int STATE_END = 1;
        public const int STATE_ANI = 2;
        public const int STATE_SCOREUP = 3;

        private const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
        private const string ANIMATION_STATE_TRIGGER_SHOW = "Show";
        /// <summary>
        /// Integer parameter shared by gachaAnimator, flyStartAniamtor and stampAnimator. On
        /// gachaAnimator the code writes 1 when STATE_ANI starts the tap loop, 2 on tap, 3 when
        /// skipFrame is reached or skipped to, and 4 when the clip is parked again; the other two
        /// animators get 1 to play and 0 from Reset.
        /// </summary>
        private const string STATE = "state";

        public GameObject startGachaPanel;
        public GameObject endGachaPanel;
        public GameObject avatarItemPanel;
        public UIButton currencyGachaBtn;
        public UIButton ticketGachaBtn;
        public UILabel costLabel;
        public UILabel totalTicketLabel;
        public UILabel ticketCostLabel;
        public GameObject newItemTip;
        public UITexture itemTexture;
        public UILabel itemNameLabel;
        public UILabel descLabel;
        public GachaProgressBar progressBar;
        public GachaProgressBar progressBarEnd;
        public GachaProgressBar progressBarRepeat;
        public GameObject creditExchageView;
        public UITexture[] creditExchageItems; //Exchange得到的5个物品,通过GachaWindow中刷新多个物品的信息来填充
        public GameObject sellUpNode; //售空节点
        public GAFMovieClip gachaMC;

        //公告面板
        public GameObject announcement;
        public AnnouncementItem announcementItem;
        public GameObject announcementGrid;

        public Animator gachaAnimator;

        public GameObject repeat_unlock_panel;
        public Animator repeatitemAnimation;
        public Animation unlockAvatarAnimation;
        public UI2DSprite unlock_avatar_head;
        public UILabel unlock_avatar_theme_label;
        public GameObject endLight;
        public UI2DSprite gachaResultItem;

        public GAFMovieClip exchangeMaxAniamtion;
        public Animation[] exchangeItemsAnimation;
        public GameObject exchangeLight;
        public UILabel discountCost;
        public UIButton gachaAgainBtn;

        //下个设置了全局加成的版本可能会需要的节点
        public GameObject creditUpNode1; //开启的时候显示一位的credit加成节点
        public GameObject creditUpNode2; //开启的时候显示二位的credit加成节点,两个节点同时存在,根据位数判断显示哪个节点
        #region
        public GameObject rateUpNode; //开启的时候显示rateUp节点
        public GameObject[] rateUpAvatars;
        public GameObject rateUpThemesGO;
        public UILabel rateUpAvatarName; //display rateUpAvatar name
        #endregion

        public GachaItemTip itemTip;
        public GameObject happinessDetailBtn;
        public GameObject backBtn;

        //tap to start applying to which type 
        [HideInInspector]
        public bool isCurrencyGacha
        {
            get;
            set;
        }
        //特殊抽奖卷的ID标记,<=0的时候为付费或者普通抽奖卷进行抽奖
        private int _currentSpecialTicket = 0;

        #region Happiness
        [HideInInspector]
        public IAvatarAnimationList avatarAnimationList
        {
            get;set;
        }
        [HideInInspector]
        public int coin
        {
            get;set;
        }
        [HideInInspector]
        public int ticket
        {
            get;set;
        }
        #endregion

        /// <summary>
        /// Panel most recently passed to SwitchTo or BackToBase, set at once rather than after the
        /// transition; the next switch fires Hide on it, and BackToBase returns early while it is
        /// startGachaPanel.
        /// </summary>
        private GameObject currentNode = null;
        private GameObject lastNode = null;

        /// <summary>
        /// Set by SetActivity; isRateUp is true only for a positive rate-up avatar id.
        /// </summary>
        private bool isCreditUp;

        private bool isRateUp;
        #endregion

        #region chage hero special ticket num refresh
        public GameObject ticketSelectorPanel;
        public UIGrid ticketGrid;
        public GameObject ticketPrefab;
        public UIScrollView ticketScrollView;

        #endregion

        #region params
        /// <summary>
        /// Durations in seconds. The lock times go to LockUI when the new-item, repeat and unlock
        /// sequences start; the delay and play times space out the steps inside those coroutines.
        /// </summary>
        public float gotNewItemLockTime = 3;

        public float repeatAnimationDelay = 1;
        public float repeatAnimationPlayTime = 1.8f;
        public float repeatAnimationLockTime = 3;

        public float unlockAvatarAniLockTime = 3;
        public float unlockAvatarAniDelay = 1;
        public float unlockAvatarAniPlayTime = 2;

        /// <summary>
        /// Frame of the "go" sequence at which the draw is charged: TapSwfMC adds a frame trigger
        /// there and SkipSwfMC jumps straight to it.
        /// </summary>
        public int skipFrame;
        public float repeat2ExchangeDelay = 3;
        public float newItem2ExchangeDelay = 3;
        public float newAvatar2ExchangeDelay = 5;
        public float exchangeMCDelay = 2;
        public float itemAnimationDelay = 2;
        public float itemIntervalDelay = 1;
        public Animation exchange_desc_2;//display items description
        #endregion

        #region Happiness API
        public UILabel themeNameLabel;

        public string themeName
        {
            set
            {
                themeNameLabel.text = value;
            }
        }
        #endregion

        #region Score UP
        public GameObject avatarContainer;

        public GachaItemScoreUp normalScoreUp;
        public GachaItemScoreUp skillScoreUp;
        public GachaItemScoreUp chargeSpeedUp;
        public Animator flyStartAniamtor;
        public Animator stampAnimator;
        public UILabel totalScoreLabel;
        public GameObject scoreUpSprite;
        public UITexture bgTexture;

        //save new/old score level by every kind of avatarItem
        List<int> _oldScoreLevel = new List<int>();
        /// <summary>
        /// Score levels per kind, indexed 0 normal, 1 skill, 2 charge speed, as ResetScoreUpView
        /// and RefreshAvatarScorePanel read them, so both lists need at least three entries.
        /// DelayRefreshScoreUp overwrites oldScoreLevel with newScoreLevel once a count-up starts.
        /// </summary>
        public List<int> oldScoreLevel
        {
            get
            {
                return _oldScoreLevel;
            }
            set
            {
                _oldScoreLevel = value;
            }
        }

        List<int> _newScoreLevel = new List<int>();
        public List<int> newScoreLevel
        {
            get
            {
                return _newScoreLevel;
            }
            set
            {
                _newScoreLevel = value;
            }
        }

        //获得新的装备
        public bool isNewItem
        {
            get;
            set;
        }
        //获得新的avatar
        public bool isNewAvatar
        {
            get;
            set;
        }
        //set full set
        private bool isFullSet;
        //animation rate,aniamtion's excution time
        public float playStarFlyDelay;
        public float playUpdateAvatarDelay;
        public float playStampDelay;
        public float playScoreLevelUpDleay;
        public float closeScoreUpdelay;
        public float levelUpInterval;
        #endregion

        #region Action
        //gacha done listener
        public event Action<bool> onGachaDone;
        public event Action<int> onGachaSpecialDone;
        public event Action onCancel;
        public event Action onGachaAgain;
        public event Action onCoinShop;
        public event Action<int> onCreditExchange;

        public event Action<int, int> onClickItemTip;

        public event Action checkHasNewItem;
        public event Action outOfTicket;
        public event Action onCheckCreditExchange;
        //special ticket
        public event Action onShowGachaTicketList;

        public event Action<GameObject, AnnouncementItem> onSetAnnouncementPanel;

        public event Action<string> onRefreshAvatar;

        public event Action onRefreshScoreUp;
        #endregion

        #region interface callbacks
        /// <summary>
        /// Back-key handling. Nothing happens unless LockUI(0.5f) returns true. An open ticket
        /// selector is closed first, and panels change only while the draw animator is idle.
        /// </summary>
        public void OnEsc()
        {			
			if (!LockUI(0.5f))
			{
                return;
			}

            if (ticketSelectorPanel.activeInHierarchy)
            {
                ticketSelectorPanel.SetActive(false);
                return;
            }

            // Escape is ignored whenever layer 0 of the draw animator is in any state other than
            // "Gacha.init".
            if (!gachaAnimator.GetCurrentAnimatorStateInfo(0).IsName("Gacha.init"))
            {
                return;
            }
            if (IsCurrentPanel(avatarItemPanel) || IsCurrentPanel(endGachaPanel))
            {
                SwitchTo(startGachaPanel);
            }
            else if (IsCurrentPanel(creditExchageView))
            {
                OnCancel();
            }
            else if (IsCurrentPanel(startGachaPanel))
            {
                OnCancel();
            }
        }

        /// <summary>
        /// A panel counts as current only if it is active in the hierarchy and its own Animator is
        /// in "Base.Show". A panel without an Animator, or one still in its Hide or Show
        /// transition, never qualifies, so OnEsc leaves it alone.
        /// </summary>
        bool IsCurrentPanel(GameObject panel)
        {
            if (!panel.activeInHierarchy)
            {
                return false;
            }

            Animator animator = panel.GetComponent<Animator>();
            if (animator != null)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base.Show"))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Forgets the panel history; the next Refresh points both node fields at startGachaPanel
        /// again.
        /// </summary>
        public override void Remove()
        {
            currentNode = null;
            lastNode = null;
        }

        /// <summary>
        /// Drops the result sprite before UnloadUnusedAssets, so this widget no longer references
        /// it when unloading runs.
        /// </summary>
        public void OnDisable()
        {
            gachaResultItem.sprite2D = null;
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Applies the event settings. Both credit-up nodes follow creditUp, the rate-up node and
        /// one avatar follow rateUpAvatar, and the theme banner is set up only for a nonzero
        /// rateUpTheme.
        /// </summary>
        public void SetActivity(bool creditUp, int rateUpAvatar, int rateUpTheme, string rateUpAvtName)
        {
            isCreditUp = creditUp;
            creditUpNode1.SetActive(creditUp);
            creditUpNode2.SetActive(creditUp);

            isRateUp = rateUpAvatar > 0;
            rateUpNode.SetActive(isRateUp);
            int index = 0;
            if (isRateUp)
            {
                // Only the last two digits select the avatar: 1003 gives 3 - 1 = 2, so the third
                // entry of rateUpAvatars is shown and all others hidden. An index outside the
                // array hides them all.
                index = (rateUpAvatar % 100) - 1;
                for (int i = 0; i < rateUpAvatars.Length; i++)
                {
                    rateUpAvatars[i].SetActive(i == index);
                }
            }
            rateUpAvatarName.text = rateUpAvtName;

            // With no theme the method returns here, leaving the announcement and rateUpThemesGO
            // as they were.
            if(rateUpTheme == 0)
                return;
            index = rateUpTheme;
    		rateUpThemesGO.SetActive(true);
            RateUpThemes rateUpThemes = rateUpThemesGO.GetComponent<RateUpThemes>();
            // Theme 4 yields the keys "theme_name_4" and "gacha_event_theme4" for RateUpThemes,
            // and the announcement is hidden whenever a theme is shown.
            string rateUpThemesWithWords = "theme_name_" + index;
            string rateUpThemesWithIndex = "gacha_event_theme" + index;
            rateUpThemes.InitRateUpThemesView(rateUpThemesWithWords,rateUpThemesWithIndex);

            announcement.SetActive(false);
        }

        /// <summary>
        /// Rebuilds the start panel buttons from cost, originCost, coin, ticket and ticket_cost, so
        /// those must be set before Refresh or SetState(STATE_START). Each button is set to Normal
        /// only when the local balance covers its price, and to Disabled otherwise.
        /// </summary>
        private void RefreshGachBtn()
        {
            #region culculate the discount base cost
            if (originCost != 0 && cost != 0)
            {
                // Integer percentage of the saving: originCost 300 and cost 240 give (60 * 100) /
                // 300 = 20, shown as "20%OFF", with fractions truncated. When either value is 0
                // the label is left unchanged, which also keeps the division away from zero.
                discountCost.text = (((originCost - cost) * 100) / originCost) + "%OFF";

                discountCost.gameObject.SetActive(originCost != cost);
            }

            currencyGachaBtn.gameObject.SetActive(true);
            ticketGachaBtn.gameObject.SetActive(true);
            #endregion
            costLabel.text = cost + "";
            ticketCostLabel.text = ticket_cost_str;

            if (coin >= cost)
            {
                currencyGachaBtn.SetState(UIButtonColor.State.Normal, true);
            }
            else
            {
                currencyGachaBtn.SetState(UIButtonColor.State.Disabled, true);
            }

            if (ticket >= ticket_cost)
            {
                ticketGachaBtn.SetState(UIButtonColor.State.Normal, true);
            }
            else
            {
                ticketGachaBtn.SetState(UIButtonColor.State.Disabled, true);
            }

            // Raised on every button refresh, including the one after each draw, so a listener
            // must be attached before the first Refresh.
            checkHasNewItem();
        }

        /// <summary>
        /// progressBar gets the combined value with a delta of 0, while the end and repeat bars get
        /// total and delta separately. All three are given 100, the same limit RefreshGachaEnd
        /// checks for the draw-again button.
        /// </summary>
        public void RefreshProgressBar(int total, int delta)
        {
            progressBar.RefreshProgressBar(total + delta, 0, 100);
            progressBarEnd.RefreshProgressBar(total, delta, 100);
            progressBarRepeat.RefreshProgressBar(total, delta, 100);
        }

        /// <summary>
        /// Turns off both lights before BackToBase, because BackToBase, unlike SwitchTo, leaves
        /// them as they are.
        /// </summary>
        public void ResetGacha()
        {
            endLight.SetActive(false);
            exchangeLight.SetActive(false);
            BackToBase();
        }

        public string totalTicketNumTip
        {
            set
            {
                totalTicketLabel.text = value;
            }
        }

        public int ticket_cost { get; set; }

        public int specialTicketNum
        {
            get;
            set;
        }

        public int currentSpecialTicket
        {
            get
            {
                return _currentSpecialTicket;
            }
            set
            {
                _currentSpecialTicket = value;
            }
        }

        public string ticket_cost_str { get; set; }
        public int progressTotal { get; set; }
        public int progressDelta { get; set; }
        [HideInInspector]
        public int cost
        {
            get;
            set;
        }

        [HideInInspector]
        public int originCost
        {
            get;
            set;
        }

        //一次性抽满5个时播放5套服装的动画
        private bool isDelayShowExchange = false;


        /// <summary>
        /// Coin draw. isCurrencyGacha is cleared first and set to true only by the STATE_ANI
        /// callback, so DelayGachaDone charges coins only for a draw that entered STATE_ANI this
        /// way. Without enough coins, onCoinShop is raised instead.
        /// </summary>
        public void CurrencyGacha()
        {
            NGUIMask.CurrentInstance.LockUI(0.6f);
            //tap to start change to credits
            isCurrencyGacha = false;
            if (coin >= cost)
            {
                StartCoroutine(DelayCurrencyGacha(0f));

                #region af_currency_gacha
                // A failing tracking call is only logged; the draw coroutine has already been
                // started by then.
                try
                {
                    Dictionary<string, string> eventValue = new Dictionary<string, string>();
                    eventValue.Add("af_quantity", cost.ToString());
                    AppsFlyer.trackRichEvent("af_currency_gacha", eventValue);
                }
                catch (Exception)
                {
                    Debug.LogError("AppsFlyer:trackRichEvent Error");
                }

                #endregion
            }
            else
            {
                onCoinShop.Invoke();
            }
        }

        //display all special tickets
        public void AddGachaTicket(string spriteName,string ticName,string num, int id)
        {
            // Opens the selector if needed and adds one entry from ticketPrefab. The entry's
            // object name is the ticket id, and the grid is repositioned after each addition.
            if (!ticketSelectorPanel.activeInHierarchy)
            {
                ticketSelectorPanel.SetActive(true);
            }

            GameObject newPrefab = NGUITools.AddChild(ticketGrid.gameObject, ticketPrefab);
            newPrefab.SetActive(true);
            GachaTicket gt = newPrefab.GetComponent<GachaTicket>();
            gt.ticketIcon = spriteName;
            gt.ticketName = ticName;
            gt.ticketNum = num;
            gt.id = id;
            gt.name = id.ToString();
            ticketGrid.Reposition();
        }

        public void UpdateTicketScrollView()
        {
            StartCoroutine(DelayUpdateTicketScrollView());
        }

        /// <summary>
        /// Resets the scroll position at once and updates the scrollbars 0.3 s later.
        /// </summary>
        private IEnumerator DelayUpdateTicketScrollView()
        {
            ticketScrollView.ResetPosition();
            yield return new WaitForSeconds(.3f);
            ticketScrollView.UpdateScrollbars();
        }

        //close special tickets list
        public void CloseTicketSelector()
        {
            // Destroying the entries makes each opening of the list start from an empty grid, so
            // AddGachaTicket calls do not pile up across openings.
            NGUITools.DestroyChildren(ticketGrid.transform);
            ticketSelectorPanel.SetActive(false);
        }

        /// <summary>
        /// Stores the chosen ticket id, which DelayGachaDone passes to onGachaSpecialDone instead
        /// of spending normal tickets. The STATE_ANI callback of DelayTicketGacha sets
        /// isCurrencyGacha to false.
        /// </summary>
        public void OnStartSpecialTicket(GachaTicket ticket)
        {
            NGUIMask.CurrentInstance.LockUI(0.6f);
            //tap to start
            //change to credits
            currentSpecialTicket = ticket.id;
            StartCoroutine(DelayTicketGacha(0f));
            CloseTicketSelector();
        }

        //Normal ticket gacha
        public void TicketGacha()
        {
            NGUIMask.CurrentInstance.LockUI(0.6f);
            //tap to start change to credits
            isCurrencyGacha = false;
            // Owning any special ticket always routes the button to the ticket list, even when
            // normal tickets would cover the cost. Otherwise the normal balance is checked, and
            // outOfTicket is raised if it is short.
            if (specialTicketNum > 0)
            {
                onShowGachaTicketList();
            }
            else
            {
                if (ticket >= ticket_cost)
                {
                    StartCoroutine(DelayTicketGacha(0f));
                }
                else
                {
                    outOfTicket();
                }
            }
        }

        /// <summary>
        /// Both delay coroutines only enter STATE_ANI. The payment flag is set in SetState's
        /// callback, which STATE_ANI runs immediately.
        /// </summary>
        private IEnumerator DelayCurrencyGacha(float delay = 0)
        {
            yield return new WaitForSeconds(delay);

            SetState(STATE_ANI, () =>
            {
                isCurrencyGacha = true;
            });
        }

        private IEnumerator DelayTicketGacha(float delay = 0)
        {
            yield return new WaitForSeconds(delay);
            SetState(STATE_ANI, () =>
            {
                isCurrencyGacha = false;
            });
        }

        /// <summary>
        /// Charges the draw after delayTime; called from OnFrameTrigger or SkipSwfMC once the clip
        /// reaches skipFrame.
        /// </summary>
        public void StartGacha(float delayTime = 0)
        {
            StartCoroutine(DelayGachaDone(delayTime));
        }
        //添加物品图片到容器上面
        private void AddGachaResultSprite(IAvatarAnimation ani)
        {
            // Releases the old sprite and unloads unused assets before loading "Gacha/" plus the
            // body layer's animation name, so the widget holds only the new sprite.
            gachaResultItem.sprite2D = null;
            Resources.UnloadUnusedAssets();
            IAnimationLayer layer = ani.GetAnimationLayerByItemID(AvatarAnimation.BODY_ITEM_ID);
            string path = "Gacha/" + layer.animationName;
            Sprite spriteRes = (Sprite)ResourcesEx.LoadResourcesOrLocal(path, typeof(Sprite));
            gachaResultItem.sprite2D = spriteRes;
        }

        //finish gacha display the result of items which be gachaed
        public void RefreshGachaEnd(bool isExist, IAvatarItem item, string itemName, bool isNewAvatar, int avatarID, string itemDesc, string newAvatarThemeName, Action doneCbk = null)
        {
            audioService.Play(AudioId.GachaResult, true);
            // Progress is checked after adding this draw's delta: 90 + 10 = 100 disables the
            // draw-again button, while 90 + 5 leaves it enabled.
            int totalProgress = progressTotal + progressDelta;

            if (totalProgress >= 100)
            {
                gachaAgainBtn.isEnabled = false;
            }
            else
            {
                gachaAgainBtn.isEnabled = true;
            }
            endLight.SetActive(false);
            gachaResultItem.sprite2D = null;

            SetState(STATE_END, null);
            itemNameLabel.text = itemName;

            NGUITools.LoadNGUITexture("AvatarScreenItems/" + item.icon_name, itemTexture);
            //unlock new avatar
            if (isNewAvatar)
            {
                Sprite spriteRes = (Sprite)ResourcesEx.LoadResourcesOrLocal(GACHA_UNLOCK_AVATAR + avatarID, typeof(Sprite));
                unlock_avatar_head.sprite2D = spriteRes;
                unlock_avatar_theme_label.text = newAvatarThemeName;
            }
            descLabel.text = itemDesc;
            // A repeat item hides the new-item tip, shows the back button and plays the repeat
            // sequence, which refreshes the progress bars at its end; a new item refreshes them at
            // once instead.
            if (isExist)
            {
                happinessDetailBtn.SetActive(false);
                backBtn.SetActive(true);
                newItemTip.gameObject.SetActive(false);
                StartCoroutine(PlayRepeatAvatarAnimation());
            }
            else
            {
                happinessDetailBtn.SetActive(true);
                backBtn.SetActive(false);
                newItemTip.gameObject.SetActive(true);
                //unlock new avatar
                if (isNewAvatar)
                {
                    StartCoroutine(PlayUnlockAvatarAnimation());
                }
                else
                {
                    NGUIMask.CurrentInstance.LockUI(gotNewItemLockTime);
                }
                // doneCbk runs only for a new item, after the unlock animation or lock has been
                // started; for a repeat it is never called.
                if (doneCbk != null)
                {
                    doneCbk();
                }
                RefreshProgressBar(progressTotal, progressDelta);
            }
            StartCoroutine(DelayPlayEndLight(item));
        }

        /// <summary>
        /// Runs 0.7 s after the switch to the end panel, later than SwitchWindow's Show trigger at
        /// 0.2 s. It shows the body sprite only for an item with a nonzero anim id, then turns the
        /// end light on.
        /// </summary>
        private IEnumerator DelayPlayEndLight(IAvatarItem item)
        {
            yield return new WaitForSeconds(0.7f);

            if (item != null && item.anim != 0)
            {
                IAvatarAnimation anim = avatarAnimationList.GetAnimationByID(item.anim);
                AddGachaResultSprite(anim);
            }
            endLight.SetActive(true);
        }

        /// <summary>
        /// Timeline with the default fields: lock 3 s, panel at 1 s, repeat bar and animation at
        /// 1.3 s, back to the end bar at 3.1 s, then the bars are refreshed. Nothing follows the
        /// final 2 s wait.
        /// </summary>
        private IEnumerator PlayRepeatAvatarAnimation()
        {
            NGUIMask.CurrentInstance.LockUI(repeatAnimationLockTime);
            yield return new WaitForSeconds(repeatAnimationDelay);
            repeat_unlock_panel.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            progressBarEnd.gameObject.SetActive(false);
            progressBarRepeat.gameObject.SetActive(true);
            repeatitemAnimation.gameObject.SetActive(true);
            yield return new WaitForSeconds(repeatAnimationPlayTime);
            repeatitemAnimation.gameObject.SetActive(false);
            progressBarEnd.gameObject.SetActive(true);
            progressBarRepeat.gameObject.SetActive(false);
            repeat_unlock_panel.SetActive(false);
            RefreshProgressBar(progressTotal, progressDelta);
            yield return new WaitForSeconds(2);
        }

        /// <summary>
        /// Timeline with the default fields: lock 3 s, panel at 1 s, unlock animation from 1.3 s to
        /// 3.3 s, then the panel is hidden.
        /// </summary>
        private IEnumerator PlayUnlockAvatarAnimation()
        {
            NGUIMask.CurrentInstance.LockUI(unlockAvatarAniLockTime);
            yield return new WaitForSeconds(unlockAvatarAniDelay);
            repeat_unlock_panel.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            unlockAvatarAnimation.gameObject.SetActive(true);
            yield return new WaitForSeconds(unlockAvatarAniPlayTime);
            unlockAvatarAnimation.gameObject.SetActive(false);
            repeat_unlock_panel.SetActive(false);
        }

        //刷新界面,供外部调用的接口
        public override void Refresh()
        {
            // Resets to the start panel without animation. The panel is activated, its scale and
            // color are restored directly, both node fields point at it, and the end and exchange
            // panels are hidden; it also subscribes PlayExchangeItemAnimation to the exchange
            // clip's stop event.
            exchangeMaxAniamtion.on_stop_play += PlayExchangeItemAnimation;
            startGachaPanel.SetActive(true);
            ResetState(startGachaPanel);
            currentNode = startGachaPanel;
            lastNode = startGachaPanel;
            endGachaPanel.SetActive(false);
            creditExchageView.SetActive(false);
            RefreshGachBtn();
        }

        //refresh avatar to Show
        public void RefreshShowAvatar(ICharacterInfo avatar, List<IAvatarItem> items, IAvatarAnimation animation)
        {
        }
        
        /// <summary>
        /// Destroy takes effect at the end of the frame, so childCount does not shrink during the
        /// loop and every index stays valid.
        /// </summary>
        private void RemoveOldSkeletonAnimation(GameObject gameObj)
        {
            for (int i = 0; i < gameObj.transform.childCount; i++)
            {
                GameObject child = gameObj.transform.GetChild(i).gameObject;
                GameObject.Destroy(child);
            }
        }

        //in order to reset after 10s without operation
        private IEnumerator DelayResetGacha()
        {
            // Returns to the start state after 10 s; SetState's START and ANI cases stop it by
            // name.
            yield return new WaitForSeconds(10f);
            SetState(STATE_START, null);
        }

        //set gacha of state
        public void SetState(int state, System.Action doneAction)
        {
            // STATE_END and STATE_SCOREUP only switch panels. STATE_START also refreshes the
            // buttons and clears the avatar container, and STATE_ANI starts the draw clip without
            // switching panels. Unknown values do nothing.
            switch (state)
            {
                case STATE_START:

                    // StopCoroutine with a string stops only coroutines that were started with
                    // that same method name string.
                    StopCoroutine("DelayResetGacha");
                    RefreshGachBtn();
                    SwitchTo(startGachaPanel, doneAction);
                    gachaResultItem.sprite2D = null;
                    NGUITools.DestroyChildren(avatarContainer.transform);
                    break;

                case STATE_END:

                    gachaResultItem.sprite2D = null;
                    SwitchTo(endGachaPanel, doneAction);
                    break;

                case STATE_ANI:

                    gachaResultItem.sprite2D = null;
                    StopCoroutine("DelayResetGacha");
                    // The callback runs synchronously before the clip starts, so isCurrencyGacha
                    // is settled before any tap can lead to DelayGachaDone.
                    if (doneAction != null)
                    {
                        doneAction();
                    }
                    gachaAnimator.SetInteger(STATE, 1);
                    gachaMC.setSequence("tap", true);
                    gachaMC.gotoAndPlay(1);

                    // Replay restarts the "tap" sequence each time it stops, looping it until
                    // TapSwfMC or SwfEnd unhooks it.
                    gachaMC.on_stop_play += Replay;
                    break;

                case STATE_SCOREUP:

                    SwitchTo(avatarItemPanel, doneAction);
                    gachaResultItem.sprite2D = null;
                    break;

                default: break;
            }
        }

        private void Replay(IGAFMovieClip mc)
        {
            audioService.Play(AudioId.GachaStart, true);
            gachaMC.gotoAndPlay(1);
        }

        /// <summary>
        /// Skipping works only more than two frames before skipFrame; from there on, the frame
        /// trigger starts the draw instead.
        /// </summary>
        public void SkipSwfMC()
        {
            if (gachaMC.currentFrameNumber < skipFrame - 2)
            {
                gachaAnimator.SetInteger(STATE, 3);
                // The coroutine's code up to its first yield runs inside StartCoroutine, so
                // SwfEnd, Replay and the trigger are unhooked before the jump to skipFrame. Two
                // seconds later the clip is parked on frame 1 of "tap".
                StartCoroutine(DelaySwfEnd());
                gachaMC.gotoAndPlay((uint)skipFrame);
                StartGacha();
            }
        }

        //tap to start application the swf result
        public void TapSwfMC()
        {
            NGUIMask.CurrentInstance.LockUI(0.7f); //这个锁屏,在播放动画开始的时候就需要,否则容易出现卡顿
            Loom.QueueOnMainThread(PlayGachaOpenAudio, 1.1f); //可能会用到的播放声音的方法
            gachaAnimator.SetInteger(STATE, 2);
            gachaMC.setSequence("go", true);
            gachaMC.gotoAndPlay(1);
            // Replay is removed so the "go" sequence is not restarted when it stops; SwfEnd takes
            // its place and parks the clip once it finishes.
            gachaMC.on_stop_play -= Replay;
            gachaMC.on_stop_play += SwfEnd;
            // Calls OnFrameTrigger when playback reaches skipFrame.
            gachaMC.addTrigger(OnFrameTrigger, (uint)skipFrame);
        }

        /// <summary>
        /// Removes its own trigger first, so it fires once per tap, then sets animator state 3 and
        /// charges the draw.
        /// </summary>
        private void OnFrameTrigger(GAFBaseClip mc)
        {
            gachaMC.removeTrigger(OnFrameTrigger, (uint)skipFrame);
            gachaAnimator.SetInteger(STATE, 3);
            //调用打开礼包后调用抽取的方法
            StartGacha();
        }

        /// <summary>
        /// Unhooks both stop handlers and the trigger, then parks the clip on frame 1 of "tap"
        /// without playing.
        /// </summary>
        private void SwfEnd(IGAFMovieClip mc)
        {
            //结束的时候转换状态回到START归位其他结点
            gachaAnimator.SetInteger(STATE, 4);
            gachaMC.on_stop_play -= SwfEnd;
            gachaMC.on_stop_play -= Replay;
            gachaMC.removeTrigger(OnFrameTrigger, (uint)skipFrame);
            gachaMC.setSequence("tap", true);
            gachaMC.gotoAndStop(1);
        }

        private IEnumerator DelaySwfEnd()
        {
            gachaMC.on_stop_play -= SwfEnd;
            gachaMC.on_stop_play -= Replay;
            gachaMC.removeTrigger(OnFrameTrigger, (uint)skipFrame);
            yield return new WaitForSeconds(2);
            
            gachaAnimator.SetInteger(STATE, 4);
            gachaMC.setSequence("tap", true);
            gachaMC.gotoAndStop(1);
        }


        /// <summary>
        /// Charges locally, then raises the result event. For a coin draw, coin 500 and cost 300
        /// leave coin 200 and raise onGachaDone(true). For a ticket draw, a positive special id
        /// raises onGachaSpecialDone without touching ticket, while id 0 deducts ticket_cost and
        /// raises onGachaDone(false). A short balance or a negative id raises nothing, and the
        /// buttons are refreshed either way.
        /// </summary>
        private IEnumerator DelayGachaDone(float delayTime = 0)
        {
            yield return new WaitForSeconds(delayTime);
            if (isCurrencyGacha)
            {
                if (coin >= cost)
                {
                    coin = coin - cost;
                    onGachaDone(true);
                }
            }
            else if (!isCurrencyGacha)
            {
                if (currentSpecialTicket > 0)
                {
                    onGachaSpecialDone(currentSpecialTicket);

                }
                else if (currentSpecialTicket == 0 && ticket >= ticket_cost)
                {
                    ticket = ticket - ticket_cost;
                    onGachaDone(false);
                }
            }
            RefreshGachBtn();
        }

        //cancel the gacha game view
        public void OnCancel()
        {
            // Locks for 0.6 s and raises onCancel 0.2 s later.
            NGUIMask.CurrentInstance.LockUI(0.6f);
            StartCoroutine(DelayInvoke(onCancel, 0.2f));
        }

        //刷新Exchange界面
        public void RefreshCreditExchange(IAvatarItem[] items, bool isNewItem, bool isNewAvatar)
        {
            StartCoroutine(DelayRefreshCreditExchange(items));
        }

        /// <summary>
        /// Hides the item animations, description and light, then switches panels. After 0.6 s it
        /// shows the light and exchange clip; after exchangeMCDelay it fills the slots and plays
        /// the clip. After itemAnimationDelay it activates one item animation per
        /// itemIntervalDelay, then shows the description. items is read without a null check.
        /// </summary>
        private IEnumerator DelayRefreshCreditExchange(IAvatarItem[] items)
        {
            for (int i = 0; i < exchangeItemsAnimation.Length; i++)
            {
                Animation tmp = exchangeItemsAnimation[i];
                tmp.gameObject.SetActive(false);
            }
            exchange_desc_2.gameObject.SetActive(false);
            exchangeLight.SetActive(false);

            SwitchTo(creditExchageView);
            gachaResultItem.sprite2D = null;
            NGUITools.DestroyChildren(avatarContainer.transform);
            yield return new WaitForSeconds(.6f); //2016.5.18
            exchangeLight.SetActive(true);
            exchangeMaxAniamtion.gameObject.SetActive(true);
            yield return new WaitForSeconds(exchangeMCDelay); //2016.5.18
            // Item ids are joined with commas, so ids 12, 7 and 31 give "12,7,31", saved under
            // "LastExchangeRandomItems". Slots beyond items.Length are hidden.
            string lastRandIDstr = string.Empty;
            for (int i = 0; i < creditExchageItems.Length; i++)
            {
                UITexture sprite = creditExchageItems[i];

                if (i < items.Length)
                {
                    IAvatarItem item = items[i];
                    sprite.gameObject.SetActive(true);
                    NGUITools.LoadNGUITexture("AvatarScreenItems/" + item.icon_name, sprite);
                    // The id stored as the slot name is what OnClickCreditItem parses back.
                    sprite.name = item.id + "";

                    if (i == 0)
                    {
                        lastRandIDstr += item.id;
                    }
                    else
                    {
                        lastRandIDstr = lastRandIDstr + "," + item.id;
                    }
                }
                else
                {
                    sprite.gameObject.SetActive(false);
                }
            }
            PlayerPrefs.SetString("LastExchangeRandomItems", lastRandIDstr);
            PlayerPrefs.Save();

            exchangeMaxAniamtion.gotoAndPlay(1);

            //播放装备飞入动画
            yield return new WaitForSeconds(itemAnimationDelay); //2016.5.18

            // Stops at the shorter of the two arrays, so three items animate only three slots.
            for (int i = 0; i < exchangeItemsAnimation.Length && i < items.Length; i++)
            {
                Animation tmp = exchangeItemsAnimation[i];
                tmp.gameObject.SetActive(true);
                yield return new WaitForSeconds(itemIntervalDelay);//2016.5.18
            }
            exchange_desc_2.gameObject.SetActive(true);
        }

        #region exchange items culculate and aniamtion
        /// <summary>
        /// Hooked up in Refresh: when the exchange clip stops, it plays again from frame 40 rather
        /// than frame 1.
        /// </summary>
        void PlayExchangeItemAnimation(IGAFMovieClip mc)
        {
            exchangeMaxAniamtion.gotoAndPlay(40);
        }
        #endregion

        //click on exchangeview's item get item
        public void OnClickCreditItem(GameObject itemObj)
        {
            // Parses the slot name as an item id, zeroes the progress bars and raises
            // onCreditExchange. Any exception, whether from a non-numeric name or from a handler,
            // is caught and dropped.
            try
            {
                int id = int.Parse(itemObj.name.Trim());
                RefreshProgressBar(0, 0);
                onCreditExchange(id);
            }
            catch (Exception)
            {
            }
        }

        //点击展示ItemTip,TipButton可以自动计算显示的是第几个TipButton
        public void OnClickItemTip(GameObject itemObj, GameObject itemTip)
        {
            // Maps the tip button name to 1–3, with any other name staying 1, and passes it along
            // with the parsed item id. Unlike OnClickCreditItem, a non-numeric name throws here.
            int index = 1;
            int id = int.Parse(itemObj.name.Trim());
            string tipBtn = itemTip.name;
            switch (tipBtn)
            {
                case "TipBt1":
                    index = 1;
                    break;
                case "TipBt2":
                    index = 2;
                    break;
                case "TipBt3":
                    index = 3;
                    break;
                default:
                    break;
            }
            onClickItemTip(id, index);
        }

        #region itemTip data
        public void ShowItemTip(int index, string itemName, string themeName, List<string> scoreUp, int avatar_id)
        {
            // The tip is activated before SetAvatar and ShowArrow are called on it.
            itemTip.Set(itemName, themeName);
            itemTip.SetScoreUp(scoreUp);
            itemTip.gameObject.SetActive(true);
            itemTip.SetAvatar(avatar_id);
            itemTip.ShowArrow(index);
        }
        #endregion

        public void HideItemTip()
        {
            itemTip.gameObject.SetActive(false);
        }

        /// <summary>
        /// Switches back to start without touching the lights, updates the node fields and raises
        /// checkHasNewItem; it does nothing while start is already current.
        /// </summary>
        public void BackToBase()
        {
            if (currentNode == startGachaPanel)
            {
                return;
            }
            StartCoroutine(SwitchWindow(currentNode, startGachaPanel, null));
            lastNode = currentNode;
            currentNode = startGachaPanel;
            checkHasNewItem();
        }

        public void OnClickAnnouncementButton()
        {
            // Raises onSetAnnouncementPanel with the grid and template item for the handler to
            // fill, shows the panel, and keeps its "Scroll" child inactive until the end of the
            // frame through SetScrollActive.
            setAnnouncementPanel();
            SwitchTo(announcement);
            GameObject scroll = announcement.transform.FindChild("Scroll").gameObject;
            scroll.SetActive(false);
            StartCoroutine(SetScrollActive());
        }

        IEnumerator SetScrollActive()
        {
            yield return new WaitForEndOfFrame();
            announcement.transform.FindChild("Scroll").gameObject.SetActive(true);
        }

        /// <summary>
        /// Destroys the filled entries, so the next opening rebuilds the list from nothing.
        /// </summary>
        public void OnCloseAnnouncementButton()
        {
            NGUITools.DestroyChildren(announcementGrid.transform);
            BackToBase();
        }

        public void setAnnouncementPanel()
        {
            onSetAnnouncementPanel(announcementGrid, announcementItem);            
        }

        /// <summary>
        /// Turns off both lights, starts the animated switch and updates the node fields at once,
        /// so currentNode names the new panel while its Show trigger is still 0.2 s away.
        /// </summary>
        public void SwitchTo(GameObject newNode, Action showAction = null)
        {
            exchangeLight.SetActive(false);
            endLight.SetActive(false);
            StartCoroutine(SwitchWindow(currentNode, newNode, showAction));
            lastNode = currentNode;
            currentNode = newNode;
        }

        /// <summary>
        /// Fires Hide on the old panel, Show on the new one 0.2 s later, and runs showAction 0.1 s
        /// after that. Passing the same panel twice fires Hide and then Show on it.
        /// </summary>
        private IEnumerator SwitchWindow(GameObject oldNode, GameObject newNode, Action showAction)
        {
            TriggerAnimation(oldNode, ANIMATION_STATE_TRIGGER_HIDE);
            yield return new WaitForSeconds(0.2f);
            TriggerAnimation(newNode, ANIMATION_STATE_TRIGGER_SHOW);
            yield return new WaitForSeconds(0.1f);

            if (showAction != null)
            {
                showAction();
            }
        }

        /// <summary>
        /// Restores full scale and white color directly, without going through the Animator.
        /// </summary>
        private void ResetState(GameObject obj)
        {
            obj.transform.localScale = Vector3.one;

            UIWidget uiWidget = obj.GetComponent<UIWidget>();
            if (uiWidget)
            {
                uiWidget.color = Color.white;
            }
        }

        /// <summary>
        /// Objects without an Animator are neither activated nor animated. Both triggers are reset
        /// before the new one is set, so a trigger still pending from a quick earlier switch cannot
        /// fire afterwards.
        /// </summary>
        private void TriggerAnimation(GameObject obj, string trigger)
        {
            Animator animator = obj.GetComponent<Animator>();
            if (animator == null)
            {
                return;
            }
            obj.SetActive(true);
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
            animator.SetTrigger(trigger);
        }

        /// <summary>
        /// all_out true disables both draw buttons and the progress bar and shows the sold-out
        /// node; false restores them.
        /// </summary>
        public void SetSellUp(bool all_out)
        {
            currencyGachaBtn.isEnabled = !all_out;
            ticketGachaBtn.isEnabled = !all_out;
            progressBar.SetEnable(!all_out);
            sellUpNode.SetActive(all_out);
        }

        private IEnumerator DelaySwitchToStart(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            onCheckCreditExchange();
        }

        #region DestroyGAF
        /// <summary>
        /// DestroyImmediate removes the clip's object within this call rather than at the end of
        /// the frame.
        /// </summary>
        public void DeleteGAF(GAFMovieClip mc)
        {
            if (mc != null)
            {
                GameObject.DestroyImmediate(mc.gameObject);
                mc = null;
            }
        }

        private void DestroyAllGAF()
        {
            DeleteGAF(exchangeMaxAniamtion);
            DeleteGAF(gachaMC);
        }

        void OnDestroy()
        {
            ResourcesReloadManager.RemoveAllGafMovies(gameObject);
        }

        #endregion

        //clean by iteself
        public void Reset()
        {
            // Returns the star and stamp animators to 0 and destroys the shown avatar.
            flyStartAniamtor.SetInteger(STATE, 0);
            stampAnimator.SetInteger(STATE, 0);
            NGUITools.DestroyChildren(avatarContainer.transform);
        }

        /// <summary>
        /// The waits run in sequence, so each delay counts from the previous step. With a new item
        /// and a full set, the star fly starts at playStarFlyDelay, the avatar refresh comes
        /// playUpdateAvatarDelay later, the stamp playStampDelay after that, and onRefreshScoreUp
        /// after playScoreLevelUpDleay more. A false flag skips its step together with its delay.
        /// </summary>
        IEnumerator PlayAnimation()
        {
            if (isNewItem)
            {
                //播放特效需要时间执行
                yield return new WaitForSeconds(playStarFlyDelay);
                StartCoroutine(PlayStarFlying());
            }
            yield return new WaitForSeconds(playUpdateAvatarDelay);
            UpdateAvatarAni();

            if (isFullSet)
            {
                yield return new WaitForSeconds(playStampDelay);
                StartCoroutine(PlayStampAni());
            }
            yield return new WaitForSeconds(playScoreLevelUpDleay);
            onRefreshScoreUp();
        }

        //star fly
        IEnumerator PlayStarFlying()
        {
            // PlayStarFlying and PlayStampAni end without yielding, so each runs completely inside
            // StartCoroutine.
            audioService.Play(AudioId.GachaStar, true);
            flyStartAniamtor.SetInteger(STATE, 1);
            yield break;
        }

        //avatar's animation
        void UpdateAvatarAni()
        {
            onRefreshAvatar("combo");
        }

        //stamp animation
        IEnumerator PlayStampAni()
        {
            stampAnimator.SetInteger(STATE, 1);
            yield break;
        }

        /// <summary>
        /// Gives the instantiated prefab's FrameAnimation the layers built from items and miniID,
        /// then places it under parent at the origin with the given scale, named by its id. The
        /// background texture is loaded even when the prefab or animation is missing.
        /// </summary>
        void AddAvatarTo(int avatarID, List<int> items, IAvatarAnimation animation, Transform parent, Vector3 scale, int miniID)
        {
            GameObject preview = GetAvatarByID(avatarID);
            if (preview == null)
            {
                Log.Error("Gacha result UI avatar prefab null " + avatarID, string.Empty);
            }
            else if (animation == null)
            {
                Log.Error("Gacha result UI avatar animation null " + avatarID, string.Empty);
            }
            else
            {
                var frameAni = preview.GetComponent<FrameAnimation>();
                var ani = animation;
                var layers = ani.GetFrameAnimation(items, miniID);
                frameAni.SetAnimationLayer(layers, 70, true);

                preview.transform.SetParent(parent);
                preview.transform.localPosition = Vector3.zero;
                preview.transform.localScale = scale;
                preview.gameObject.SetActive(true);
                preview.name = avatarID + "";
            }

            // The background id is the last three digits, but at least 1: 2005 gives "AvatarBG/5",
            // and 3000 gives 0, raised to "AvatarBG/1".
            int id = Mathf.Max(1, avatarID % 1000);
            NGUITools.LoadNGUITexture("AvatarBG/" + id, bgTexture);
        }

        /// <summary>
        /// Each call creates a new instance; RefreshAvatar clears the container first, so only one
        /// is kept.
        /// </summary>
        GameObject GetAvatarByID(int id)
        {
            var obj = ResourcesEx.LoadResourcesOrLocal("Prefabs/Avatar/" + id) as GameObject;
            var avatar = (GameObject)GameObject.Instantiate(obj);
            return avatar;
        }

        public void RefreshAvatar(ICharacterInfo avatar, List<int> items, int miniID, IAvatarAnimation animation)
        {
            NGUITools.DestroyChildren(avatarContainer.transform);
            // Replaces the shown avatar with a fresh instance at double size in x and y.
            AddAvatarTo(avatar.id, items, animation, avatarContainer.transform, new Vector3(2f, 2f, 1f), miniID);
        }

        /// <summary>
        /// Reads entries 0, 1 and 2, so a shorter list throws.
        /// </summary>
        public void ResetScoreUpView(List<int> oldLevel)
        {
            normalScoreUp.Reset(oldLevel[0]);
            skillScoreUp.Reset(oldLevel[1]);
            chargeSpeedUp.Reset(oldLevel[2]);
        }

        //refroce all score vaules of type
        public void RefreshScoreUp(List<int> oldlevel, List<int> newLevel)
        {
            // Starts the count-up only if some kind rose: old [2,3,1] and new [2,4,1] give
            // maxDelta 1 and animate, while equal or lower levels leave the view unchanged.
            // newLevel needs at least as many entries as oldlevel.
            int maxDelta = 0;
            int index = -1;
            for (int i = 0; i < oldlevel.Count; i++)
            {
                int delta = newLevel[i] - oldlevel[i];
                if (delta > maxDelta)
                {
                    maxDelta = delta;
                    index++;
                }
            }
            if (maxDelta > 0)
            {
                StartCoroutine(DelayRefreshScoreUp(oldlevel, newLevel));
            }
        }

        /// <summary>
        /// The arguments are copied before oldScoreLevel is overwritten with newScoreLevel.
        /// oldlevel can be that same list, and without the copy it would change under the
        /// animation.
        /// </summary>
        IEnumerator DelayRefreshScoreUp(List<int> oldlevel, List<int> newLevel)
        {
            List<int> tmpOldLevel = new List<int>();
            tmpOldLevel.AddRange(oldlevel);
            List<int> tmpNewLevel = new List<int>();
            tmpNewLevel.AddRange(newLevel);
            oldScoreLevel.Clear();
            oldScoreLevel.AddRange(newScoreLevel);

            // Each count-up runs on its own GachaItemScoreUp, so OnCloseScoreUp's
            // StopAllCoroutines on the items stops it along with the pending LevelUpOver.
            normalScoreUp.StartCoroutine(DelayRefreshEvery(normalScoreUp, tmpOldLevel[0], tmpNewLevel[0]));
            skillScoreUp.StartCoroutine(DelayRefreshEvery(skillScoreUp, tmpOldLevel[1], tmpNewLevel[1]));
            chargeSpeedUp.StartCoroutine(DelayRefreshEvery(chargeSpeedUp, tmpOldLevel[2], tmpNewLevel[2]));
            yield break;
        }

        /// <summary>
        /// LevelUpOver is called only after AnimatorScoreUp has completed.
        /// </summary>
        IEnumerator DelayRefreshEvery(GachaItemScoreUp scoreUpItem, int start, int end)
        {
            yield return scoreUpItem.StartCoroutine(scoreUpItem.AnimatorScoreUp(start, end));
            scoreUpItem.LevelUpOver();
        }

        /// <summary>
        /// Sets the three items to oldScoreLevel before the panel is shown, waits 1 s after the
        /// switch, then starts PlayAnimation.
        /// </summary>
        private IEnumerator DelayRefreshAvatarItemScoeUI(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            ResetScoreUpView(oldScoreLevel);
            SwitchTo(avatarItemPanel);
            yield return new WaitForSeconds(1f);
            StartCoroutine(PlayAnimation());
        }

        /// <summary>
        /// Stores the flags PlayAnimation reads. The total label is the sum of the first three new
        /// levels, so [3,2,4] shows "9", and the score-up sprite is shown only for a new item.
        /// </summary>
        public void RefreshAvatarScorePanel(bool isNewItem, bool isNewAvatar, bool isDelayShowExchange, bool isFullset)
        {
            this.isNewItem = isNewItem;
            this.isNewAvatar = isNewAvatar;
            this.isFullSet = isFullset;
            this.isDelayShowExchange = isDelayShowExchange;
            totalScoreLabel.text = (newScoreLevel[0] + newScoreLevel[1] + newScoreLevel[2]) + "";
            if (isNewItem)
            {
                scoreUpSprite.SetActive(true);
            }
            else
            {
                scoreUpSprite.SetActive(false);
            }
        }

        /// <summary>
        /// Locks for 1.5 s, raises onCheckCreditExchange and clears the score-up animators and
        /// avatar.
        /// </summary>
        public void BackToStart()
        {
            NGUIMask.CurrentInstance.LockUI(1.5f);
            onCheckCreditExchange();
            Reset();
        }

        /// <summary>
        /// Locks for 1 s and opens the score-up panel with no extra delay.
        /// </summary>
        public void OnOpenScoreUp()
        {
            NGUIMask.CurrentInstance.LockUI(1f);

            StartCoroutine(DelayRefreshAvatarItemScoeUI(0f));
        }

        /// <summary>
        /// Acts only while avatarItemPanel is active. The count-ups are stopped before leaving, so
        /// no LevelUpOver runs afterwards.
        /// </summary>
        public void OnCloseScoreUp()
        {
            if (avatarItemPanel.activeSelf)
            {
                NGUIMask.CurrentInstance.LockUI(1f);
                normalScoreUp.StopAllCoroutines();
                chargeSpeedUp.StopAllCoroutines();
                skillScoreUp.StopAllCoroutines();
                BackToStart();
            }
        }

        private void PlayGachaOpenAudio()
        {
            audioService.Play(AudioId.GachaOpen, true);
        }

        /// <summary>
        /// Must be assigned before a draw starts, since Replay, RefreshGachaEnd, PlayStarFlying and
        /// PlayGachaOpenAudio call it without a null check.
        /// </summary>
        [HideInInspector]
        public IAudioService audioService {get;set;}
    }
}
