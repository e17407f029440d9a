/*
 * The UI flow built from the ui config: its UIScreen entries by id, its UITransition list, the
 * current screen stack and its history, and lookups by prefab, event, screen and root type.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IUIFlow : IUpdateable
	{
		IDictionary<string, UIScreen> screens { get; }
		IList<UITransition> transitions { get; }
		string screenStack { get; set; }
		IUIRootView[] uiRootViews { get; set; }
		List<string> screenStackHistory { get; }
		bool autoTransitionsEnabled { get; set; }
		string GetScreenId(string prefabId);
		string GetEventFinalState(string eventId);
		UIFlow.ViewState GetViewState(string screenId);
		IUIRootView GetRootView(UIScreenTypeId type);
	}
}
