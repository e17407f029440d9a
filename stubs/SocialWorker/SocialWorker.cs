// Stand-in for the SocialWorker plugin's SocialWorker and SocialWorkerResult (SWorker; the plugin and the phone's apps are not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SWorker
{
	public enum SocialWorkerResult
	{
		Success,
		NotAvailable,
		Error
	}

	// Posts to the phone's Facebook, Instagram or LINE app: none is installed here, so each post answers
	// NotAvailable. Each post is recorded in sent.
	public static class SocialWorker
	{
		public static readonly List<string> sent = new List<string>();

		public static void PostFacebook(string message, string imagePath, Action<SocialWorkerResult> onResult)
		{
			Post("Facebook", message, imagePath, onResult);
		}

		public static void PostInstagram(string imagePath, Action<SocialWorkerResult> onResult)
		{
			Post("Instagram", string.Empty, imagePath, onResult);
		}

		public static void PostLine(string message, string imagePath, Action<SocialWorkerResult> onResult)
		{
			Post("Line", message, imagePath, onResult);
		}

		static void Post(string app, string message, string imagePath, Action<SocialWorkerResult> onResult)
		{
			sent.Add(app + " " + message + " " + imagePath);
			Debug.Log("SocialWorker.Post" + app + " (SocialWorker stand-in): \"" + message + "\" " + imagePath + ": the app is not installed here");
			if (onResult != null) onResult(SocialWorkerResult.NotAvailable);
		}
	}
}
