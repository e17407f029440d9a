/*
 * NGUI list of inbox messages for the inbox mediator, which calls CleanUp and then AddMessage once
 * per pending request. Each row is a copy of the message template, placed in the scroll view by
 * its index. Tapping a row sends a list holding only that row's id through onItemSelected, and
 * OnAccept sends the ids of all displayed rows. Title and accept texts are stored when set and
 * applied to the labels in Refresh. The accept button is enabled only while at least one row is
 * displayed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class InboxView : WireableView, IInboxView, IWireableView, IMediatableView
	{
		/// <summary>
		/// Vertical gap in pixels between rows, added to each row's sprite height when AddMessage
		/// places it.
		/// </summary>
		private const int SPACING = 16;

		public MessageView message;

		public UIScrollView scrollContainer;

		public UILabel titleLabel;

		public UILabel acceptLabel;

		public UIButton acceptButton;

		private List<MessageView> displayedItems = new List<MessageView>();

		/// <summary>
		/// Starts as a no-op delegate, so a selection or close made before a mediator subscribes
		/// does nothing instead of failing.
		/// </summary>
		private Action<IList<string>> _onItemSelected = (IList<string> selected) => {};

		private Action _onClose = () => {};

		/// <summary>
		/// The setter only stores the text; Refresh copies it into acceptLabel, so a change shows
		/// after the next Refresh.
		/// </summary>
		public string acceptText
		{
			private get;
			set;
		}

		public string titleText
		{
			private get;
			set;
		}

		public InboxView()
		{
		}

		public void AddMessage(int index, string id, string header, string subheader, string type, Sprite portrait)
		{
			// Copies the message template as a child of the scroll view, so the new row scrolls
			// with the list.
			GameObject str = NGUITools.AddChild(this.scrollContainer.gameObject, this.message.gameObject);
			UIDragScrollView component = str.GetComponent<UIDragScrollView>();
			// Points the row's drag component at the list, so dragging on a row scrolls the list.
			component.scrollView = this.scrollContainer;
			MessageView messageView = str.GetComponent<MessageView>();
			messageView.onSelect += new Action<string>(this.OnListItemSelected);
			messageView.typeIcon.spriteName = string.Concat("message/message_", type);
			// When no cached portrait exists, the row keeps the template's portrait.
			if (portrait != null)
			{
				messageView.portrait.sprite2D = portrait;
			}
			messageView.Init(id, header, subheader);
			UISprite uISprite = str.GetComponent<UISprite>();
			// Rows go downward by index: with a 100-pixel-high sprite, row 0 sits at y 0, row 1 at
			// -116 and row 2 at -232.
			uISprite.transform.localPosition = new Vector3(0f, (float)(-index * (uISprite.height + SPACING)), 0f);
			this.displayedItems.Add(messageView);
			this.scrollContainer.ResetPosition();
		}

		public void CleanUp()
		{
			foreach (MessageView displayedItem in this.displayedItems)
			{
				UnityEngine.Object.Destroy(displayedItem.gameObject);
			}
			// The list is cleared after the row objects are destroyed, so Update disables the
			// accept button and OnAccept sends no stale ids.
			this.displayedItems.Clear();
		}

		public event Action<IList<string>> onItemSelected
		{
			add
			{
				this._onItemSelected += value;
			}
			remove
			{
				this._onItemSelected -= value;
			}
		}

		public event Action onClose
		{
			add
			{
				this._onClose += value;
			}
			remove
			{
				this._onClose -= value;
			}
		}

		private void Update()
		{
			// Checked every frame, so the button follows the row count without explicit calls from
			// AddMessage or CleanUp.
			this.acceptButton.isEnabled = this.displayedItems.Count > 0;
		}

		public override void Refresh()
		{
			this.acceptLabel.text = this.acceptText;
			this.titleLabel.text = this.titleText;
			this.scrollContainer.ResetPosition();
		}

		/// <summary>
		/// Collects every displayed row's id in display order and sends them as one selection,
		/// which the mediator processes in a single batch.
		/// </summary>
		public void OnAccept()
		{
			List<string> strs = new List<string>();
			foreach (MessageView displayedItem in this.displayedItems)
			{
				strs.Add(displayedItem.id);
			}
			this.OnItemSelected(strs);
		}

		public void OnClose()
		{
			if (this._onClose != null)
			{
				this._onClose();
			}
		}

		private void OnItemSelected(IList<string> selected)
		{
			if (this._onItemSelected != null)
			{
				this._onItemSelected(selected);
			}
		}

		private void OnListItemSelected(string messageId)
		{
			List<string> strs = new List<string>();
			strs.Add(messageId);
			this.OnItemSelected(strs);
		}
	}
}
