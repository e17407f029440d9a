using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// An avatar that may appear on a my page background (the mp_avatar config): the one with the
	// highest appear_weight is always there, the others with init_percent percent, playing init_animation.
	public class MP_AvatarWeight : IMP_AvatarWeight
	{
		public int avatar_id { get; private set; }
		public int bg_id { get; private set; }
		public int appear_weight { get; private set; }
		public int init_percent { get; private set; }
		public int init_animation { get; private set; }

		public void Update(JSONNode data)
		{
			avatar_id = data.GetInt("avatar_id");
			bg_id = data.GetInt("bg_id");
			appear_weight = data.GetInt("appear_weight");
			init_percent = data.GetInt("init_percent");
			init_animation = data.GetInt("init_animation");
		}
	}
}
