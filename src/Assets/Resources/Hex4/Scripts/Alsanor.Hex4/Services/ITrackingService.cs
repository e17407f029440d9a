/*
 * Track sends a prepared TrackingCall, as TrackCurrencyTransaction builds one, and TrackEvent
 * sends a named event with optional parameters.
 */
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public interface ITrackingService
	{
		GatherAppTrackingDataSignal gatherAppTrackingData { set; }
		PersistentData<TrackingServiceData> persistentData { get; }
		void Track(TrackingCall trackingCall);
		void TrackEvent(string eventType, Dictionary<string, object> dict = null);
		void TrackFacebookRequestsResponse(string type, string senderFbId, string requestId);
	}
}
