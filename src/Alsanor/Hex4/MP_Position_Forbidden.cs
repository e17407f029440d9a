using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// The my page's places (PositionGrid indices, the mp_forbid config) where an avatar animation may not stand on a background.
	public class MP_Position_Forbidden : IMP_Position_Forbidden
	{
		private List<int> _positions = new List<int>();

		public int animationID { get; private set; }
		public int bgID { get; private set; }

		public List<int> GetForbiddenPos()
		{
			// This is a copy, so callers can't change the stored places.
			return new List<int>(_positions);
		}

		public void Update(JSONNode data)
		{
			animationID = data.GetInt("animation_id");
			bgID = data.GetInt("bg_id");
			// Cleared first, so an update replaces the old places instead of adding to them.
			_positions.Clear();
			foreach (JSONNode position in data.GetCollection("forbidden_pos"))
			{
				_positions.Add(position.AsInt());
			}
		}
	}
}
