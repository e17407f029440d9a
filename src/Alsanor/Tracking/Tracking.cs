using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Alsanor.Tracking
{
	/// <summary>Tracks the game's events for the tracking endpoint given at Init. Each event gets the base
	/// parameters (those of the providers, the Facebook user) and the time, and goes into the outbox
	/// (tracking/outbox.jsonl in the persistent data folder, one JSON object a line) from which it is
	/// sent; there is no tracking server here, so the events stay there (and each is logged). A session starts in the frame
	/// after Init and when the app comes back; it ends when the app is paused or quits: onSessionStart
	/// fills the start event's data (false: no event), onSessionEnd the end event's.</summary>
	public static class Tracking
	{
		private static readonly object _lock = new object();
		private static readonly List<ITrackingParameterProvider> _providers = new List<ITrackingParameterProvider>();
		private static readonly BaseParameters _baseParameters = new BaseParameters();
		private static string _url;
		private static string _folder;

		public static Func<Dictionary<string, object>, bool> onSessionStart { get; set; }

		public static Action<Dictionary<string, object>> onSessionEnd { get; set; }

		public static string facebookUserId { get; set; }

		public static ITrackingParameterProvider baseParameters
		{
			get { return _baseParameters; }
		}

		/// <summary>
		/// Track also works before Init, but then writes a null url. Init adds a persistent object
		/// that drives sessions.
		/// </summary>
		public static void Init(string url)
		{
			_url = url;
			_folder = Path.Combine(Application.persistentDataPath, "tracking");
			var session = new GameObject("Tracking");
			UnityEngine.Object.DontDestroyOnLoad(session);
			session.AddComponent<TrackingSession>();
		}

		public static void AddParameterProvider(ITrackingParameterProvider provider)
		{
			lock (_lock)
			{
				_providers.Add(provider);
			}
		}

		public static void Track(string name, Dictionary<string, object> parameters)
		{
			var data = new Dictionary<string, object>();
			// Base parameters go in first, so an event's own parameters overwrite matching keys.
			// ts is set last and overwrites any passed "ts".
			_baseParameters.AddParametersTo(data);
			if (parameters != null)
			{
				foreach (var pair in parameters)
					data[pair.Key] = pair.Value;
			}
			data["ts"] = Alsanor.ThreadSafe.Time.EpochTime();

			var line = JsonConvert.SerializeObject(new Dictionary<string, object> {
				{ "url", _url },
				{ "name", name },
				{ "data", data }
			});
			Debug.Log("TRACKING : " + line);
			// The lock keeps appends from different threads from interleaving lines in the outbox.
			lock (_lock)
			{
				// Falls back to the same folder, so events tracked before Init land in the same
				// outbox.
				var folder = _folder ?? Path.Combine(Application.persistentDataPath, "tracking");
				Directory.CreateDirectory(folder);
				File.AppendAllText(Path.Combine(folder, "outbox.jsonl"), line + "\n");
			}
		}

		internal static void StartSession()
		{
			var data = new Dictionary<string, object>();
			// A local copy keeps a handler reset between the check and the call from causing a
			// null call.
			var handler = onSessionStart;
			if (handler != null && handler(data))
				Track("session_start", data);
		}

		internal static void EndSession()
		{
			var data = new Dictionary<string, object>();
			// Unlike the start event, the end event cannot be vetoed: it is tracked whenever a
			// handler is set.
			var handler = onSessionEnd;
			if (handler != null)
			{
				handler(data);
				Track("session_end", data);
			}
		}

		private class BaseParameters : ITrackingParameterProvider
		{
			public void AddParametersTo(Dictionary<string, object> parameters)
			{
				ITrackingParameterProvider[] providers;
				lock (_lock)
				{
					// A snapshot taken under the lock lets providers run without holding it, while
					// the list may change meanwhile.
					providers = _providers.ToArray();
				}
				foreach (var provider in providers)
					provider.AddParametersTo(parameters);
				// Added after the providers, so this fbid overrides any a provider set.
				if (!string.IsNullOrEmpty(facebookUserId))
					parameters["fbid"] = facebookUserId;
			}
		}
	}
}
