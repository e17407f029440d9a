/*
 * Sends Facebook app requests in batches and polls the Graph API for incoming ones.
 * EnqueueAppRequest gathers recipients per request type in a cache, and Flush splits that cache
 * into calls of at most 50 ids. Each call pushes its type onto a queue that the completion
 * callback dequeues to attribute tracking, relying on completions arriving in send order. After
 * login, Update pulls the user's app requests every 31 seconds; unseen requests of a known type
 * are added to availableRequests and announced through onRequestsUpdate. Logout clears every
 * collection and stops polling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class FacebookRequestSubService : FacebookSubService
	{
		/// <summary>
		/// Seconds between pulls, compared against the time passed to Update.
		/// </summary>
		const float PULL_REQUEST_INTERVALL = 31f;
		const int MAX_REQUESTS_PER_CALL = 50;

		private readonly Queue<string> _sendRequestsType = new Queue<string> ();
		private TrackingService _trackingService;

		/// <summary>
		/// Ids already handled; only key presence is checked, so the stored value can be null.
		/// </summary>
		private readonly Dictionary<string, FBRequest> _allRequests = new Dictionary<string, FBRequest> ();
		private readonly IList<FBRequest> _availableRequests = new List<FBRequest> ();
		private class FBRequestData
		{
			public FBRequestData() {
				to = new List<string> ();
			}

			public string title { get; set; }

			public string message { get; set; }

			public List<string> to { get; private set; }

			public IDictionary<string,object> data { get; set; }
		};

		private bool _active;
		private float _nextPullRequests;

		/// <summary>
		/// Holds one pending batch per request type until Flush.
		/// </summary>
		private readonly IDictionary<string, FBRequestData> _requestCache = new Dictionary<string, FBRequestData> ();

		/// <summary>
		/// Starts with an empty delegate so invoking it never needs a null check.
		/// </summary>
		private Action _onRequestsUpdate = delegate {};
		public event Action onRequestsUpdate {
			add { _onRequestsUpdate += value; }
			remove { _onRequestsUpdate -= value; }
		}

		public IList<FBRequest> availableRequests {
			get { 
				return _availableRequests;
			}
		}

		public int availableRequestCount {
			get {
				return availableRequests.Count;
			}
		}


		public FacebookRequestSubService (FacebookService facebookService, TrackingService trackingService) : base (facebookService)
		{
			_trackingService = trackingService;

			// Polling begins at login; since _nextPullRequests starts at 0, the first Update after
			// login pulls at once.
			_facebookService.onLogin += () => {
				_active = true;
			};
			_facebookService.onLogout += OnLogout;
		}

		public override void Update (float currentTime)
		{
			if (_active && currentTime > _nextPullRequests) {
				PullRequests ();
				_nextPullRequests = currentTime + PULL_REQUEST_INTERVALL;
			}
		}

		public void EnqueueAppRequest (string type, string to, string title, string message, IDictionary<string,object> data = null)
		{
			EnqueueAppRequest (type, new[]{to}, title, message, data);
		}

		public void EnqueueAppRequest (string type, string[] to, string title, string message, IDictionary<string,object> data = null)
		{
			FBRequestData r;
			// The first enqueue of a type fixes its title, message and data; later calls for that
			// type only append recipients, duplicates included.
			if (!_requestCache.TryGetValue (type, out r)) {
				_requestCache [type] = r = new FBRequestData {
					title = title,
					message = message,
					data = data
				};
			}
			r.to.AddRange (to);		
		}

		public void Flush ()
		{
			foreach (var kv in _requestCache) {
				var req = kv.Value;

				var to = req.to.ToArray ();

				for (int i = 0; i < to.Length; i += MAX_REQUESTS_PER_CALL) {
					// The last batch takes the remainder: 120 recipients go out as 50, 50 and 20,
					// while exactly 50 go out in one call.
					int count = i + MAX_REQUESTS_PER_CALL >= to.Length ? to.Length - i : MAX_REQUESTS_PER_CALL;
					var to_batch = new string[count];
					Array.Copy (to, i, to_batch, 0, count);
					SendAppRequest (req.title, req.message, req.data, to_batch);
				}
			}				

			// Cleared only after every batch has been handed to the SDK.
			_requestCache.Clear ();	
		}

		private void SendAppRequest (string title, string message, IDictionary<string,object> data = null, string[] to = null)
		{
			// Falls back to "unknown" when data has no "type" entry, so the tracking queue still
			// gets one entry per call.
			string type = "unknown";
			if (data != null && data.ContainsKey ("type")) {
				type = data ["type"].ToString ();	
			}
			_sendRequestsType.Enqueue (type);
			// The data dictionary travels as a MiniJSON string in the request's data field.
			string dataStr = (data == null) ? string.Empty : Json.Serialize (data);
			FB.AppRequest (message, to, null, null, null, dataStr, title, OnAppRequestCompleted);
		}

		public FBRequest GetFacebookRequest (string id)
		{
			for (int i = 0; i < availableRequestCount; i++) {
				var request = _availableRequests [i];
				if (request.id == id) {
					return request;
				}
			}
			return null;
		}

		public void DeleteRequest (string id)
		{
			for (int i = 0; i < availableRequestCount; i++) {
				var request = _availableRequests [i];
				if (request.id == id) {
					// The request is removed locally and announced before the Graph API delete is
					// issued.
					_availableRequests.RemoveAt (i);
					_onRequestsUpdate ();
					FB.API ("/" + id, HttpMethod.DELETE, OnRequestDeleted);		
					break;
				}
			}
		}

		void OnAppRequestCompleted (IAppRequestResult result)
		{
			if (_trackingService != null) {
				TrackRequest (result);	
			}
		}

		void TrackRequest (IResult result)
		{
			if (result != null && result.Error == null && result.RawResult != null) {					
				var dict = JSON.Deserialize (result.RawResult);
				// Tracking needs both the "request" id and the recipient list; otherwise nothing
				// is dequeued.
				if (dict.HasKey ("request") && dict.HasKey ("to") && _sendRequestsType.Count > 0) {
					var usersIdlist = new List<string> ();

					IList<JSONNode> ids = dict.GetCollection ("to");
					for (int i = 0, count = ids.Count; i < count; i++) {									
						var idNode = ids [i];
						usersIdlist.Add (idNode.AsString ());
					}		
					// The type is lowercased before tracking.
					var requestType = _sendRequestsType.Dequeue ().ToLower ();					
					_trackingService.TrackFacebookRequestsSend (requestType, string.Join (",", usersIdlist.ToArray ()), dict.GetString ("request"), usersIdlist.Count);
				}
			}
		}

		private void PullRequests ()
		{
			Log.Info ("FACEBOOK : PULLING REQUESTS");
			FB.API ("/me/apprequests?fields=id,data,created_time,from.first_name,from.id", HttpMethod.GET, OnPullRequestsComplete);
		}

		void OnPullRequestsComplete (IGraphResult result)
		{
			// On error nothing changes, and the next pull waits for the usual interval.
			if (result.Error != null) {
				Log.Info ("Could not fetch Facebook requests " + result.Error);
				return;
			}

			var dict = result.ResultDictionary;
			var data = (IList)dict ["data"];
					
			var hadNewRequests = false;

			for (int i = 0, count = data.Count; i < count; i++) {
				var item = (IDictionary)data [i];
				var id = (string)item ["id"];
				// Requests already in _allRequests are skipped, so each id is added once per login
				// session.
				if (!_allRequests.ContainsKey (id)) {
					var request = new FBRequest (id);
					hadNewRequests |= CompleteRequest (request, (Dictionary<string,object>)item);
				}
			}

			if (hadNewRequests) {
				_onRequestsUpdate ();
			}

			Log.Info ("FACEBOOK : FETCHED REQUESTS " + data.Count + " / " + _allRequests.Count);
		}

		bool CompleteRequest (FBRequest fbRequest, IDictionary<string,object> data)
		{				
			var hadNewRequests = false;
			fbRequest.content = data;
			if (IsKnownRequestType (fbRequest)) {
				// Only known types are recorded, so a request of unknown type is examined again on
				// every pull.
				_allRequests [fbRequest.id] = null;
				_availableRequests.Add (fbRequest);	
				hadNewRequests = true;
			}
			return hadNewRequests;
		}

		bool IsKnownRequestType (FBRequest request)
		{						
			var type = false;
			foreach (string t in FBRequestType.all) {
				// This is a substring match: a request type counts as known when it contains any
				// entry of FBRequestType.all.
				if (request.type.Contains (t)) {
					type = true;
					break;
				}
			}
			return type;
		}

		void OnRequestDeleted (IGraphResult result)
		{

		}

		void OnDeepLinkReceived (IGraphResult result){
			
			var keyValuePairs = ParseDeepLinkURL (result.RawResult);
			if (keyValuePairs != null) {
				var separator = new string[] { "%2C" };
				// request_ids arrive URL-encoded, so "%2C" is the comma separating several ids.
				var ids = keyValuePairs ["request_ids"].Split (separator, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < ids.Length; ++i) {
					var requestId = ids [i];
					if (!_allRequests.ContainsKey (requestId)) {
						var request = new FBRequest (requestId);						
						// The id is recorded before the fetch, so a repeated link doesn't fetch it
						// twice.
						_allRequests [requestId] = request;
						FB.API ("/" + requestId, HttpMethod.GET, OnDeeplLinkRequestDataComplete);
					}
				}		
			}
		}

		private Dictionary<string, string> ParseDeepLinkURL (string url)
		{
			// Everything after the first "?" is split into key=value pairs; a repeated key keeps
			// its last value, and a URL without "?" yields null.
			var indexOfUnderscore = url.IndexOf ("?");
			if (indexOfUnderscore >= 0) {
				var urlAfterUnderscore = url.Substring (indexOfUnderscore + 1);
				var pairArray = urlAfterUnderscore.Split ('&');
				var keyValuePairs = new Dictionary<string, string> ();
				foreach (var pair in pairArray) {
					var data = pair.Split ('=');
					keyValuePairs [data [0]] = data [1];
				}
				return keyValuePairs;
			}
			return null;	
		}

		void OnDeeplLinkRequestDataComplete (IGraphResult result)
		{			
			var dict = result.ResultDictionary;
			var id = (string)dict ["id"];			
			// Uses the entry stored by OnDeepLinkReceived; listeners are notified even when the
			// type is unknown.
			var request = _allRequests [id];
			CompleteRequest (request, dict);
			_onRequestsUpdate ();
		}

		void OnLogout ()
		{
			// Clearing _sendRequestsType drops tracking for calls still in flight.
			_allRequests.Clear ();
			_availableRequests.Clear ();
			_requestCache.Clear ();
			_sendRequestsType.Clear ();
			_active = false;
		}
	}
}
