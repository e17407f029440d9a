// Stand-in for the Facebook SDK for Unity's FB (Facebook.Unity; the SDK and its servers are not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	// No Facebook here: the SDK initializes, nobody is ever logged in, and every call is answered at once
	// with an error result ("not logged in" / "no connection"). Each call is recorded in sent.
	public static class FB
	{
		static bool s_Initialized;

		// What the game sent to Facebook, a line a call.
		public static readonly List<string> sent = new List<string>();

		public static bool IsInitialized { get { return s_Initialized; } }

		public static bool IsLoggedIn { get { return false; } }

		public static string AppId { get { return FacebookSettings.AppId; } }

		public static void Init(InitDelegate onInitComplete)
		{
			Record("Init");
			s_Initialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp()
		{
			Record("ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Record("LogInWithReadPermissions " + string.Join(",", new List<string>(permissions ?? new string[0]).ToArray()));
			if (callback != null) callback(new Result("Facebook is not available here"));
		}

		public static void LogOut()
		{
			Record("LogOut");
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Record("API " + method + " " + query);
			if (callback != null) callback(new Result("not logged in"));
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			Record("AppRequest " + title + " to " + (to == null ? "" : string.Join(",", new List<string>(to).ToArray())) + " data " + data);
			if (callback != null) callback(new Result("not logged in"));
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			Record("GetAppLink");
			if (callback != null) callback(new Result("no app link"));
		}

		static void Record(string call)
		{
			sent.Add(call);
			Debug.Log("FB." + call + " (Facebook stand-in)");
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
			{
				Record("Mobile.AppInvite " + appLinkUrl + " " + previewImageUrl);
				if (callback != null) callback(new Result("not logged in"));
			}

			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
			{
				Record("Mobile.FetchDeferredAppLinkData");
				if (callback != null) callback(new Result("no app link"));
			}
		}

		// The answer to every call here: an error, no data.
		sealed class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult, IAppLinkResult
		{
			readonly string m_Error;

			public Result(string error)
			{
				m_Error = error;
			}

			public string Error { get { return m_Error; } }
			public string RawResult { get { return string.Empty; } }
			public IDictionary<string, object> ResultDictionary { get { return new Dictionary<string, object>(); } }
			public string Url { get { return string.Empty; } }
			public string TargetUrl { get { return string.Empty; } }
		}
	}
}
