using UnityEngine;

namespace Alsanor.Strange.Mediators
{
	public static class MediatableViewExtensions
	{
		/// <summary>Loads the prefab at prefabId (a Resources path), puts a copy of it under the view's object
		/// and returns the copy's mediatable view, its viewId set to prefabId (the screen flow finds screens
		/// by it). A view that is not on a game object (headless) has no sub views: null.</summary>
		public static IMediatableView CreateSubView(this IMediatableView view, string prefabId)
		{
			var parent = view as Component;
			if (parent == null)
				return null;

			var prefab = Resources.Load<GameObject>(prefabId);
			if (prefab == null)
			{
				Debug.LogError("CreateSubView: no prefab at " + prefabId);
				return null;
			}

			var instance = Object.Instantiate(prefab);
			instance.name = prefab.name;
			instance.transform.SetParent(parent.transform, false);

			var subView = instance.GetComponent(typeof(IMediatableView)) as IMediatableView;
			if (subView == null)
			{
				Debug.LogError("CreateSubView: the prefab at " + prefabId + " has no mediatable view");
				return null;
			}
			subView.viewId = prefabId;
			return subView;
		}
	}
}
