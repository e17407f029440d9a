using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A my page background (the mp_bg config).
	public class MP_bg : IMP_bg
	{
		public int bg_id { get; private set; }
		public string icon_name { get; private set; }
		// the animation played when all the background's avatars are there
		public int stack_ani_id { get; private set; }

		public void Update(JSONNode data)
		{
			bg_id = data.GetInt("bg_id");
			icon_name = data.GetString("icon_name");
			stack_ani_id = data.GetInt("stack_ani_id");
		}
	}
}
