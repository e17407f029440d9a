/*
 * A UI root of one screen type: its screens by prefab id, and making new ones.
 */
using System.Collections.Generic;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IUIRootView
	{
		UIScreenTypeId rootType { get; }
		IDictionary<string, IMediatableView> attachedPrefabs { get; }
		IMediatableView CreateSubView(string prefabId);
	}
}
