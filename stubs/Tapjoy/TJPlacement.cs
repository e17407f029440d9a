// Stand-in for the Tapjoy Unity SDK's TJPlacement and TJActionRequest (TapjoyUnity; the SDK and its ads are not available here).
using System;

namespace TapjoyUnity
{
	// A placement never gets content here: a content request fails at once (OnRequestFailure) and no
	// ad is shown.
	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;
		public static event Action<TJPlacement> OnVideoStart;
		public static event Action<TJPlacement, string> OnVideoError;
		public static event Action<TJPlacement> OnVideoComplete;

		readonly string m_Name;

		TJPlacement(string name)
		{
			m_Name = name;
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			Tapjoy.Record("CreatePlacement " + placementName);
			return new TJPlacement(placementName);
		}

		public string GetName()
		{
			return m_Name;
		}

		public void RequestContent()
		{
			Tapjoy.Record("RequestContent " + m_Name);
			var handler = OnRequestFailure;
			if (handler != null) handler(this, "Tapjoy is not connected");
		}

		public bool IsContentAvailable()
		{
			return false;
		}

		public bool IsContentReady()
		{
			return false;
		}

		public void ShowContent()
		{
			Tapjoy.Record("ShowContent " + m_Name + ": no content, nothing shown");
		}
	}

	public class TJActionRequest
	{
		public void Completed()
		{
		}
	}
}
