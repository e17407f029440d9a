// Stand-in for shaco's UnityHelper (the shaco framework is not served by any registry here).
using UnityEngine;

namespace shaco
{
	public static class UnityHelper
	{
		// Takes every child off the object at once and destroys it (at the end of the frame).
		public static void RemoveChildren(GameObject target)
		{
			var parent = target.transform;
			while (parent.childCount > 0)
			{
				var child = parent.GetChild(0);
				child.SetParent(null);
				Object.Destroy(child.gameObject);
			}
		}
	}
}
