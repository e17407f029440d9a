// Stand-in for the SocialConnector plugin's SocialConnector (the plugin and the phone's share sheet are not available here).
using System.Collections.Generic;
using UnityEngine;

// Opens the phone's share sheet; there is none here, so nothing is shared. Each share is recorded in sent.
public class SocialConnector
{
	public static readonly List<string> sent = new List<string>();

	public static void Share(string text, string url, string textureUrl)
	{
		sent.Add(text + " " + url + " " + textureUrl);
		Debug.Log("SocialConnector.Share (SocialConnector stand-in): \"" + text + "\" " + url + " " + textureUrl + ": no share sheet here");
	}
}
