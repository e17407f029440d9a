/*
 * Lists levels by index, title and number, marks items selected, and reports select, delete, new,
 * clone, up, down and go-to as events.
 */
using System;

namespace Alsanor.Hex4
{
	public interface ILevelListView : IWireableView
	{
		event Action<int> onSelected;
		event Action onDelete;
		event Action onNew;
		event Action onClone;
		event Action onUp;
		event Action onDown;
		event Action<int> onGoTo;
		event Action onTriggerLevelAction;
		void AddItem(int index, string title, int levelNum);
		void CleanUp();
		void SetSelectedItem(int index, bool isSelected);
	}
}
