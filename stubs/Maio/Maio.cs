// Stand-in for the maio Unity SDK's Maio (the SDK and its ads are not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

// maio never has an ad here: Start initializes, CanShow is false and Show shows nothing; no ad event is
// raised. Calls are recorded in sent.
public static class Maio
{
	public enum FailedReason
	{
		Unknown,
		NetworkConnection,
		NetworkServer,
		NetworkClient,
		Sdk,
		DownloadCancelled,
		AdStockOut,
		VideoPlayback
	}

	public static readonly List<string> sent = new List<string>();

	public static event Action OnInitialized;
	public static event Action<string, bool> OnChangedCanShow;
	public static event Action<string> OnStartAd;
	public static event Action<string, int, bool, string> OnFinishedAd;
	public static event Action<string> OnClickedAd;
	public static event Action<string> OnClosedAd;
	public static event Action<string, FailedReason> OnFailed;

	public static void SetAdTestMode(bool adTestMode)
	{
		Record("SetAdTestMode " + adTestMode);
	}

	public static void Start(string mediaId)
	{
		Record("Start " + mediaId);
		var handler = OnInitialized;
		if (handler != null) handler();
	}

	public static bool CanShow(string zoneId)
	{
		// maio's CanShow turns true once the zone has an ad ready; here it never does.
		return false;
	}

	public static void Show(string zoneId)
	{
		Record("Show " + zoneId + ": no ad here");
	}

	static void Record(string call)
	{
		sent.Add(call);
		Debug.Log("Maio." + call + " (maio stand-in)");
	}
}
