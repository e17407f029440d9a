/*
 * Share screen view. It holds invite reward data set from outside, copies that data to the
 * ShareAwardView slots on Refresh, and turns button presses into events. Refresh draws only when
 * isInviteDataOK is set. Remove clears both the show and data flags, so the next display waits for
 * fresh data. The cancel, Facebook, Line, Twitter and rank buttons lock input for 0.4 s and raise
 * their event 0.2 s later.
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Hex4;
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class ShareView : WireableView, IShareView
	{
		bool _isInviteDataOK = false;
		/// <summary>
		/// Exposed through friendNumAward and stored only; Refresh does not draw these.
		/// </summary>
		List<ShareAward> _friendNumAward = new List<ShareAward>();
		List<ShareAward> _friendLevelAward = new List<ShareAward>();

		bool isShow = false;

		#region animator names

		#endregion

		#region inspector fields

		#region ui components

		#endregion

		#endregion

		#region callbacks

		Action _onCancel;
		public event Action onCancel
		{
			add { _onCancel += value; }
			remove { _onCancel -= value; }
		}

		Action<int> _onGetLevelAward;
		public event Action<int> onGetLevelAward
		{
			add { _onGetLevelAward += value; }
			remove { _onGetLevelAward -= value; }
		}

		Action<int> _onGetNumAward;
		public event Action<int> onGetNumAward
		{
			add { _onGetNumAward += value; }
			remove { _onGetNumAward -= value; }
		}


		Action _onFaceBook;
		public event Action onFaceBook
		{
			add { _onFaceBook += value; }
			remove { _onFaceBook -= value; }
		}

		Action _onLine;
		public event Action onLine
		{
			add { _onLine += value; }
			remove { _onLine -= value; }
		}

		Action _onTwitter;
		public event Action onTwitter
		{
			add { _onTwitter += value; }
			remove { _onTwitter -= value; }
		}

		Action _onMessage;
		public event Action onMessage
		{
			add { _onMessage += value; }
			remove { _onMessage -= value; }
		}

		Action _onRank;
		public event Action onRank
		{
			add { _onRank += value; }
			remove { _onRank -= value; }
		}

		#endregion

		#region properties

		public string progressText
		{
			get;
			set;
		}

		public float progress
		{
			get;
			set;
		}

		public List<ShareAward> friendNumAward
		{
			get { return _friendNumAward; }
		}

		public List<ShareAward> friendLevelAward
		{
			get { return _friendLevelAward; }
		}

		public bool isInviteDataOK
		{
			get { return _isInviteDataOK; }
			set{ _isInviteDataOK = value; }
		}

		#endregion

		#region animator
		
		/// <summary>
		/// Slots for friend level awards, matched by index; awards beyond the array length are not
		/// shown.
		/// </summary>
		public ShareAwardView[] levelAwards;
		

		#endregion

		#region wireable methods
		
		/// <summary>
		/// Each drawn award has isDirty cleared, so its slot redraws only after the award is marked
		/// dirty again. With three awards and two slots, indices 0 and 1 are drawn and award 2
		/// stays dirty.
		/// </summary>
		public override void Refresh()
		{
			isShow = true;
			if (!isInviteDataOK || !isShow)
				return;
			for (int i = 0; i < friendLevelAward.Count; i++)
			{
				if(i < levelAwards.Length)
				{
					var view = levelAwards[i];
					view.Set(friendLevelAward[i], i);
					friendLevelAward[i].isDirty = false;
				}
			}
		}

		public override void Remove()
		{
			isShow = false;
			isInviteDataOK = false;
		}

		#endregion

		#region public methods

		public void OnCancel()
		{
			// When LockUI returns false the press is dropped; otherwise cancel fires after 0.2 s.
			if(!LockUI(0.4f))
				return;

			StartCoroutine(DelayInvoke(_onCancel, 0.2f));
		}
		

		public void OnClickLevelAward(ShareAwardView awardView)
		{
			// The index comes from the slot's own index field, not from its position in
			// levelAwards.
			int index = awardView.index; 
			_onGetLevelAward(index);
		}
		
		public void OnClidkNumAward(ShareAwardView awardView)
		{
			int index = awardView.index; 
			_onGetNumAward(index);
		}

		
		public void OnFaceBook()
		{
			if(!LockUI(0.4f))
				return;

			StartCoroutine(DelayInvoke(_onFaceBook, 0.2f));
		}
		
		public void OnLine()
		{
			if(!LockUI(0.4f))
				return;

			StartCoroutine(DelayInvoke(_onLine, 0.2f));
		}
		
		public void OnTwitter()
		{
			if(!LockUI(0.4f))
				return;

			StartCoroutine(DelayInvoke(_onTwitter, 0.2f));
		}

		public void OnMessage()
		{
		}

		public void OnRank()
		{
			if(!LockUI(0.4f))
				return;

			StartCoroutine(DelayInvoke(_onRank, 0.2f));
		}

		#endregion

		#region private methods

		#endregion
	}
}
