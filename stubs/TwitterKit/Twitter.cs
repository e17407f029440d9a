// Stand-in for Twitter Kit for Unity's Twitter, TwitterSession and ApiError (TwitterKit.Unity; the kit and Twitter are not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TwitterKit.Unity
{
	public class TwitterSession
	{
	}

	public class ApiError
	{
		public int code;
		public string message;
	}

	// No Twitter here: there is no session, a login fails and a tweet is never posted. Each call is
	// recorded in sent.
	public static class Twitter
	{
		public static readonly List<string> sent = new List<string>();

		public static TwitterSession Session { get { return null; } }

		public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
		{
			Record("LogIn");
			if (failureCallback != null) failureCallback(new ApiError { code = 0, message = "Twitter is not available here" });
		}

		public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags,
			Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
		{
			Record("Compose " + imageUri + " " + text);
			if (failureCallback != null) failureCallback(new ApiError { code = 0, message = "Twitter is not available here" });
		}

		static void Record(string call)
		{
			sent.Add(call);
			Debug.Log("Twitter." + call + " (Twitter Kit stand-in)");
		}
	}
}
