// Stand-in for the Unity Ads package's UnityAdsHelper (Unity Ads is not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

// Unity Ads is never ready here and no ad is shown (its finish handler is never called). Calls are
// recorded in sent.
public static class UnityAdsHelper
{
	public static readonly List<string> sent = new List<string>();

	public static bool IsReady()
	{
		return false;
	}

	public static void ShowAd(string zoneId, Action handleFinished)
	{
		sent.Add("ShowAd " + zoneId);
		Debug.Log("UnityAdsHelper.ShowAd (Unity Ads stand-in): no ad here");
	}
}
