using System;

using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A screen of the UI flow (an entry of the "ui" config's screens): the prefab it is made from, the UI
	// root it is made under, and when: at the start, each time it is shown (recreate), or the first time it
	// is shown (lazyInstantiate).
	public class UIScreen : IUpdateable
	{
		private const string CONFIG_KEY_PREFAB_ID		= "prefabId";
		private const string CONFIG_KEY_TYPE			= "type";
		private const string CONFIG_KEY_RECREATE		= "recreate";
		private const string CONFIG_KEY_LAZY_INSTANTIATE	= "lazyInstantiate";

		public string prefabId { get; private set; }
		public UIScreenTypeId type { get; private set; }
		public bool recreate { get; private set; }
		public bool lazyInstantiate { get; private set; }

		public void Update (JSONNode data)
		{
			prefabId = data.GetString (CONFIG_KEY_PREFAB_ID);
			// the screens are NGUI ones unless the entry says otherwise
			type = (UIScreenTypeId)Enum.Parse (typeof(UIScreenTypeId), data.GetString (CONFIG_KEY_TYPE, UIScreenTypeId.NGUI.ToString ()));
			recreate = data.GetBoolean (CONFIG_KEY_RECREATE, false);
			lazyInstantiate = data.GetBoolean (CONFIG_KEY_LAZY_INSTANTIATE, false);
		}
	}
}
