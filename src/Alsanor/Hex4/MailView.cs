/*
 * The view keeps the open state and the MailItem rows, and turns button presses into events that
 * carry a mail's id, uid or data. Opening turns the backdrop on, disables the map, shows the mail
 * tab and raises onMail; closing undoes those steps and raises onCancel. The mediator answers with
 * AddItem, RemoveMail, Clear and RefrushMailNum. Every event is invoked with no null check, so
 * each one needs a subscriber before the buttons are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Hex4
{
	// The mail box of the world map's HUD: a mail tab (hearts asked for and sent, rewards, friend
	// requests: MailItem) and a notice tab (NoticeItem). Opening it asks the mediator for the mails.
	public class MailView : WireableView, IMailView
	{
		/// <summary>
		/// Template cloned under mailGrid for each mail; the clone must carry a MailItem component.
		/// </summary>
		public GameObject mailPrefab;
		public UIGrid mailGrid;
		public UIScrollView mailScrollView;
		/// <summary>
		/// Template cloned under noticeGrid for each notice; the clone must carry a NoticeItem
		/// component.
		/// </summary>
		public GameObject noticePrefab;
		public UIGrid noticeGrid;
		public GameObject mailNode;
		public GameObject noticeNode;
		/// <summary>
		/// Toggled only by SetOneTapBtn.
		/// </summary>
		public GameObject oneTapBtn;
		/// <summary>
		/// Backdrop that is active only while the box is open; OnMailBox turns it on and Close
		/// turns it off.
		/// </summary>
		public GameObject bg;

		// the count of mails on the HUD's mail button
		public UILabel num_label;
		/// <summary>
		/// Badge that is shown only when the count is above zero.
		/// </summary>
		public GameObject num_tip;
		/// <summary>
		/// Shown from a count of 10 on, where the label stops at 9.
		/// </summary>
		public GameObject ten_plus;

		public event Action onCancel;
		public event Action onMail;
		public event Action<string> onReceiveHeartMail;
		public event Action<string, string> onSendHeartMail;
		public event Action<MailData> onReceiveAwardMail;
		public event Action onAll;
		public event Action onHide;
		public event Action onShow;
		public event Action<bool> onEnableMap;
		public event Action<MailData> onReceiveFriendAddMail;
		public event Action<INotice> onShowNoticeDetail;

		/// <summary>
		/// Set from outside and read only here; ShowNotices draws nothing while it is null.
		/// </summary>
		public INoticeList noticeList { private get; set; }
		public IActivityConfig activityConfig { private get; set; }
		/// <summary>
		/// Supplies maxLevelIndex for the notice filter, so it must be set before the notice tab is
		/// opened with a notice list present.
		/// </summary>
		public IUser user { private get; set; }
		public ILocalizationService localizationService { private get; set; }

		/// <summary>
		/// Rows in the order they were added; their count names each new row and feeds the badge
		/// after a time-out.
		/// </summary>
		private readonly List<MailItem> _items = new List<MailItem>();
		/// <summary>
		/// OnMailBox branches on it, and OnEsc closes only when it is true.
		/// </summary>
		private bool isOpen = false;

		#region Button events
		// the HUD's mail button: opens or closes the box
		public void OnMailBox()
		{
			// A false result from LockUI drops the tap.
			if (!LockUI(ViewCloseTime))
			{
				return;
			}

			if (isOpen)
			{
				Close();
			}
			else
			{
				// The flag is set first so the next tap takes the Close branch; then come the
				// backdrop, the map lock, onShow, the mail tab and last onMail.
				isOpen = true;
				bg.SetActive(true);
				onEnableMap(false);
				onShow();
				OnMailTab();
				onMail();
			}
		}

		public void OnMailTab()
		{
			// The two tabs are exclusive: one node on, the other off.
			mailNode.SetActive(true);
			noticeNode.SetActive(false);
		}

		public void OnNoticeTab()
		{
			mailNode.SetActive(false);
			noticeNode.SetActive(true);
			// Notices are rebuilt on every switch to this tab.
			ShowNotices();
		}

		public void OnReceiveHeart(GameObject button)
		{
			// The row is found on the button or above it, so the button must sit under a MailItem.
			MailItem item = button.GetComponentInParent<MailItem>();
			onReceiveHeartMail(item.mid);
		}

		public void OnSendHeart(GameObject button)
		{
			MailItem item = button.GetComponentInParent<MailItem>();
			// Passes the mail id together with the row's uid.
			onSendHeartMail(item.mid, item.uid);
		}

		public void OnReceiveAward(GameObject button)
		{
			MailItem item = button.GetComponentInParent<MailItem>();
			// Awards and friend requests pass the whole MailData, not just the id.
			onReceiveAwardMail(item.mailData);
		}

		public void OnAddFriend(GameObject button)
		{
			MailItem item = button.GetComponentInParent<MailItem>();
			onReceiveFriendAddMail(item.mailData);
		}

		public void OnNotice(GameObject noticeObject)
		{
			// The notice button must sit on or under a NoticeItem, whose data is passed on.
			NoticeItem notice = noticeObject.GetComponentInParent<NoticeItem>();
			onShowNoticeDetail(notice.noticeData);
		}

		// receives all the mails at once
		public void OnAll()
		{
			if (!LockUI(ViewCloseTime))
			{
				return;
			}
			// Raised only when LockUI allows it, with the same gate as OnMailBox.
			onAll();
		}
		#endregion

		public void OnEsc()
		{
			// Escape only ever closes the box; it never opens it.
			if (isOpen)
			{
				Close();
			}
		}

		private void Close()
		{
			// Undoes OnMailBox's opening steps: flag, backdrop, onHide, map back on, then
			// onCancel.
			isOpen = false;
			bg.SetActive(false);
			onHide();
			onEnableMap(true);
			onCancel();
		}

		public void SetOneTapBtn(bool show)
		{
			oneTapBtn.SetActive(show);
		}

		public void AddItem(MailData data, IImageCachingService imageCache, IUser user)
		{
			// Each new row is a clone of mailPrefab made a child of the grid's object, then
			// activated.
			GameObject mailObject = NGUITools.AddChild(mailGrid.gameObject, mailPrefab);
			mailObject.SetActive(true);
			// the grid lists the mails in the order they come (newest first)
			mailObject.name = _items.Count.ToString("D3");
			MailItem item = mailObject.GetComponent<MailItem>();
			// The row keeps this view as its target.
			item.target = this;
			item.Init(data, imageCache, user);
			// Added to _items before repositioning, so the list and the grid hold the same rows.
			_items.Add(item);
			RepositionList();
		}

		public void Clear()
		{
			for (int i = 0; i < _items.Count; i++)
			{
				// Each row is cleared before its object is destroyed, the same order RemoveMail
				// uses.
				_items[i].Clear();
				NGUITools.Destroy(_items[i].gameObject);
			}
			_items.Clear();
		}

		public void RemoveMail(string mid)
		{
			// First row with that id; an unknown id returns with nothing changed.
			MailItem item = _items.Find(m => m.mid == mid);
			if (item == null)
			{
				return;
			}
			// Dropped from _items before being cleared and destroyed, so the list never holds a
			// destroyed row.
			_items.Remove(item);
			item.Clear();
			NGUITools.Destroy(item.gameObject);
			RepositionList();
		}

		public void RepositionList()
		{
			// Only sets the flag; the grid repositions when it processes the flag, not during this
			// call.
			mailGrid.repositionNow = true;
		}

		public void RefrushMailNum(int num)
		{
			// Worked: 0 hides the badge; 7 shows 7; 12 shows 9 with the ten-plus mark on.
			num_tip.SetActive(num > 0);
			num_label.text = Math.Min(num, 9).ToString();
			ten_plus.SetActive(num >= 10);
		}

		// a mail whose time ran out leaves the box
		public void TiemOut(MailItem item)
		{
			// After the removal the badge is recounted from the rows left, e.g. 5 rows become 4.
			RemoveMail(item.mid);
			RefrushMailNum(_items.Count);
		}

		private void ShowNotices()
		{
			// Old notice rows are destroyed first, so the tab is emptied even when noticeList is
			// null.
			NGUITools.DestroyChildren(noticeGrid.transform);
			if (noticeList == null)
			{
				return;
			}
			// Filtered by the user's maxLevelIndex; user is dereferenced here.
			foreach (INotice notice in noticeList.GetNoticeList(user.maxLevelIndex))
			{
				GameObject noticeObject = NGUITools.AddChild(noticeGrid.gameObject, noticePrefab);
				noticeObject.SetActive(true);
				// Name is the order padded to three digits followed by the id, e.g. order 2 and id
				// 15 give 00215, so a grid sorted by name follows the order.
				noticeObject.name = notice.order.ToString("D3") + notice.id;
				// Init receives the notice together with its content.
				noticeObject.GetComponent<NoticeItem>().Init(notice, notice.content);
			}
			noticeGrid.repositionNow = true;
		}
	}
}
