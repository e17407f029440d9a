/*
 * One inbox row: Init stores the request id and the two label texts, and OnItemSelected raises
 * onSelect with that id, which InboxView turns into a one-id selection.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class MessageView : MonoBehaviour
	{
		/// <summary>
		/// Starts as a no-op delegate, so a tap before InboxView subscribes does nothing.
		/// </summary>
		private Action<string> _onSelect = (string messageId) => {};

		public UILabel header;

		public UILabel subheader;

		public UISprite typeIcon;

		public UI2DSprite portrait;

		public string id
		{
			get;
			set;
		}

		public MessageView()
		{
		}

		public void Init(string messageId, string headerText, string subheaderText)
		{
			this.id = messageId;
			this.header.text = headerText;
			this.subheader.text = subheaderText;
		}

		public event Action<string> onSelect
		{
			add
			{
				this._onSelect += value;
			}
			remove
			{
				this._onSelect -= value;
			}
		}

		public void OnItemSelected()
		{
			this._onSelect(this.id);
		}
	}
}
