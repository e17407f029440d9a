using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A transition of the UI flow (an entry of the "ui" config's transitions): on the event eventId, a screen
	// stack that matches from ("*" any, or a pattern with "*") goes to the stack to (or a special target,
	// see UIFlow.GetEventFinalState).
	public class UITransition : IUpdateable
	{
		private const string CONFIG_KEY_EVENT_ID	= "eventId";
		private const string CONFIG_KEY_FROM		= "from";
		private const string CONFIG_KEY_TO			= "to";

		public string eventId { get; private set; }
		public string from { get; private set; }
		public string to { get; private set; }

		public void Update (JSONNode data)
		{
			eventId = data.GetString (CONFIG_KEY_EVENT_ID);
			from = data.GetString (CONFIG_KEY_FROM);
			to = data.GetString (CONFIG_KEY_TO);
		}
	}
}
