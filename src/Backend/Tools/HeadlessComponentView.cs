using System.Collections.Generic;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
	// a board item's view in the headless game: it shows nothing and takes no time, so the phases that
	// render the items finish as soon as the items are handled
	public class HeadlessComponentView : IComponentView
	{
		public float HandleItemEvents(List<ItemEvents.Event> listOfEvents)
		{
			return 0f;
		}

		public void UpdatePosition(float x, float y)
		{}

		public void UpdateLayer(int index, string spriteName, string layerName, int cullingLayer, Vector4<float> color = null)
		{}

		public void Remove(float delay = 0)
		{}
	}
}
