/*
 * HeadlessUIRootView implements IUIRootView with no visible UI. It reports no screen type and
 * returns a new empty prefab dictionary on every read, so additions are lost. Any sub-view request
 * is logged and returns null.
 */
using System.Collections.Generic;
using Alsanor.Strange.Mediators;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class HeadlessUIRootView : IUIRootView
	{				
		public HeadlessUIRootView ()
		{
		}

		public UIScreenTypeId rootType {
			get {
				return UIScreenTypeId.None;
			}
		}

		public IDictionary<string, IMediatableView> attachedPrefabs {
			get {
				return new Dictionary<string, IMediatableView> ();
			}
		}

		public IMediatableView CreateSubView (string prefabId)
		{
			Log.Info ("IGNORING SUB VIEW CREATION " + prefabId);			
			return null;
		}
	}
}
