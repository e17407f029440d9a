/*
 * Drives one puzzle book screen: a run of catalog pages followed by picture pages, with page
 * navigation, completion display and the claiming of book and page rewards. InitPuzzleView must
 * run first, after totalPage and catalogPageNum are set. It stores the user, configs and
 * localization service that every later page render reads, then renders page 1. ShowPage switches
 * between the shared catalog node and the shared picture node, filling them through
 * ShowCatalogBase or ShowPics. Navigation and claim handlers pass through LockUI, which debounces
 * taps with a coroutine, and claims report back through onGetAward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using shaco;
using UnityEngine;
using Alsanor.Hex4;

public class PuzzleBook : MonoBehaviour
{
    public int bookIndex;
    public GameObject pageNode;   //一页图书需要显示的节点
    public GameObject preBt;
    public GameObject nextBt;
    public UIGrid catalogGrid;
    public GameObject catalogPref;
    public GameObject catalogNode;
    public GameObject pageClearNode;
    public UILabel bookTitle;
    public UILabel completeLabel;
    public UILabel cornerName;
    public UILabel cornerPicNum;
    public UISprite rewardIcon1;
    public UISprite rewardIcon2;
    public UISprite rewardIcon3;
    public UILabel rewardNum1;
    public UILabel rewardNum2;
    public UILabel rewardNum3;
    public GameObject hideNode;       // 角标上隐藏未完成的节点
    public GameObject picPref;      // 拼图预制物
    public UILabel levelLimit;      // 解锁等级
    
    [HideInInspector]
    public int pageId   // 领奖用到的ID 
    {
        // Picture-page number inside the book, e.g. bookIndex 3, catalogPageNum 1, currPageIndex 2
        // gives 31. On a catalog page the page offset is zero or negative. Page awards, new flags
        // and rewards use 2000 plus this value.
        get { return bookIndex * 10 + currPageIndex - catalogPageNum; }
    }
    
    private int currPageIndex;   // pageNode 的下标（1开始）
    private int maxPage;
    private IUser user;
    private ISettings settings;
    private IPuzzleMissionConfigList missionConfigList;
    //目录节点列表
    private List<PuzzleCatalog> catalogs;
    // 当前需要滚动的节点
    private GameObject currPageNode;

    [HideInInspector]
    public int totalPage;
    [HideInInspector]
    public int catalogPageNum;
    private Transform gridTrans;
    private ILocalizationService localizationService;
    private const string PIC_DIR = "Materials/puzzle/";
    public GameObject hasBookAwardNode;
    public GameObject noBookAwardNode;
    public GameObject hasPageAwardNode;
    public GameObject noPageAwardNode;
    public GameObject clearHideNode;
    public Animator bookClearAnimator;
    public GameObject bookClear;
    public Animator pageClearAnimator;
    public GameObject pageClear;
    private IRewardDic rewardDic;
    private int catalog_num; //原始配置里这本书的图片数量
    private bool _hasBookReward;
    private bool isPageClear;
    private bool _hasPageReward;
    public Action<bool> onGetAward;
    public UITexture picTexture;
    public PuzzlePic[] puzzlePicsGroup;
    private Transform cornerNameTrans;
   public GameObject catalogRewardNode;
   public GameObject shareGif1;
   public GameObject shareGif2;
    private List<PuzzlePic> puzzlePics;
    /// <summary>
    /// Cleared by LockUI and restored by DelayUnlockUI; while false, every debounced handler
    /// ignores taps.
    /// </summary>
    private bool _isAcceptInput = true;

    public void InitPuzzleView(IUser user, IPuzzleMissionConfigList missionConfigList, 
                               ILocalizationService _localizationService, IRewardDic rewardDic, ISettings settings)
    {
        this.settings = settings;
        catalogPref.SetActive(false);
        picPref.SetActive(false);
        // Number of picture pages. totalPage must exceed catalogPageNum, or the percentage
        // division below throws.
        this.catalog_num = this.totalPage - this.catalogPageNum;
        this.rewardDic = rewardDic;

        if (user.maxLevelIndex >= this.bookIndex * 60)
        {
            maxPage = 5;
        }
        else
        {
            maxPage = user.maxLevelIndex % 60 / 12 + 1;
        }
        pageNode.SetActive(false);
        catalogNode.SetActive(false);
        bookTitle.text = _localizationService.GetText("theme_name_" + bookIndex);
        int totalPuzzleNum = user.TotalPuzzlePicOfBook(bookIndex, 5);
        // Each picture page holds four pieces, so pieces*25/pages is the integer percentage: 5
        // pages and 10 pieces give 250/5 = 50%.
        completeLabel.text = totalPuzzleNum * 25 / this.catalog_num + "%";

        localizationService = _localizationService;
        if (gridTrans == null)
        {
            gridTrans = catalogGrid.transform;
        }
        this.user = user;
        this.missionConfigList = missionConfigList;
        // Page 1 is rendered only after user, missionConfigList and localizationService are
        // stored, because the page renderers read them.
        ShowPage(1);
        // The book is clear when every page has all four pieces. The claim button shows only if
        // the book award flag 1000+bookIndex is still held.
        bool isClear = totalPuzzleNum == this.catalog_num * 4;
        this.hasBookReward = isClear && user.HasPuzzleAward(1000 + bookIndex);
        SetBookReward();
        ShowClear(true, isClear);
        if (this.GMButtonShowAllPuzzle != null)
        {
            this.GMButtonShowAllPuzzle.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Shows the clear stamp for the book or for the current page. Both the effect and the stamp
    /// are hidden first, so a page that is not clear ends with neither shown.
    /// </summary>
    private void ShowClear(bool isBook, bool isClear)
    {
        Animator clearAnimator = isBook ? bookClearAnimator : pageClearAnimator;
        GameObject clearNode = isBook ? bookClear : pageClear;
        clearAnimator.gameObject.SetActive(false);
        clearNode.SetActive(false);
        if(!isClear)
        {
            return;
        }
        // New-clear flag keys are 1000+bookIndex for the book and 2000+pageId for the page, the
        // same numbers used for the award flags.
        int value = isBook ? bookIndex + 1000 : pageId + 2000;
        bool hasNew = user.HasPuzzleNew(value);
        // On the first view after clearing, the effect plays after a delay and is swapped for the
        // static stamp 0.8 s later. The flag is then dropped, so later visits show the stamp at
        // once.
        if (hasNew)
        {
            Action showClearEffect = () =>
            {    
                 clearAnimator.gameObject.SetActive(true);
                 clearAnimator.enabled = true;
            };
            
            Action showClearNode = () =>
            {    
                clearNode.SetActive(true);
                clearAnimator.gameObject.SetActive(false);
            };
            
            float delay = isBook ? 0.8f : 0.1f;
            Loom.QueueOnMainThread(showClearEffect, delay); 
            Loom.QueueOnMainThread(showClearNode, delay + 0.8f);
            user.RemovePuzzleNew(value);
        }
        else
        {
            clearNode.SetActive(true); 
        }
    }
    
    //点下一页
    public void ShowNextPage()
    {
        // Debounced: a tap inside the lock window is dropped even when another page exists.
        if (!LockUI()) return;
        if(currPageIndex < totalPage)
        {
            ShowPage(currPageIndex + 1);
        }
    }

    //点击上一页
    public void ShowPrePage()
    {
        if (!LockUI()) return;
        if (currPageIndex > 1)
        {
            ShowPage(currPageIndex - 1);
        }
    }
    
    //点击目录
    public void OnCatalogClick(PuzzleCatalog catalog)
    {
        // A catalog entry's pageIndex is 1-based among picture pages, so it is shifted past the
        // catalog pages. This path has no debounce.
        int showPageIndex = catalogPageNum + catalog.pageIndex;
        if (showPageIndex <= totalPage)
        {
            ShowPage(showPageIndex);
        }
    }

    //展示某一页
    private void ShowPage(int page)
    {
        // Pages 1..catalogPageNum all reuse catalogNode and later pages reuse pageNode. The
        // previous node is hidden before the new one is filled.
        currPageIndex = page;
        if(currPageNode != null)
        {
            currPageNode.SetActive(false);
        }
        if(catalogPageNum >= page)
        {
            currPageNode = catalogNode;
            ShowCatalogBase();
        }
        else
        {
            currPageNode = pageNode;
            ShowPics();
        }
        currPageNode.SetActive(true);
        // The arrows hide at the first and last page, matching the bounds checked in ShowNextPage
        // and ShowPrePage.
        nextBt.SetActive(currPageIndex < totalPage);
        preBt.SetActive(currPageIndex > 1);
        DefaultButton.audioService.Play(AudioId.MailBoxOpen);
    }

    //展示目录
    private void ShowCatalogBase()
    {
        // Five catalog entries are cloned from the hidden prefab on first use only and kept for
        // later calls. A clone without PuzzleCatalog is destroyed, which leaves fewer entries.
        if (catalogs == null)
        {
            catalogs = new List<PuzzleCatalog>();

            int i;
            for (i = 1; i <= 5; i++)
            {
                GameObject go = Instantiate(catalogPref) as GameObject;
                if(go != null)
                {
                    PuzzleCatalog catalog = go.GetComponent<PuzzleCatalog>();
                    if(catalog != null)
                    {
                        go.name = i.ToString();
                        Transform trans = go.transform;
                        trans.parent = gridTrans;
                        trans.localScale = Vector3.one;
                        catalog.pageIndex = i;
                        go.SetActive(true);
                        catalogs.Add(catalog);
                    }
                    else
                    {
                        Destroy(go);
                    }
                }
            }
            catalogGrid.repositionNow = true;
        }

        //隐藏多出来的，添加数据
        int litleBook = 0;
        int totalPuzzleNum = 0;
        IPuzzleMissionConfig config = null;
        int id = 0;
        foreach (PuzzleCatalog catalog in catalogs)
        {
            if (litleBook >= this.catalog_num)
            {
                catalog.gameObject.SetActive(false);
            }
            else
            {
                // The page id combines book and page, e.g. book 3 page 2 gives 32, and the mission
                // of its first piece is 321.
                id = bookIndex * 10 + catalog.pageIndex;
                totalPuzzleNum = user.TotalPuzzlePicOfPage(id);
                config = missionConfigList.GetPuzzleMission(id * 10 + 1);
                //解锁等级条件
                bool isLock1 = user.maxLevelIndex + 1 < config.minLevel && bookIndex < 50 || config.minLevel > settings.maxLevel;
                // Passed as the entry's new badge: the page has a new flag and at least one piece.
                bool isLock2 = user.HasNewOfPage(id) && totalPuzzleNum > 0;
                catalog.SetCurrLevel(isLock1, config, bookIndex, localizationService, isLock2);
                catalog.SetGoal(totalPuzzleNum);
                
                catalog.gameObject.SetActive(true);
            }
            litleBook++;
        }
    }
    
    /// <summary>
    /// Books above 50 show no book reward. Other books show up to two items, 1001+bookIndex*10 and
    /// 1002+bookIndex*10. The second moves into slot one when the first is missing, so a single
    /// reward leaves no gap.
    /// </summary>
    private void SetBookReward()
    {
        if (bookIndex > 50)
        {
            catalogRewardNode.SetActive(false);
            return;
        }
        catalogRewardNode.SetActive(true);
        IReward reward = rewardDic.GetItemByID(1001 + bookIndex * 10);
        IReward reward2 = rewardDic.GetItemByID(1002 + bookIndex * 10);
        if (reward == null)
        {
            reward = reward2;
            reward2 = null;
        }
        if (reward != null)
        {
            rewardIcon1.spriteName = reward.icon;
            rewardNum1.text = "x" + reward.num; 
        }
        if (reward2 != null)
        {
            rewardIcon2.spriteName = reward2.icon;
            rewardNum2.text = "x" + reward2.num;    
        }
        rewardIcon1.gameObject.SetActive(reward != null);
        rewardNum1.gameObject.SetActive(reward != null);
        rewardIcon2.gameObject.SetActive(reward2 != null);
        rewardNum2.gameObject.SetActive(reward2 != null);
    }
    
    /// <summary>
    /// Slot three shows page reward 2000+pageId. When no reward exists, the icon and number keep
    /// whatever they last held.
    /// </summary>
    private void SetPageReward()
    {
        IReward reward = rewardDic.GetItemByID(2000 + pageId);
        if (reward != null)
        {
            rewardIcon3.spriteName = reward.icon;
            rewardNum3.text = "x" + reward.num;  
        }
    }

    //初始化小图节点
    private void InitPics()
    {
        // Copies the inspector array once; later calls reuse the list.
        if(puzzlePics != null)
        {
            return;
        }
        if (puzzlePicsGroup != null)
        {
            this.puzzlePics = new List<PuzzlePic>(puzzlePicsGroup);
        }
    }
    
    public void OnClose()
    {
        picTexture.gameObject.SetActive(false);
    }
    
    //展示拼图
    private void ShowPics()
    {
        if(cornerNameTrans == null)
        {
            cornerNameTrans = cornerName.gameObject.transform;
        }
        InitPics();
        // 1-based picture page number, e.g. page 3 with one catalog page is picture page 2.
        int tempCurrPageIndex = currPageIndex - catalogPageNum;
        picTexture.gameObject.SetActive(true);
        // Base id is bookIndex*100 + page*10, e.g. book 3 page 2 gives 320. That gives texture
        // path Materials/puzzle/320 and first mission 321.
        int picId = bookIndex * 100 + tempCurrPageIndex * 10;
        picTexture.mainTexture = ResourcesEx.LoadResourcesOrLocal<Texture>(PIC_DIR + picId);
        IPuzzleMissionConfig config = missionConfigList.GetPuzzleMission(picId + 1);

        int maxActLevelIndex = ModelInstance.Instance.acitivtyConfigService.GetMaxShowLevelIndex();
        // A true value here leaves the page unlocked. It is true when no activity level is
        // reported (below zero) or when that level reaches the page's maxLevel. It is forced true
        // when the current activity map data has ShouldHidePuzzle false.
        bool shouldHidePuzzle = maxActLevelIndex < 0 || maxActLevelIndex >= config.maxLevel;
        ActivityConfig.ActivityMapData actMapData = ModelInstance.Instance.acitivtyConfigService.GetCurrentActivityMapData();
        if (actMapData != null && !actMapData.ShouldHidePuzzle)
        {
            shouldHidePuzzle = true;
        }
        // Locked when short of minLevel in a book below 50, when maxLevel is zero, or when the
        // activity check above is false.
        bool isLock = user.maxLevelIndex + 1 < config.minLevel && bookIndex < 50 || config.maxLevel == 0 || !shouldHidePuzzle;
        //角落文字
        if (isLock && bookIndex < 50)
        {
            cornerName.text = "????";
            // The masked name sits 65 units right of the real name's x of 0.
            cornerNameTrans.localPosition = new Vector3(65, 680);
        }
        else
        {
            string key =string.Format("mapcorner{0}_{1}", bookIndex, tempCurrPageIndex);
            cornerName.text = localizationService.GetText(key);
            cornerNameTrans.localPosition = new Vector3(0, 680);
        }
        // The content cover node shows except on a masked page in a book below 50.
        hideNode.SetActive(!(isLock && bookIndex < 50));
        //小图
        int totalPicNum = user.TotalPuzzlePicOfPage(bookIndex * 10 + tempCurrPageIndex);
        // A page is clear with all four pieces.
        isPageClear = totalPicNum == 4;
        pageClearNode.SetActive(isPageClear);
        clearHideNode.SetActive(!isPageClear);
        cornerPicNum.text = totalPicNum.ToString();

        // Each piece reports whether it changed the user's new-piece flags. The results are OR-ed
        // so PlayerPrefs are saved once per page.
        bool isSaveUser = false;
        for(int i = 0;  i < puzzlePics.Count; i++)
        {
            // Piece ids run from base+1 to base+count, e.g. 321 to 324.
            picId = bookIndex * 100 + tempCurrPageIndex * 10 + i + 1;
            config = missionConfigList.GetPuzzleMission(picId);
                
            isSaveUser |= puzzlePics[i].SetPic(config, picId, user.IsGetPuzzlePic(bookIndex, tempCurrPageIndex, i + 1), isLock, localizationService, user, settings, bookIndex);
        }
        if (isSaveUser)
        {
            user.SavePlayerPrefs();
        }
        // config now holds the last piece's mission, so the level-limit text comes from that
        // piece. Event levels use a text key built from both levels; other levels fill a shared
        // template.
        if(config != null)
        {
            if(LevelType.IsEventLevel(config.minLevel))
            {
                levelLimit.text = localizationService.GetText(string.Format("event_puzzle_limit_{0}_{1}", config.minLevel, config.maxLevel));
            }
            else
            {
                levelLimit.text = localizationService.GetText("puzzle_mission_ui_lvl_limit", config.minLevel, config.maxLevel);
            }
        }
        //奖励
        this.hasPageReward = isPageClear && user.HasPuzzleAward(2000 + pageId);
        noPageAwardNode.SetActive(isPageClear && !hasPageReward);
        SetPageReward();
        ShowClear(false, isPageClear);
        UpdateShareGift();
    }

    /// <summary>
    /// 分享隐藏
    /// </summary>
    public void ShareHide(bool hide)
    {
        // Does nothing until the first picture page has built the piece list.
        if(puzzlePics == null)
        {
            return;
        }
        for(int i = 0, count = puzzlePics.Count; i < count; i++)
        {
            puzzlePics[i].ShareHide(hide);
        }
    }

    public void UpdateShareGift()
    {
        // Share gift markers show until the current pageId is marked shared. Before InitPuzzleView
        // sets user, they stay hidden.
        bool show = user != null && !user.IsPageShare(pageId);
        shareGif1.SetActive(show);
        shareGif2.SetActive(show);
    }

    /// <summary>
    /// 是否有书奖励
    /// </summary>
    private bool hasBookReward
    {
        get { return _hasBookReward; }
        // Setting the flag also toggles the claim and no-claim nodes, so the flag and the UI stay
        // in step.
        set
        {
            _hasBookReward = value;
            this.hasBookAwardNode.SetActive(value);
            noBookAwardNode.SetActive(!value);
        }
    }

    private bool hasPageReward
    {
        get { return _hasPageReward; }
        // Only the claim node follows this flag; callers set noPageAwardNode themselves.
        set
        {
            _hasPageReward = value;
            hasPageAwardNode.SetActive(value);
        }
    }
    
    public void GetPageAward()
    {
        if (!LockUI()) return;
        if (hasPageReward)
        {
            // The flag is cleared before mailing, so a repeat tap after the lock window finds
            // nothing to claim.
            hasPageReward = false;
            noPageAwardNode.SetActive(isPageClear);
            //失败可能需要多次添加，简单起见，就先添加到本地，不实际发奖励了
            user.AddLocalMail("puzzle_" + (2000 + pageId));
            user.RemovePuzzleAward(2000 + pageId);
            // onGetAward receives false for a page claim and true for a book claim.
            if (onGetAward != null)
            {
                onGetAward(false);
            }
        }
    }
    
    public void GetBookAward()
    {
        if (!LockUI()) return;
        if (hasBookReward)
        {
            // Both reward ids get a mail whether or not rewardDic has them, and the flag removed
            // is 1000+bookIndex.
            hasBookReward = false;
            //失败可能需要多次添加，简单起见，就先添加到本地，不实际发奖励了
            user.AddLocalMail("puzzle_" + (1001 + bookIndex * 10));
            user.AddLocalMail("puzzle_" + (1002 + bookIndex * 10));
            user.RemovePuzzleAward(1000 + bookIndex);
            if (onGetAward != null)
            {
                onGetAward(true);
            }
        }
    }
    public UIButton GMButtonShowAllPuzzle ;
    public void GMOnClickShowAllPuzzle()
    {
    }

    /// <summary>
    /// Debounce: returns true once, then blocks further calls for delayTime seconds. On an inactive
    /// object it reopens input and returns false without starting the coroutine, because Unity
    /// cannot start coroutines there.
    /// </summary>
    protected bool LockUI(float delayTime = 0.5f)
    {
        if (!gameObject.activeInHierarchy)
        {
            _isAcceptInput = true;
            return false;
        }
        if (_isAcceptInput)
        {
            _isAcceptInput = false;
            StartCoroutine(DelayUnlockUI(delayTime));
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Reopens input once the lock time has passed.
    /// </summary>
    private IEnumerator DelayUnlockUI(float lockTime)
    {
        yield return new WaitForSeconds(lockTime);
        _isAcceptInput = true;

    }
}
