using System.Collections.Generic;

namespace Alsanor.Hex4
{
	// The New Year event map's levels, by the avatar (type id, 1000 a step) each is bound to while the
	// NewYear activity runs (ActivityConfig.levelBindToAvatar). The table did not come with the code: it
	// holds no levels until the event's data is added.
	public static class NewYear_Data
	{
		/// <summary>
		/// Starts empty, so a lookup by any avatar finds no key until entries are added.
		/// </summary>
		public static readonly Dictionary<int, List<int>> newyear_lv_avatar = new Dictionary<int, List<int>>();
	}
}
