// Stand-in for the AppsFlyer Unity SDK's AppsFlyer (the SDK and its servers are not available here).
using System.Collections.Generic;
using UnityEngine;

// Records each event the game tracks in trackedEvents; nothing is sent anywhere.
public class AppsFlyer
{
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> trackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		trackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
		Debug.Log("AppsFlyer.trackRichEvent " + eventName + " (AppsFlyer stand-in)");
	}
}
