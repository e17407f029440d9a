/*
 * Finds the scene's UI roots by their "UI" tag and makes screens from Resources prefabs under a
 * parent. CreateSubView builds on CreateChildObjectFromPrefab and stamps the prefab path as the
 * view's viewId. UIRootView.attachedPrefabs later keys the screens under a root by that viewId.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public static class ViewUtilitites
	{
		// the tag of the scene's UI roots (the screens and their labels are under them)
		private const string UI_ROOT_TAG = "UI";

		public static IUIRootView[] GetUIRootViews()
		{
			var result = new List<IUIRootView>();
			foreach (GameObject root in GameObject.FindGameObjectsWithTag(UI_ROOT_TAG))
			{
				UIRootView rootView = root.GetComponent<UIRootView>();
				if (rootView != null)
				{
					result.Add(rootView);
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Returns the first tagged root whose rootType matches, skipping objects tagged "UI" that
		/// have no UIRootView; if none matches, it logs an error and returns null.
		/// </summary>
		public static UIRootView GetUIRootView(UIScreenTypeId type)
		{
			foreach (GameObject root in GameObject.FindGameObjectsWithTag(UI_ROOT_TAG))
			{
				UIRootView rootView = root.GetComponent<UIRootView>();
				if (rootView != null && rootView.rootType == type)
				{
					return rootView;
				}
			}
			Log.Error("UI : NO UIROOT OF TYPE " + type);
			return null;
		}

		// a copy of the prefab at prefabId (a Resources path) under parent, as the sub view it holds
		public static IMediatableView CreateSubView(string prefabId, GameObject parent)
		{
			GameObject child = CreateChildObjectFromPrefab(prefabId, parent);
			if (child == null)
			{
				return null;
			}
			var view = child.GetComponent(typeof(IMediatableView)) as IMediatableView;
			// The viewId is stamped only when the assert passes; a prefab without a mediatable
			// view still yields null.
			if (Log.Assert(view != null, "UI : PREFAB " + prefabId + " HAS NO MEDIATABLE VIEW"))
			{
				view.viewId = prefabId;
			}
			return view;
		}

		public static GameObject CreateChildObjectFromPrefab(string prefabId, GameObject parent)
		{
			GameObject prefab = Resources.Load<GameObject>(prefabId);
			if (!Log.Assert(prefab != null, "UI : NO PREFAB " + prefabId))
			{
				return null;
			}
			GameObject child = Object.Instantiate(prefab);
			// Instantiate names the copy with a "(Clone)" suffix, so the prefab's name is put
			// back.
			child.name = prefab.name;
			// Passing false keeps the prefab's local position, rotation and scale under the new
			// parent instead of preserving its world placement.
			child.transform.SetParent(parent.transform, false);
			return child;
		}
	}
}
