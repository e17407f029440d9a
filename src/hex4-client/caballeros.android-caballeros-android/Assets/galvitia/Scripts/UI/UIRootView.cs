using System.Collections.Generic;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	// The scene's root of the NGUI screens (tagged "UI", see ViewUtilitites): the screens are made under it.
	public class UIRootView : MediatableView, IUIRootView
	{
		public UIScreenTypeId rootType {
			get {
				return UIScreenTypeId.NGUI;
			}
		}

		// the screens already under the root, by the prefab they were made from
		public IDictionary<string, IMediatableView> attachedPrefabs {
			get {
				var result = new Dictionary<string, IMediatableView>();
				for (int i = 0; i < transform.childCount; i++)
				{
					var view = transform.GetChild(i).GetComponent(typeof(IMediatableView)) as IMediatableView;
					if (view != null && !string.IsNullOrEmpty(view.viewId))
					{
						result[view.viewId] = view;
					}
				}
				return result;
			}
		}

		public IMediatableView CreateSubView(string prefabId)
		{
			return ViewUtilitites.CreateSubView(prefabId, gameObject);
		}
	}
}
