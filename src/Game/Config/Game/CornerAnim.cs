using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A story animation of the corner_anim config, played on the world map at a level.
	public class CornerAnim : ICornerAnim
	{
		public int level { get; private set; }
		// its GAF asset under Assets/GAF_Source/Story/
		public string cornerAni { get; private set; }
		// the map stays where it is after the animation
		public bool pinMap { get; private set; }

		public void Update(JSONNode data)
		{
			level = data.GetInt("level");
			cornerAni = data.GetString("corner_ani");
			pinMap = data.GetBoolean("pin_map", false);
		}
	}
}
