/*
 * Lets the player pick friends page by page and send them a request. SetFriends stores the friend
 * list, a uid-to-last-send-time map and the interval in hours, then RefreshFriends rebuilds the
 * grid with one MFSFriendView per friend on the current page of 20. Selected uids live in
 * selectFids, which survives page rebuilds and is updated by each row's onSelectOff callback; the
 * send button is enabled while it is non-empty. OnSend restarts the cooldown on the visible
 * selected rows, writes the current time into request_cd for every selected uid and raises onSend.
 * SetFriends must run before paging, since RefreshFriends and AddItem read friendList and
 * request_cd.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class MFSView : WireableView, IMFSView
    {
        private const int SPACING = 16;

        public GameObject friendPrefab;
        /// <summary>
        /// Holds uids and not rows, so a selection on one page survives the grid being destroyed
        /// and rebuilt; AddItem uses it to restore the selection.
        /// </summary>
        private readonly List<string> selectFids = new List<string>();

        public UIScrollView scrollView;

        public GameObject prePageArrow;
        public GameObject nextPageArrow;
        /// <summary>
        /// Page size: page N shows entries (N-1)*20 to N*20-1.
        /// </summary>
        private int SHOW_FRIEND_NUM = 20;

        int PageNum = 1;

        public UIButton sendBtn;

        public UIGrid grid;

        public UILabel title;

        public UIScrollView scrollContainer;

        private bool _selectAll;

        private IImageCachingService _imageCachingService;

        private List<FriendData> friendList;

        public event Action<List<string>> onSend = delegate { };
        public event Action onClose = delegate { };

        public string titleText
        {
            private get;
            set;
        }

        public string askText
        {
            private get;
            set;
        }

        public string selectAllText
        {
            private get;
            set;
        }

        /// <summary>
        /// Returns to page 1 and disables sending, but neither rebuilds the grid nor clears
        /// selectFids.
        /// </summary>
        public override void Refresh()
        {
            Debug.Log("MFSView Show");
            title.text = titleText;
            PageNum = 1;
            sendBtn.isEnabled = false;
        }

      


      

        public override void Remove()
        {
            // SetFriends stores the caller's list reference, so the Clear below empties that same
            // list object.
            _imageCachingService = null;
            if (friendList != null)
                friendList.Clear();
            selectFids.Clear();
            request_cd = null;
        }


           
        public void RefreshFriends(Dictionary<string, string> request_cd)
        {
            
              NGUITools.DestroyChildren(grid.transform); 

              // Example: PageNum 2 with 25 friends gives startIndex 20 and endIndex 40, and the
              // loop adds entries 20 to 24. A start past the end leaves the page empty.
              int startIndex = (PageNum - 1) * SHOW_FRIEND_NUM;
              int endIndex = PageNum * SHOW_FRIEND_NUM;
              int i = 0;
              if (startIndex < friendList.Count)
              {
                  for (i = startIndex; i < endIndex && i < friendList.Count; i++)
                  {
                      FriendData fd = friendList[i];
                      AddItem(fd);
                  }
              }

              // The previous-page arrow is shown from page 2 onward.
              if(PageNum > 1)
              {
                  prePageArrow.SetActive(true);
              }
              else
              {
                  prePageArrow.SetActive(false);
              }
              // Both branches below also hide the next-page arrow; only UpOutBounds shows it.
              nextPageArrow.SetActive(false);
              if (endIndex >= friendList.Count)
              {
                  nextPageArrow.SetActive(false);
              }
              else
              {
                  nextPageArrow.SetActive(false);
              }
             
              grid.Reposition();
              // The scroll reset is queued on the main thread with a 0.1 delay, after Reposition
              // has run.
              Loom.QueueOnMainThread(()=> { scrollContainer.ResetPosition(); },0.1f);

        }
        /// <summary>
        /// Shows the next arrow only when friends remain past the current page. Example: 25 friends
        /// on page 1 gives 25 &gt; 20, so it is shown; on page 2, 25 &gt; 40 is false.
        /// </summary>
        public void UpOutBounds()
        {
            if(friendList != null && friendList.Count > (PageNum * SHOW_FRIEND_NUM))
            {
                nextPageArrow.SetActive(true);
            }
            else
            {
                nextPageArrow.SetActive(false);
            }
        }


        public void SetFriends(List<FriendData> friendList, Dictionary<string, string> request_cd, int request_interval)
        {
            this.friendList = friendList;
            this.request_interval = request_interval;
            this.request_cd = request_cd;
            RefreshFriends(request_cd);
        }

      

        private void AddItem(FriendData fd)
        {
            GameObject item = NGUITools.AddChild(grid.gameObject, friendPrefab);
            MFSFriendView data = item.GetComponent<MFSFriendView>();
            data.Init(fd);
            // Each new row reports its selection changes into selectFids; the rows are destroyed
            // on the next rebuild.
            data.onSelectOff += OnItemStateChanged;
            grid.AddChild(item.transform);
            item.SetActive(true);

            string str = null;
            request_cd.TryGetValue(fd.uid, out str);
            if(string.IsNullOrEmpty(str))
            {
                // With no stored send time, the last send is treated as one day ago; with an
                // interval of 24 hours or less, RefreshCD takes its ready branch.
                DateTime lastSendTime = DateTime.Now.AddDays(-1);
                data.StartCoroutine(data.RefreshCD(lastSendTime, request_interval));
            } else {
                // The stored string comes from DateTime.Now.ToString() in OnSend and is read back
                // with DateTime.Parse, both using the current culture.
                DateTime lastSendTime = DateTime.Parse(str);
                data.StartCoroutine(data.RefreshCD(lastSendTime, request_interval));
            }

            // StartCoroutine has already run RefreshCD up to its first yield, so the button state
            // it set decides whether this restored selection takes effect.
            if (selectFids.Contains(fd.uid))
            {
                data.Selected = true;
            }
        }

        /// <summary>
        /// Adds or removes the uid without creating duplicates, then enables the send button only
        /// while at least one uid is selected.
        /// </summary>
        public void OnItemStateChanged(string uid, bool state)
        {
            if(state)
            {
                if (!selectFids.Contains(uid))
                {
                    selectFids.Add(uid);
                }
            }
            else
            {
                if (selectFids.Contains(uid))
                {
                    selectFids.Remove(uid);
                }
            }


            if (selectFids.Count > 0)
            {
                sendBtn.isEnabled = true;
            }
            else
            {
                sendBtn.isEnabled = false;
            }

        }

        



        public void OnClose()
        {
            //Destroy content
            if (onClose != null)
            {
                // When LockUI refuses, nothing happens. Otherwise the grid is destroyed at once
                // and onClose follows 0.2 seconds later.
                if (LockUI(0.4f))
                {
                    StartCoroutine(DelayInvoke(onClose, 0.2f));

                    NGUITools.DestroyChildren(grid.transform);  
                }
            }
        }

        /// <summary>
        /// No range check here; page bounds depend on which arrows are shown.
        /// </summary>
        public void OnNextPage()
        {
            if(LockUI(0.4f))
            {
                PageNum++;

                RefreshFriends(request_cd);
            }
            
        }

        public void OnPrePage()
        {
            if (LockUI(0.4f))
            {
                PageNum--;

                RefreshFriends(request_cd);
            }
        }

      



        private int request_interval = 0;

        public Dictionary<string, string> request_cd = null;

        public void OnSend()
        {
            if (onSend != null)
            {
                if (LockUI(0.4f))
                {
                    List<Transform> sel = grid.GetChildList();
                    DateTime now = DateTime.Now;
                    // One minute before now, so each restarted row starts counting from just under
                    // the full interval. Example: an interval of 4 shows "3:59".
                    DateTime nextSendTime = now.AddMinutes(-1);
                    foreach (Transform item in sel)
                    {
                        MFSFriendView itv = item.GetComponent<MFSFriendView>();
                        // Only rows on the current page are restarted; selected friends on other
                        // pages get their new time only through request_cd when their page is
                        // rebuilt.
                        if (itv.gameObject.activeInHierarchy && itv.Selected)
                        {
                            itv.StartCoroutine(itv.RefreshCD(nextSendTime, request_interval));
                        }
                    }
                    string dateStr = DateTime.Now.ToString();
                    for(int i=0;i<selectFids.Count;i++)
                    {
                        // Every selected uid is stamped, including those on other pages, and an
                        // existing entry is overwritten.
                        request_cd[selectFids[i]] = dateStr;
                    }
                    // The live selectFids list is passed on; it is not cleared here.
                    onSend(selectFids);
                }
            }
        }
    }
}
