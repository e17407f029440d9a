/*
 * A view for a game item: it handles a list of item events and returns a float, moves to x and y,
 * sets a layer's sprite, layer names and optional color, and removes itself after a delay (0 by
 * default).
 */
using System.Collections.Generic;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
	public interface IComponentView
	{
		float HandleItemEvents(List<ItemEvents.Event> listOfEvents);
		void UpdatePosition(float x, float y);
		void UpdateLayer(int index, string spriteName, string layerName, int cullingLayer, Vector4<float> color = null);
		void Remove(float delay =0);
	}
}
