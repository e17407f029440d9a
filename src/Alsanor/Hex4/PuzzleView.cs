/*
 * Drives a puzzle album screen: a shelf of book prefabs shown four per page under a normal tab and
 * an event tab, an opened book, a single-picture detail panel, and screenshot sharing. LoadBooks
 * builds currentBooks, the prefab arrays and bookCovers, which ShowBooks, RefreshBookCover and
 * RefreshBookPageIndex all read. SetEvent runs LoadBooks when normalBooks is empty. InitPuzzleView
 * stores the user and config services, refreshes the covers and picks the opening shelf page.
 * Panels change through SwitchTo and SwitchWindow, which fire Hide and Show animator triggers and
 * deactivate the old panel after a delay. Shares capture a screen region to a PNG file and hand
 * its path to the subscribed handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using shaco;
using strange.extensions.signal.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class PuzzleView : WireableView, IPuzzleView
    {
        /// <summary>
        /// Resources folder prefix; ShowPicDetail appends the numeric picture id to it to load the
        /// detail texture.
        /// </summary>
        private const string PIC_DIR = "Materials/puzzle/";
        public GameObject baseNode;
        public PuzzleBook puzzleBook;
        public GameObject detailNode;
        public UITexture detailPic;
        public UILabel detailLabel;
        public GameObject detailPreBt;
        public GameObject detailNextBt;
        /// <summary>
        /// Indexed by bookIndex - 1 in OpenBook, together with totalPages, so element 0 belongs to
        /// normal book 1.
        /// </summary>
        public int[] catalogPageNums;
        public int[] totalPages;
        public GameObject tabOff1;
        public GameObject tabOff2;
        public GameObject tabOn1;
        public GameObject tabOn2;
        public GameObject[] normalBooks;
        public GameObject[] eventBooks;
        public GameObject arrowLeft;
        public GameObject arrowRight;
        public GameObject eventOpenTip;
        /// <summary>
        /// Every event book gets this catalog page count; only its total page count comes per book
        /// from eventTotalPages, indexed by EVENT_BOOK_UP_LIMIT - bookIndex (book 99 → 0, book 98 →
        /// 1).
        /// </summary>
        public int eventCatalogPageNums;
        public int[] eventTotalPages;
        /// <summary>
        /// Panel last passed to SwitchTo; Refresh clears it so the next switch has nothing to hide.
        /// </summary>
        private GameObject currentNode;
        private IUser user;
        /// <summary>
        /// Shelf page last shown by ShowBooks; the arrow clicks step one page from it.
        /// </summary>
        private int bookNodeIndex;//从0开始
        private int eventLevel;//解锁eventmap的关卡号
        private bool isEventOn;//event是否开启
        /// <summary>
        /// Maps a minimum user.maxLevelIndex to a normal shelf page. RefreshBookPageIndex keeps the
        /// page of the last key reached in enumeration order, so with the keys in the order
        /// written, maxLevelIndex 300 gives page 1 and 100 gives page 0.
        /// </summary>
        private readonly Dictionary<int, int> Page_Index_Limit = new Dictionary<int, int>() { { 0, 0 }, { 240, 1 } };
        private IPuzzleMissionConfigList missionConfigList;
        private List<int> picList;
        /// <summary>
        /// 1-based position in picList of the picture in the detail panel; the next and previous
        /// buttons keep it within 1..picList.Count.
        /// </summary>
        private int picIndex;
        const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
        const string ANIMATION_STATE_TRIGGER_SHOW = "Show";
        private IRewardDic rewardDic;
        public GameObject[] bookPos;//书和位置
        private int totalNormalBooks;
        private int totalEventBooks;
        public PuzzleBookCover[] bookCovers;
        /// <summary>
        /// Four slots of instantiated shelf books; ShowBooks destroys every slot before
        /// InstanceBooks refills them for the new page.
        /// </summary>
        public GameObject[] currentBooks;//正在显示的书
        private readonly int BOOK_COUNT_PER_PAGE = 4;
        /// <summary>
        /// Book indexes up to this value count as normal books and anything above as event books,
        /// in OpenBook and RefreshBookPageIndex alike.
        /// </summary>
        private readonly int NORMAL_BOOK_UP_LIMIT = 50;//普通动物book上限---动物世界0-50
        /// <summary>
        /// Event pages and eventTotalPages count down from this index, so the highest event book
        /// comes first.
        /// </summary>
        private readonly int EVENT_BOOK_UP_LIMIT = 99;//节日类book上限---节日99
        private ISettings settings;
        /// <summary>
        /// Tab that SetEventTab last showed; the arrow clicks page within it.
        /// </summary>
        public bool _isEvent = false;

        public PuzzleView()
        {
        }

        void Start()
        {
            // Runs the hide sequence on the detail panel so the screen opens without it: Hide
            // trigger, then deactivation 0.8 seconds later.
            StartCoroutine(SwitchWindow(detailNode, null));
        }


        /// <summary>
        /// The public events below combine into these private delegates, so the view can invoke
        /// them directly and hand getAwardHandler on to puzzleBook.
        /// </summary>
        private event Action<bool> getAwardHandler;
        public event Action<bool> onGetAward
        {
            add { getAwardHandler = (Action<bool>)Delegate.Combine(getAwardHandler, value); }
            remove { getAwardHandler = (Action<bool>)Delegate.Remove(getAwardHandler, value); }
        }
        private event Action closeHandler;
        public event Action onClose
        {
            add { closeHandler = (Action)Delegate.Combine(closeHandler, value); }
            remove { closeHandler = (Action)Delegate.Remove(closeHandler, value); }
        }
        private event Action shareHandler;
        public event Action onShare
        {
            add { shareHandler = (Action)Delegate.Combine(shareHandler, value); }
            remove { shareHandler = (Action)Delegate.Remove(shareHandler, value); }
        }
        private event Action<string, string, int> snsShareHandler;
        public event Action<string, string, int> onSNSShare
        {
            add { snsShareHandler = (Action<string, string, int>)Delegate.Combine(snsShareHandler, value); }
            remove { snsShareHandler = (Action<string, string, int>)Delegate.Remove(snsShareHandler, value); }
        }
        public ILocalizationService localizationService { get; set; }

        public void CloseClicked()
        {
            // When LockUI returns false the click is dropped.
            if (!LockUI(1f))
                return;
            // The close subscribers run after a 0.2 second delay through DelayInvoke.
            if (closeHandler != null)
                StartCoroutine(DelayInvoke(closeHandler, 0.2f));
        }

        /// <summary>
        /// PlayerPrefs key read by RefreshBookPageIndex to tell whether the last played level was
        /// an event level.
        /// </summary>
        public static readonly string LASTPLAYLEVEL = "LastPlayLevel4Puzzle";

        public void SetEvent(bool isEventOn, int eventLevel, bool isOnEventMap)
        {
            this.eventLevel = eventLevel;
            this.isEventOn = isEventOn;
            eventOpenTip.SetActive(isEventOn);
            // An empty normalBooks marks a view whose books have not been loaded yet, so LoadBooks
            // runs only on the first call.
            if (normalBooks.Length == 0)
            {
                LoadBooks();
            }
            // Always opens page 0, on the event tab when the caller is on the event map.
            ShowBooks(0, isOnEventMap ? true : false);

        }

        /// <summary>
        /// The event tab shows tabOff1 and tabOn2, the normal tab tabOn1 and tabOff2, and the
        /// choice is stored for the arrow clicks.
        /// </summary>
        private void SetEventTab(bool isOn)
        {
            tabOff1.SetActive(isOn);
            tabOff2.SetActive(!isOn);
            tabOn1.SetActive(!isOn);
            tabOn2.SetActive(isOn);
            _isEvent = isOn;
        }

        /// <summary>
        /// 点击切换event标签
        /// </summary>
        public void OnEventTabClick()
        {
            // The click sound plays only when an audio service is set.
            if (DefaultButton.audioService != null)
                DefaultButton.audioService.Play(AudioId.MailBoxOpen, true);
            ShowBooks(0, true);
        }
        /// <summary>
        /// 点击切换Normal标签
        /// </summary>
        public void OnNormalTabClick()
        {
            if (DefaultButton.audioService != null)
                DefaultButton.audioService.Play(AudioId.MailBoxOpen, true);
            ShowBooks(0, false);
        }
        /// <summary>
        /// 点击左箭头
        /// </summary>
        public void LeftArrowClick()
        {
            if (!LockUI(0.8f))
            {
                return;
            }
            ShowBooks(bookNodeIndex - 1, _isEvent);
        }
        /// <summary>
        /// 点击右箭头
        /// </summary>
        public void RightArrowClick()
        {
            if (!LockUI(0.8f))
            {
                return;
            }
            ShowBooks(bookNodeIndex + 1, _isEvent);
        }
        /// <summary>
        /// 显示page页数的书
        /// </summary>
        public void ShowBooks(int page, bool isEventTab)
        {
            // Out-of-range pages return before anything changes, so an arrow pressed on the first
            // or last page does nothing.
            if (page < 0)
                return;
            // Page count rounds up: 10 books at four per page give 3 pages, so valid pages are 0
            // to 2.
            int totalPage = !isEventTab
                ? (int)Math.Ceiling(normalBooks.Length / (double)BOOK_COUNT_PER_PAGE)
                : (int)Math.Ceiling(eventBooks.Length / (double)BOOK_COUNT_PER_PAGE);

            if (page >= totalPage)
                return;

            if (isEventTab)//event tab
            {
                // Both tabs clear the same four slots before instantiating, so switching tabs
                // never leaves books from the other tab.
                for (int i = 0; i < BOOK_COUNT_PER_PAGE; i++)
                {
                    Destroy(currentBooks[i]);
                }
                InstanceBooks(page, isEventTab);

            }
            else//normal tab
            {
                for (int i = 0; i < BOOK_COUNT_PER_PAGE; i++)
                {
                    Destroy(currentBooks[i]);
                }
                InstanceBooks(page, isEventTab);
            }
            // The left arrow shows from page 1 on, the right arrow on every page but the last.
            arrowLeft.SetActive(page > 0);
            arrowRight.SetActive(page < totalPage - 1);
            SetEventTab(isEventTab);
            // Stored only after a successful draw, so the arrows step from the page actually
            // shown.
            bookNodeIndex = page;
        }

        /// <summary>
        /// 加载书，第一次加载
        /// </summary>
        private void LoadBooks()
        {
            // Prefab counts come from the theme level list; prefabs are loaded as NormalBook1..N
            // and EventBook1..N.
            currentBooks = new GameObject[BOOK_COUNT_PER_PAGE];
            totalNormalBooks = ModelInstance.Instance.themeLevelList.GetTotalNormalBooks();
            totalEventBooks = ModelInstance.Instance.themeLevelList.GetTotalEventBooks();
            normalBooks = new GameObject[totalNormalBooks];
            eventBooks = new GameObject[totalEventBooks];
            // Covers are laid out normal first, then event at offset totalNormalBooks: with 12
            // normal and 3 event books, indexes 12 to 14 hold the event covers.
            bookCovers = new PuzzleBookCover[totalEventBooks + totalNormalBooks];
            for (int i = 0; i < totalNormalBooks; i++)
            {
                normalBooks[i] = ResourcesEx.LoadResourcesOrLocal("Prefabs/UI/NGUI/Books/NormalBooks/NormalBook" + (i + 1)) as GameObject;
            }

            for (int i = 0; i < totalEventBooks; i++)
            {
                eventBooks[i] = ResourcesEx.LoadResourcesOrLocal("Prefabs/UI/NGUI/Books/EventBooks/EventBook" + (i + 1)) as GameObject;

            }

            for (int i = 0; i < totalEventBooks + totalNormalBooks; i++)
            {
                if (i < totalNormalBooks)
                    bookCovers[i] = normalBooks[i].GetComponent<PuzzleBookCover>();
                else
                    bookCovers[i] = eventBooks[i - totalNormalBooks].GetComponent<PuzzleBookCover>();
            }
        }
        /// <summary>
        /// 实例化书
        /// </summary>
        /// <param name="page">第几页</param>
        /// <param name="isEventTab">是否event标签</param>
        private void InstanceBooks(int page, bool isEventTab)
        {
            if (isEventTab)
            {
                // A page is full when the integer division count / 4 is greater than page;
                // otherwise only count % 4 books are placed. With 10 books, page 2 gets 10 % 4 = 2
                // books, from prefab indexes 8 and 9, and slots 2 and 3 stay empty.
                if (eventBooks.Length / 4 > page)
                {
                    for (int i = 0; i < BOOK_COUNT_PER_PAGE; i++)
                    {
                        currentBooks[i] = Instantiate(eventBooks[i + page * BOOK_COUNT_PER_PAGE]);
                        // Each copy is parented under its bookPos slot, with local position and
                        // scale reset so it sits on the slot.
                        currentBooks[i].transform.SetParent(bookPos[i].transform);
                        currentBooks[i].transform.localPosition = Vector3.zero;
                        currentBooks[i].transform.localScale = new Vector3(1, 1, 1);
                    }
                }
                else
                {
                    for (int i = 0; i < eventBooks.Length % 4; i++)
                    {
                        currentBooks[i] = Instantiate(eventBooks[i + page * BOOK_COUNT_PER_PAGE]);
                        currentBooks[i].transform.SetParent(bookPos[i].transform);
                        currentBooks[i].transform.localPosition = Vector3.zero;
                        currentBooks[i].transform.localScale = new Vector3(1, 1, 1);
                    }
                }
            }
            else
            {
                if (normalBooks.Length / 4 > page)
                {
                    for (int i = 0; i < BOOK_COUNT_PER_PAGE; i++)
                    {
                        currentBooks[i] = Instantiate(normalBooks[i + page * BOOK_COUNT_PER_PAGE]);
                        currentBooks[i].transform.SetParent(bookPos[i].transform);
                        currentBooks[i].transform.localPosition = Vector3.zero;
                        currentBooks[i].transform.localScale = new Vector3(1, 1, 1);
                    }
                }
                else
                {
                    for (int i = 0; i < normalBooks.Length % 4; i++)
                    {
                        currentBooks[i] = Instantiate(normalBooks[i + page * BOOK_COUNT_PER_PAGE]);
                        currentBooks[i].transform.SetParent(bookPos[i].transform);
                        currentBooks[i].transform.localPosition = Vector3.zero;
                        currentBooks[i].transform.localScale = new Vector3(1, 1, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Needs bookCovers already filled by LoadBooks, since both refresh steps walk that array.
        /// </summary>
        public void InitPuzzleView(IUser user, IPuzzleMissionConfigList missionConfigList, IRewardDic rewardDic, ISettings settings, IUIFlow uiFlow,IActivityConfig activityConfig)
        {
            this.settings = settings;
            this.rewardDic = rewardDic;
            this.user = user;
            this.missionConfigList = missionConfigList;

            RefreshBookCover();
            RefreshBookPageIndex(uiFlow,activityConfig);
        }
        //刷新书的开放页
        private void RefreshBookPageIndex(IUIFlow uiFlow,IActivityConfig activityConfig)
        {
            // -1 means no page found; the first cover in bookCovers order that has new content
            // decides each tab's page.
            int normalIndex = -1;
            int eventIndex = -1;

            for (int i = 0; i < bookCovers.Length; i++)
            {
                PuzzleBookCover bookCover = bookCovers[i];
                if (bookCover.bookIndex <= NORMAL_BOOK_UP_LIMIT)
                {
                    if (user.HasNewOfBook(bookCover.bookIndex) && normalIndex < 0)
                    {
                        // Normal pages count up from book 1: book 6 gives (6 - 1) / 4 = page 1.
                        normalIndex = (bookCover.bookIndex - 1) / BOOK_COUNT_PER_PAGE;
                    }
                }
                else
                {
                    if (user.HasNewOfBook(bookCover.bookIndex) && eventIndex < 0)
                    {
                        // Event pages count down from book 99: book 99 gives page 0, book 94 gives
                        // (99 - 94) / 4 = page 1.
                        eventIndex = (EVENT_BOOK_UP_LIMIT - bookCover.bookIndex) / BOOK_COUNT_PER_PAGE;
                    }
                }
            }
            // On the event world map the event page comes from the active map instead: eventMapId
            // 92 gives (100 - 92) / 4 - 1 = page 1. When eventMapId is above 96 the result is
            // negative and the fallback below is used.
            if (uiFlow.screenStack.Contains("EventWorldMap"))
            {
                eventIndex = (100 - activityConfig.eventMapId) / BOOK_COUNT_PER_PAGE - 1;

            }

            // Order of choice: a normal book with new content, then the event page, then the page
            // taken from the last played level.
            if (normalIndex >= 0)
                ShowBooks(normalIndex, false);
            else if (eventIndex >= 0)
                ShowBooks(eventIndex, true);
            else
            {
                int page = PlayerPrefs.GetInt(LASTPLAYLEVEL, 0);

                // A last played event level opens the event tab at page 0; any other value picks a
                // normal page from Page_Index_Limit.
                if (LevelType.IsEventLevel(page))
                {
                    ShowBooks(0, true);
                }
                else
                {
                    int page1 = 0;
                    foreach (var item in Page_Index_Limit.Keys)
                    {
                        if (user.maxLevelIndex >= item)
                            page1 = Page_Index_Limit[item];
                    }
                    ShowBooks(page1, false);
                }
            }
        }

        /// <summary>
        /// For each cover, counts the user's pictures in that book through
        /// TotalPuzzlePicOfBook(bookIndex, 5) and sets a goal of 20. The new and share-award marks
        /// show only when that count is above zero, and a book without a theme entry counts as
        /// visible. Null covers are logged and skipped.
        /// </summary>
        private void RefreshBookCover()
        {
            for (int i = 0; i < bookCovers.Length; i++)
            {
                PuzzleBookCover book = bookCovers[i];
                if (null == book)
                {
                    Debug.LogError("RefreshBookCover book is null ,index is " + i);
                    continue;
                }

                int totalPuzzlePic = user.TotalPuzzlePicOfBook(book.bookIndex, 5);
                IThemeLevel theme = ModelInstance.Instance.themeLevelList.getThemeByID(book.bookIndex);
                bool isVisible = (theme==null)?true:theme.isVisible;
                book.SetCurrLevel(user.maxLevelIndex, user.HasNewOfBook(book.bookIndex) && totalPuzzlePic > 0, user.HasBookSharePuzzleAward(book.bookIndex) && totalPuzzlePic > 0, isVisible);
                book.SetGoal(totalPuzzlePic, 20);
            }
        }

        /// <summary>
        /// Clearing currentNode first makes SwitchTo only show baseNode, with no Hide step.
        /// </summary>
        public override void Refresh()
        {
            currentNode = null;
            SwitchTo(baseNode);
        }

        public void OpenBook(PuzzleBookCover book)
        {
            if (!LockUI(1.0f))
                return;
            DefaultButton.audioService.Play(AudioId.MailBoxOpen, true);
            // The delegate is assigned as it stands now, and delegates are immutable, so handlers
            // added to onGetAward later reach puzzleBook only on the next OpenBook.
            puzzleBook.onGetAward = getAwardHandler;
            puzzleBook.bookIndex = book.bookIndex;
            // Event books share eventCatalogPageNums and take their page total from
            // eventTotalPages[99 - bookIndex]. Normal books index both arrays by bookIndex - 1.
            if (book.bookIndex > NORMAL_BOOK_UP_LIMIT)
            {
                puzzleBook.catalogPageNum = eventCatalogPageNums;
                puzzleBook.totalPage = eventTotalPages[EVENT_BOOK_UP_LIMIT - book.bookIndex];
            }
            else
            {
                puzzleBook.catalogPageNum = catalogPageNums[book.bookIndex - 1];
                puzzleBook.totalPage = totalPages[book.bookIndex - 1];
            }

            puzzleBook.InitPuzzleView(user, missionConfigList, localizationService, rewardDic, settings);
            SwitchTo(puzzleBook.gameObject);
        }

        public void BackToBase()
        {
            if (!LockUI(1.0f))
                return;

            // Covers are refreshed before the shelf returns, so new and award marks reflect what
            // was done inside the book.
            RefreshBookCover();
            SwitchTo(baseNode);
        }

        /// <summary>
        /// The page id is picId / 10 in integer division, so picture 1234 lies on page 123. The
        /// picture's 1-based position is passed on. When it is not in the page list the panel does
        /// not open, but its new mark is already removed.
        /// </summary>
        public void OnShowPicDetail(PuzzlePic pic)
        {
            int index = 0;
            pic.RemoveNew();
            picList = user.GetPicListOfPage(pic.picId / 10);
            for (int i = 0; i < picList.Count; i++)
            {
                if (picList[i] == pic.picId)
                {
                    index = i + 1;
                    ShowPicDetail(index);
                    break;
                }
            }
        }

        public void ShowNextPicDetail()
        {
            // Bounded by picList.Count so the last picture has no next; ShowPrePicDetail likewise
            // stops at 1.
            if (picIndex < picList.Count)
                ShowPicDetail(picIndex + 1);
        }

        public void ShowPrePicDetail()
        {
            if (picIndex > 1)
                ShowPicDetail(picIndex - 1);
        }

        public void UpdateShareGift()
        {
            puzzleBook.UpdateShareGift();
        }
        /// <summary>
        /// index is 1-based, so picList[index - 1] is shown; values above Count are ignored. The
        /// label is the mission's localized description filled with goalPara1.
        /// </summary>
        private void ShowPicDetail(int index)
        {
            if (index > picList.Count)
                return;
            picIndex = index;
            int picId = picList[index - 1];
            IPuzzleMissionConfig mission = missionConfigList.GetPuzzleMission(picId);
            detailPic.mainTexture = ResourcesEx.LoadResourcesOrLocal<Texture>(PIC_DIR + picId);
            detailLabel.text = localizationService.GetText(mission.desc, mission.goalPara1);

            // The buttons are shown or hidden to match the bounds that ShowNextPicDetail and
            // ShowPrePicDetail check.
            detailNextBt.SetActive(picIndex < picList.Count);
            detailPreBt.SetActive(picIndex > 1);
            //切换多张图片，不换，图片不显示
            detailPic.gameObject.SetActive(false);
            detailPic.gameObject.SetActive(true);
            // With no old node, SwitchWindow only fires Show, so the panel appears at once.
            StartCoroutine(SwitchWindow(null, detailNode));
        }

        public void HidePicDetail()
        {
            if (!LockUI(0.6f))
            {
                return;
            }
            StartCoroutine(SwitchWindow(detailNode, null));
        }
        [SerializeField]
        public UISprite sharePage;
        [SerializeField]
        public UISprite sharePic;
        /// <summary>
        /// Nothing happens unless an onShare handler is subscribed. Parts of the book are hidden
        /// through ShareHide(true) for the capture, which is taken around sharePage with 40 pixels
        /// of padding. The parts are then shown again, and the file path, localized share text and
        /// page id go to onSNSShare before onShare fires.
        /// </summary>
        public void OnShare(PuzzleBook book)
        {
            if (!LockUI(0.6f))
                return;
            if (shareHandler != null)
            {
                book.ShareHide(true);
                StartCoroutine(TakeViewShot(40, 40, sharePage, (path) =>
                {
                    book.ShareHide(false);
                    var context = localizationService.GetText("puzzle_mission_album_share");
                    snsShareHandler(path, context, book.pageId);
                    shareHandler();
                }));
            }
        }
        /// <summary>
        /// Same flow as OnShare for a single picture, with 50 pixels of padding around sharePic and
        /// the picture id as the shared id.
        /// </summary>
        public void OnSharePic(PuzzlePic pic)
        {
            if (!LockUI(1f))
            {
                return;
            }
            if (shareHandler != null)
            {
                pic.ShareHide(true);
                StartCoroutine(TakeViewShot(50, 50, sharePic, (path) =>
                {
                    pic.ShareHide(false);
                    var context = localizationService.GetText("puzzle_mission_album_share");
                    snsShareHandler(path, context, pic.picId);
                    shareHandler();
                }));
            }
        }

        /// <summary>
        /// Maps the sprite's UI size to screen pixels. Aspects narrower than 720/1152 (0.625) scale
        /// by width/1280, others by height/2048. A 1080x1920 screen (0.5625) gets scale 0.84375, so
        /// a 600x400 sprite with 40 pixels of padding becomes 540x371.25. The region is centred,
        /// shifted by the sprite's scaled local position, clipped to the screen, saved as a
        /// timestamped PNG under persistentDataPath, and its path goes to done after 0.2 seconds.
        /// </summary>
        private IEnumerator TakeViewShot(int pad_x, int pad_y, UISprite sprite, Action<string> done)
        {
            // The frame sprite is switched on so it appears in the captured frame; waiting for end
            // of frame lets it render.
            sprite.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();

            Transform spTrans = sprite.transform;
            var pos = spTrans.localPosition;
            float device_width = Screen.width;
            float device_height = Screen.height;
            float standard_aspect = 720f / 1152f;    //参考设备的aspect
            float device_aspect = device_width / device_height;//现在设备的aspect
            var real_width = device_width;
            var real_height = device_height;
            float real_x = 0f;
            float real_y = 0f;
            float scale = 1;

            var localScal = spTrans.localScale;

            if (device_aspect < standard_aspect)//长屏的适配
            {
                scale = device_width / 1280;
            }
            else//平屏的适配
            {
                scale = device_height / 2048;
            }
            real_width = (sprite.width * localScal.x + pad_x) * scale;
            real_height = (sprite.height * localScal.y + pad_y) * scale;
            real_width = Math.Min(real_width, device_width);
            real_height = Math.Min(real_height, device_height);
            real_x = (device_width - real_width) / 2 + (pos.x * scale);
            real_y = (device_height - real_height) / 2 + (pos.y * scale);

            // A negative origin is cut off by shrinking the size and clamping the origin to 0, so
            // ReadPixels stays inside the screen.
            if (real_x < 0)//ipad截图的适配
            {
                real_width = real_width + real_x;
                real_x = 0;
            }

            if (real_y < 0)
            {
                real_height = real_height + real_y;
                real_y = 0;
            }

            // ReadPixels reads the finished frame, so it runs after end of frame.
            yield return new WaitForEndOfFrame();
            Texture2D tex = new Texture2D((int)real_width, (int)real_height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect((int)real_x, (int)real_y, (int)real_width, (int)real_height), 0, 0);
            tex.Apply();

            byte[] screenshot = tex.EncodeToPNG();
            var filename = string.Format("screen_{0}x{1}_{2}.png", (int)real_width, (int)real_height,
                                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));

              string path = Application.persistentDataPath + "/" + filename;


              System.IO.File.WriteAllBytes(path, screenshot);
            sprite.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            if (done != null)
                done(path);
        }

        /// <summary>
        /// Puts a node back to unit scale and, when it has a UIWidget, a white tint.
        /// </summary>
        private void ResetState(GameObject obj)
        {
            obj.transform.localScale = Vector3.one;
            var widget = obj.GetComponent<UIWidget>();
            if (widget)
                widget.color = Color.white;
        }

        /// <summary>
        /// currentNode changes at once, before the coroutine ends, so a quick second switch hides
        /// this new node.
        /// </summary>
        private void SwitchTo(GameObject newNode)
        {
            StartCoroutine(SwitchWindow(currentNode, newNode));
            currentNode = newNode;
        }
        /// <summary>
        /// Old node gets Hide, 0.3 seconds later the new node gets Show, and 0.5 seconds after that
        /// the old node is deactivated. A null old node shows the new one at once, and a null new
        /// node only hides.
        /// </summary>
        private IEnumerator SwitchWindow(GameObject oldNode, GameObject newNode)
        {
            if (oldNode != null)
            {
                TriggerAnimation(oldNode, ANIMATION_STATE_TRIGGER_HIDE);
                yield return new WaitForSeconds(0.3f);
            }
            if (newNode != null)
            {
                TriggerAnimation(newNode, ANIMATION_STATE_TRIGGER_SHOW);
            }
            if (oldNode != null)
            {
                yield return new WaitForSeconds(0.5f);
                oldNode.SetActive(false);
            }
        }

        /// <summary>
        /// Objects without an Animator are neither activated nor animated. The object is activated
        /// before the trigger so its Animator runs, and both triggers are reset so a pending
        /// opposite trigger cannot fire afterwards.
        /// </summary>
        private void TriggerAnimation(GameObject obj, string trigger)
        {
            if (obj == null)
                return;

            var animator = obj.GetComponent<Animator>();
            if (animator == null)
                return;
            obj.SetActive(true);
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
            animator.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
            animator.SetTrigger(trigger);
        }
    }
}
