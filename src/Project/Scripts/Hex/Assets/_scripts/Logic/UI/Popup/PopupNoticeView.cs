/*
 * Shows server notices one after another in a scrollable popup. Each notice has a title, text, an
 * optional image loaded through the Pitaya service, and either a normal button or a link button.
 * SetNoticeList builds the queue and loads the first notice. Each close click records the notice's
 * skip toggle into the shared skip list, then either swaps to the next queued notice behind a hide
 * and show animation or, once the queue is empty, saves the skip list and raises onClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using shaco.Base;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public class PopupNoticeView : WireableView, IPopupNoticeView
	{	
        private const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
        private const string ANIMATION_STATE_TRIGGER_SHOW = "Show";
        public UITexture noticeTexture;
        public UILabel detail;
        public UILabel title;
        public UILabel skipLabel;
        public GameObject noticeNode;
        public Transform on;
        public Transform off;
        public GameObject urlBtNode;
        public GameObject normalBtNode;
        public GameObject dragView;
        public GameObject arrowDown;
        public GameObject arrowUp;
        public UIScrollView uiScrollView;

        public event Action onClose;
        public event Action<string> onNoticeJump;
        /// <summary>
        /// Holds the notices not yet shown; currNotice is the one on screen and has already been
        /// removed from this queue.
        /// </summary>
        private Queue<INotice> noticeQueue = new Queue<INotice>();

        private bool _isSkip;
        /// <summary>
        /// Setting the flag also switches the on and off markers, so the toggle graphic always
        /// matches the value.
        /// </summary>
        private bool isSkip{
            get
            {
                return _isSkip;
            }
            set
            {
                _isSkip = value;
                on.gameObject.SetActive(value);
                off.gameObject.SetActive(!value);
            }
        }
        private GameObject currentNode;
        private INoticeList noticeList;
        private IPitayaService pitayaService;
        private INotice currNotice;
        private float baseY;
        /// <summary>
        /// Set only when a close actually adds or removes an id, so SaveSkipList writes to
        /// PlayerPrefs only when something changed; SetNoticeList resets it.
        /// </summary>
        private bool skipChanged;


        void Awake()
        {
            // The image's starting height is captured once so that RepositionDetail lays out the
            // text from the same origin for every notice.
            baseY = noticeTexture.transform.localPosition.y;
        }

        public override void Refresh()
        {
            // Refresh and every later switch use this same node, so SwitchTo hides and reshows one
            // panel around loading the next notice.
            currentNode = noticeNode;
            TriggerAnimation(noticeNode, ANIMATION_STATE_TRIGGER_SHOW);
            ResetState(noticeNode);
        }

        public void OnEsc()
        {
            CloseClicked();
        }
        
        /// <summary>
        /// Closes the clicked.
        /// </summary>
        public void CloseClicked ()
        {
            if (!LockUI(0.5f))
            {
                return;
            }

            if (currNotice != null)
            {
                // The list changes only when the toggle differs from it: ticking skip adds the id
                // once, unticking removes it, and a matching toggle leaves skipChanged alone.
                if (isSkip && !noticeList.skipList.Contains(currNotice.id))
                {
                    skipChanged = true;
                    noticeList.skipList.Add(currNotice.id);
                }
                else if (!isSkip && noticeList.skipList.Contains(currNotice.id))
                {
                    skipChanged = true;
                    noticeList.skipList.Remove(currNotice.id);
                }
            }

            // Remaining notices take priority over closing, so onClose fires only after the last
            // notice.
            if (noticeQueue.Count > 0)
            {
                SwitchTo(noticeNode);
                return;
            }
            if (onClose != null)
            {
                // Saving happens only here, so skip changes are written only when onClose has
                // subscribers.
                SaveSkipList();
                StartCoroutine(DelayInvoke(onClose, 0.2f));
            }

        }

        private void SaveSkipList()
        {
            if (!skipChanged)
            {
                return;
            }
            var nowDate = ModelInstance.Instance.pitayaService.nowDate;
            var strBuilder = new StringBuilder();
            var skipList = noticeList.skipList;
            // Each id is written as the current date's binary value followed by the id, all joined
            // by commas; with ids a and b the result is "T,a,T,b", where T is nowDate.ToBinary().
            for (int i = 0; i < skipList.Count; i++)
            {
                var item = skipList[i];
                strBuilder.Append(nowDate.ToBinary());
                strBuilder.Append(",");
                strBuilder.Append(item);
                if (i < skipList.Count - 1)
                {
                    strBuilder.Append(",");
                }
            }
            PlayerPrefs.SetString("POPUP_NOTICE_2", strBuilder.ToString());
            PlayerPrefs.Save();
        }

        public void SetNoticeList(INoticeList _noticeList, IPitayaService _pitayaService)
        {
            // Clears the flag on the passed list and restarts the queue and change state, so a
            // later call does not replay old notices.
            _noticeList.pop_up = false;
            noticeQueue.Clear();
            skipChanged = false;
            noticeList = _noticeList;
            pitayaService = _pitayaService;

            // A single requested notice takes priority and is consumed. Otherwise every notice
            // flagged pop_up is queued in the dictionary's enumeration order.
            if (_noticeList.showNotice != null)
            {
                noticeQueue.Enqueue(_noticeList.showNotice);
                _noticeList.showNotice = null;
            }
            else 
            {
                var noticeDic = _noticeList.noticeDic;
                foreach (var item in noticeDic)
                {
                    if (item.Value.pop_up)
                    {
                        noticeQueue.Enqueue(item.Value);
                    }
                }
            }

            LoadNotice();
            
        }

        public void SetNotShowTip(string tip) {
            skipLabel.text = tip;
        }

        private void ResetState(GameObject obj)
        {
            obj.transform.localScale = Vector3.one;
            UIWidget widget = obj.GetComponent<UIWidget>();
            if (widget)
            {
                widget.color = Color.white;
            }
        }

        public void SwitchTo(GameObject newNode)
        {
            StartCoroutine(SwitchWindow(currentNode, newNode));
            currentNode = newNode;
        }

        public void OnSkipClick() {
            // Toggling skip also closes, so the new choice is recorded for the current notice at
            // once.
            isSkip = !isSkip;
            CloseClicked();
        }

        private IEnumerator SwitchWindow(GameObject oldNode, GameObject newNode)
        {
            TriggerAnimation(oldNode, ANIMATION_STATE_TRIGGER_HIDE);
            // Loading waits 0.3 seconds so the content changes while the panel is hidden.
            yield return new WaitForSeconds(0.3f);
            SwitchNextNotice();
            TriggerAnimation(newNode, ANIMATION_STATE_TRIGGER_SHOW);
        }


        private void LoadNotice()
        {
            // Cleared first so the previous notice's image is not shown or laid out for this
            // notice while the new image loads.
            noticeTexture.mainTexture = null;
            // With an empty queue, currNotice becomes null and the widgets keep their old content.
            currNotice = noticeQueue.Count > 0 ? noticeQueue.Dequeue() : null;
            if (currNotice != null)
            {
                detail.text = currNotice.content;
                title.text = currNotice.title;
                if (string.IsNullOrEmpty(currNotice.pic_name))
                {
                    RepositionDetail();
                }
                else
                {
                    // The load is asynchronous. The callback checks that the view and texture
                    // still exist, because a destroyed Unity object compares equal to null.
                    pitayaService.loadTextureFile(string.Empty, currNotice.pic_name, (tx) => 
                    {
                        if (this != null && noticeTexture != null)
                        {
                            noticeTexture.mainTexture = tx;
                            RepositionDetail();
                        }
                    });
                }
                if (string.IsNullOrEmpty(currNotice.jump_url))
                {
                    urlBtNode.SetActive(false);
                    normalBtNode.SetActive(true);
                } 
                else 
                {
                    urlBtNode.SetActive(true);
                    normalBtNode.SetActive(false);
                }
                // The toggle is read from the stored list, so a notice skipped earlier shows as
                // ticked.
                isSkip = noticeList.skipList.Contains(currNotice.id);
            }
        }

        private void RepositionDetail()
        {
            // Text sits 30 units below the image origin and is pushed further down by the image
            // height; for example, baseY 100 with an image height of 600 puts the text at y -530.
            float offset = baseY - 30;
            Texture tx = noticeTexture.mainTexture;
            noticeTexture.gameObject.SetActive(tx != null);
            if (tx != null)
            {
                // Pixel-perfect under Free gives the image its native size. Switching to
                // width-based aspect with a 900 width then derives the height from that width.
                noticeTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                noticeTexture.MakePixelPerfect();
                noticeTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                noticeTexture.width = 900;
                
                offset -= noticeTexture.height;
            }

            if (string.IsNullOrEmpty(detail.text))
            {
                detail.gameObject.SetActive(false);
            }
            else 
            {
                detail.gameObject.SetActive(true);
                var t = detail.transform;
                t.localPosition = new Vector3(0, offset);
            }
            
            // The drag area's collider is resized to the new content before the scroll view is
            // reset and clamped, so dragging covers the whole notice.
            NGUITools.UpdateWidgetColliderFromChild(dragView, false);
            uiScrollView.ResetPosition();
			uiScrollView.RestrictWithinBounds (true);
            arrowUp.SetActive(false);
            // After the reset the up arrow is hidden, and the down arrow shows only when the image
            // is taller than 1160; UpOutBounds and DownOutBounds swap them later.
            arrowDown.SetActive(noticeTexture.height > 1160);
        }

        public void OnUpClick()
        {
            uiScrollView.Scroll(1);
        }

        public void OnDownClick()
        {
            uiScrollView.Scroll(-1);
        }

        public void UpOutBounds()
        {
            arrowDown.SetActive(false);
            arrowUp.SetActive(true);
        }

        public void DownOutBounds()
        {
            arrowDown.SetActive(true);
            arrowUp.SetActive(false);
        }


        public void JumpUrl()
        {
            if (!LockUI(0.5f))
            {
                return;
            }
            if (currNotice != null && !string.IsNullOrEmpty(currNotice.jump_url))
            {
                if (currNotice.jump_url.Contains("jump://"))
                {
                    onNoticeJump.Invoke(currNotice.jump_url.Replace("jump://", string.Empty));
                }
                else if (currNotice.jump_url.Contains("simeji://"))
                {
                    bool isOpenSimeji = false;
                    isOpenSimeji = PitayaService._UtilityPlugin_AndroidCanopenApp("com.adamrocker.android.input.simeji");
                    if (isOpenSimeji)
                    {
                        Application.OpenURL(ModelInstance.Instance.acitivtyConfigService.androidJumpScheme);
                    }
                    else
                    {
                        Application.OpenURL(ModelInstance.Instance.acitivtyConfigService.appsflyerOneLinkUrl);
                    }
                }
                else
                {
                    Application.OpenURL(currNotice.jump_url);
                }
            }
        }


        private void SwitchNextNotice()
        {
            // With an empty queue the current notice stays loaded.
            if (noticeQueue.Count > 0)
            {
                LoadNotice();
            }
        }
      

        /// <summary>
        /// 播放动画
        /// </summary>
        private void TriggerAnimation(GameObject obj, string trigger)
        {
            Animator anim = obj.GetComponent<Animator>();
            if (anim == null)
            {
                return;
            }
            // The object is activated before the trigger is set, because an Animator on an
            // inactive object does not play; hiding never deactivates it.
            obj.SetActive(true);
            anim.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
            anim.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
            anim.SetTrigger(trigger);
        }
    }
}
