/*
 * Inbox contract: the mediator sets texts, adds messages by index and clears them with CleanUp;
 * the view reports a selected list of strings and closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IInboxView : IWireableView
	{
		string acceptText { set; }
		string titleText { set; }
		void AddMessage(int index, string id, string header, string subheader, string type, Sprite portrait);
		void CleanUp();
		event Action<IList<string>> onItemSelected;
		event Action onClose;
	}
}
