/*
 * Connects the game to its server. Awake creates the HTTP transport and reads the player's ids
 * from a file. InitUserDataContext logs in, then chains the activity and notice config requests.
 * The public calls turn their arguments into a parameter dictionary for Post, which uses
 * BuildRequest to add the stored ids and HandleAnswer to turn a transport error into a status-0
 * answer or a net-scout retry. ValidateReceipt and loadTextureFile use the transport directly.
 * Binding, conflict resolution and sign-out all change _userIDData, save it to the file and report
 * the login state through socialIDLoginStatusChangedSignal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using Alsanor.Lambda.Control.Monad;
using Alsanor.Services.Identity;
using GooglePlayGames;
using Pitaya.Utils;

namespace Pitaya.Services
{
	/// <summary>
	/// The client of the game server: each call builds its request (a JSON body with the player's ids
	/// and the call's parameters, POSTed to serverUrl + route) and hands the server's JSON answer
	/// ({"status": ..., "content": ...}) to the caller's callback. When no answer comes (no connection),
	/// the callback gets {"status":0,"error":...}, isServerConect turns false, and a call made with
	/// showNetScout tells the net scout instead (error signal with a retry). The player's server ids
	/// are kept on the device.
	/// </summary>
	public class PitayaService : MonoBehaviour, IPitayaService
	{
		// the server keeps Japan time; callers shift server dates by this too
		private const int SERVER_UTC_OFFSET_HOURS = 9;
		/// <summary>
		/// This is the only status treated as success. Any other status, including the 0 that
		/// HandleAnswer builds for a failed connection, counts as failure in the handlers here.
		/// </summary>
		private const int STATUS_OK = 200;
		/// <summary>
		/// social/bind returns this when the Google Play id already belongs to another account;
		/// BindSocialID then raises OnSocialConflictIDCallback instead of binding.
		/// </summary>
		private const int STATUS_SOCIAL_ID_CONFLICT = 409;
		/// <summary>
		/// File name under Application.persistentDataPath (see UserIDDataPath) where the ids are
		/// stored as JSON.
		/// </summary>
		private const string USER_ID_DATA_FILENAME = "pitayaUserIDData";
		/// <summary>
		/// Server timestamps are milliseconds counted from this UTC instant.
		/// </summary>
		private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// the game server: the stand-in on this machine (stubs/GameServer)
		public string serverUrl = "http://localhost:5080/pitaya";

		/// <summary>
		/// Created in Awake. Every request in this class goes through it, so no call works before
		/// Awake has run.
		/// </summary>
		private IRestfulTransport _transport;
		/// <summary>
		/// The ids sent with every request. Loaded in Awake and changed by login, bind, conflict
		/// resolution and sign-out, each of which writes it back with SaveUserIDData.
		/// </summary>
		private PitayaUserIDData _userIDData;
		/// <summary>
		/// Set only by InitUserDataContext, so that SyncConflictUserID can replace and save the
		/// local user. Until then both stay null and that step is skipped.
		/// </summary>
		private IUser _user;
		private SaveUserSignal _saveUser;
		private static string _clipboard = string.Empty;

		/// <summary>
		/// All three may stay null, and every use in this class checks for null first.
		/// </summary>
		public ServerCommunicationErrorSignal serverCommunicationErrorSignal { private get; set; }
		public ServerCommunicationSignal serverCommunicationSignal { private get; set; }
		public SocialIDLoginStatusChangedSignal socialIDLoginStatusChangedSignal { private get; set; }

		/// <summary>
		/// Starting with empty delegates lets the handlers invoke these events without a null
		/// check, even when nobody has subscribed.
		/// </summary>
		public event Action<SocialConflictData> OnSocialConflictIDCallback = delegate { };
		public event Action OnBindSocialIDCallback = delegate { };
		public event Action OnResolveConflictCallback = delegate { };

		/// <summary>
		/// ReadGmCommandFromBucket calls this with the answer's content on success. It is not part
		/// of IPitayaService.
		/// </summary>
		public Action<JSONNode> readFinishedCallBack { get; set; }

		/// <summary>
		/// This has a public setter, and nowDate is only right if gameTimeOfLastSynServer is set to
		/// Time.realtimeSinceStartup at the same moment, as Awake does.
		/// </summary>
		public DateTime serverDate { get; set; }

		public float gameTimeOfLastSynServer { get; set; }

		/// <summary>
		/// This class only ever sets it to false, on a transport error in HandleAnswer or
		/// ValidateReceipt; setting it back to true is up to callers.
		/// </summary>
		public bool isServerConect { get; set; }

		/// <summary>
		/// True from InitUserDataContext until the activity/config answer arrives or the login
		/// fails.
		/// </summary>
		public bool isOnCommunication { get; set; }

		public string invite_id { get; set; }

		/// <summary>
		/// Null until a notice/config answer with status 200 arrives.
		/// </summary>
		public JSONNode jsonNoticeConfig { get; private set; }

		/// <summary>
		/// Starts as an empty array in Awake and is replaced only by a successful activity/config
		/// answer, so a failed request keeps the previous array.
		/// </summary>
		public JSONNode activityArray { get; private set; }

		/// <summary>The server's time now: the last synced server date and the game time since.</summary>
		public DateTime nowDate
		{
			// Example: a sync at game time 100 s, read at 160 s, gives serverDate plus 60 seconds.
			// realtimeSinceStartup is not affected by Time.timeScale.
			get { return serverDate.AddSeconds(Time.realtimeSinceStartup - gameTimeOfLastSynServer); }
		}

		void Awake()
		{
			// The transport and the ids must exist before anything calls in, since Post and
			// BuildRequest use both.
			_transport = new HttpTransport();
			_userIDData = LoadUserIDData();
			activityArray = JSON.Factory.CreateArray();
			invite_id = string.Empty;

			// until the server tells its time, the device clock in the server's zone
			serverDate = DateTime.UtcNow.AddHours(SERVER_UTC_OFFSET_HOURS);
			// Paired with serverDate so that nowDate starts from zero elapsed seconds.
			gameTimeOfLastSynServer = Time.realtimeSinceStartup;
		}

		public DateTime DateTimeFromUnixTimestampMillis(long millis)
		{
			// Example: 1500 gives the epoch plus 1.5 seconds. The result is UTC, with no server
			// offset added.
			return UNIX_EPOCH.AddMilliseconds(millis);
		}

		public PitayaUserIDData GetPitayaUserIDData()
		{
			// Returns the same object this class uses, so a caller's changes reach the next
			// request and the next save.
			return _userIDData;
		}

		public void GetServiceID(out bool isSdkHasLogin, out string serviceID)
		{
			// isSdkHasLogin is true only when a Google Play id is stored. serviceID is the stored
			// server user id, as loaded from the file or set by the last login answer.
			isSdkHasLogin = IsLoggedIn();
			serviceID = _userIDData.user_id;
		}

		/// <summary>Whether a Google Play id is bound to the player's server account.</summary>
		public bool IsLoggedIn()
		{
			return !string.IsNullOrEmpty(_userIDData.google_play_id);
		}

		#region account

		/// <summary>Keeps the user and its save signal, then signs in to the server with the device's ids.</summary>
		public void InitUserDataContext(IUser user, SaveUserSignal saveUser)
		{
			_user = user;
			_saveUser = saveUser;

			// on communication until the login and its activity config are answered (InitApp waits for it)
			isOnCommunication = true;
			// The body carries only the ids that BuildRequest adds.
			var parameters = new Dictionary<string, object>();
			// Sent without the net scout, so a failed connection arrives as a status 0 answer,
			// which OnLoginAnswer treats as failure.
			Post("user/login", parameters, OnLoginAnswer, false);
		}

		private void OnLoginAnswer(string json)
		{
			JSONNode answer = ParseAnswer(json);
			// An unparsable body, a failed connection or any status other than 200 ends the
			// start-up chain here. isOnCommunication is cleared so nothing waits forever, and the
			// activity and notice configs are not requested.
			if (answer == null || answer.GetInt("status", 0) != STATUS_OK)
			{
				isOnCommunication = false;
				return;
			}
			JSONNode content = answer.GetNode("content", null);
			if (content != null)
			{
				// Each field falls back to the value already held, so a missing key keeps the
				// stored one. The file is rewritten even if nothing changed.
				_userIDData.user_id = content.GetString("user_id", _userIDData.user_id);
				_userIDData.password = content.GetString("password", _userIDData.password);
				invite_id = content.GetString("invite_code", invite_id);
				SaveUserIDData();
				Log.Info("PITAYA : LOGGED IN AS " + _userIDData.user_id);
			}
			// Both requests start together, but only the activity/config answer clears
			// isOnCommunication, so the notice config can arrive after start-up counts as done.
			SyncActivityConfig();
			Post("notice/config", new Dictionary<string, object>(), OnNoticeConfigAnswer, false);
		}

		private void OnNoticeConfigAnswer(string json)
		{
			JSONNode answer = ParseAnswer(json);
			if (answer != null && answer.GetInt("status", 0) == STATUS_OK)
			{
				jsonNoticeConfig = answer.GetNode("content", null);
			}
		}

		public void SyncActivityConfig()
		{
			Post("activity/config", new Dictionary<string, object>(), delegate(string json)
			{
				JSONNode answer = ParseAnswer(json);
				if (answer != null && answer.GetInt("status", 0) == STATUS_OK)
				{
					// On failure the old array stays, but isOnCommunication is cleared either way.
					activityArray = answer.GetCollection("content", JSON.Factory.CreateArray());
				}
				isOnCommunication = false;
			}, false);
		}

		/// <summary>Signs in to Google Play (silent: without its dialog) and binds the Google Play id to the
		/// player's server account.</summary>
		public void GooglePlaySignin(bool silent)
		{
			var provider = new GooglePlayIdentityProvider();
			provider.Silent = silent;
			// An identity goes on to BindSocialID. No identity means the sign-in failed, and the
			// unchanged login state is still dispatched.
			provider.Authenticate(delegate(Maybe<Identity> result)
			{
				result.From(
					identity =>
					{
						BindSocialID(identity);
						return true;
					},
					() =>
					{
						Log.Info("PITAYA : GOOGLE PLAY SIGN IN FAILED");
						DispatchLoginStatus();
						return false;
					});
			});
		}

		private void BindSocialID(Identity identity)
		{
			var parameters = new Dictionary<string, object>();
			// The body also carries this device's ids from BuildRequest, so the server binds the
			// Google Play id to the current account.
			parameters["google_play_id"] = identity.id;
			parameters["social_name"] = identity.name ?? string.Empty;
			Post("social/bind", parameters, delegate(string json)
			{
				JSONNode answer = ParseAnswer(json);
				// A missing or unparsable answer counts as status 0 and falls through to the last
				// branch.
				int status = answer == null ? 0 : answer.GetInt("status", 0);
				if (status == STATUS_OK)
				{
					// The id is stored only after the server accepts the bind. It is then saved,
					// the state is dispatched and the event is raised, in that order.
					_userIDData.google_play_id = identity.id;
					SaveUserIDData();
					DispatchLoginStatus();
					OnBindSocialIDCallback();
				}
				else if (status == STATUS_SOCIAL_ID_CONFLICT && answer.GetNode("content", null) != null)
				{
					// the Google Play id is bound to another account: the player chooses
					JSONNode content = answer.GetNode("content", null);
					// The other account's data is read into a separate User. Nothing local changes
					// until SyncConflictUserID runs.
					var conflictUser = new User();
					conflictUser.UpdateData(content.GetNode("user_data", null));
					var socialData = new SocialData(identity.provider, identity.id, identity.name);
					// With a Google Play id already bound here, the conflict is old id against new
					// id. Without one, it is no id against the id held by the other account.
					var conflictType = IsLoggedIn()
						? SocialConflictData.SocialConflictType.OLD_SOCIALID_VS_NEW_SOCIALID
						: SocialConflictData.SocialConflictType.NO_SOCIALID_VS_OLD_SOCIALID;
					// The other account's user id (empty if absent) is what SyncConflictUserID
					// later sends as conflict_user_id.
					OnSocialConflictIDCallback(new SocialConflictData(conflictUser, conflictType, socialData, content.GetString("user_id", string.Empty)));
				}
				else
				{
					// Any other status, including a 409 without content, only dispatches the
					// unchanged state again.
					DispatchLoginStatus();
				}
			}, false);
		}

		/// <summary>The player chose the account the social id is bound to: the device takes that account,
		/// and its user data replaces the local one.</summary>
		public void SyncConflictUserID(SocialConflictData conflictData)
		{
			var parameters = new Dictionary<string, object>();
			parameters["conflict_user_id"] = conflictData.conflictUserId;
			Post("social/resolve_conflict", parameters, delegate(string json)
			{
				JSONNode answer = ParseAnswer(json);
				// On failure nothing changes, and neither the login signal nor
				// OnResolveConflictCallback fires.
				if (answer == null || answer.GetInt("status", 0) != STATUS_OK)
				{
					return;
				}
				JSONNode content = answer.GetNode("content", null);
				// The user id comes from the conflict data rather than the answer; the password
				// comes from the answer when it has one.
				_userIDData.user_id = conflictData.conflictUserId;
				if (content != null)
				{
					_userIDData.password = content.GetString("password", _userIDData.password);
				}
				if (conflictData.conflictSocialData != null)
				{
					_userIDData.google_play_id = conflictData.conflictSocialData.SocialID;
				}
				SaveUserIDData();
				if (_user != null && conflictData.conflictUserData != null)
				{
					// ExportLocal followed by UpdateLocal copies the other account's data over the
					// local user, and Dispatch(false) stores it.
					_user.UpdateLocal(conflictData.conflictUserData.ExportLocal());
					if (_saveUser != null)
					{
						_saveUser.Dispatch(false);
					}
				}
				DispatchLoginStatus();
				OnResolveConflictCallback();
			}, false);
		}

		public void SignOut()
		{
			// Signs out of Play Games, then clears the id only locally; this call sends nothing to
			// the server.
			PlayGamesPlatform.Instance.SignOut();
			_userIDData.google_play_id = string.Empty;
			SaveUserIDData();
			DispatchLoginStatus();
		}

		private void DispatchLoginStatus()
		{
			if (socialIDLoginStatusChangedSignal != null)
			{
				socialIDLoginStatusChangedSignal.Dispatch(IsLoggedIn());
			}
		}

		#endregion

		#region game data

		public void getServerDate(RestfulCallback callback)
		{
			// The answer goes to the caller unparsed; this class does not update serverDate from
			// it.
			Post("time/now", new Dictionary<string, object>(), callback, false);
		}

		public void pushLog(Dictionary<string, string> log)
		{
			var parameters = new Dictionary<string, object>();
			parameters["log"] = log;
			// With no callback, a failure is only logged by HandleAnswer.
			Post("log/push", parameters, null, false);
		}

		public void checkIn(RestfulCallback callback, bool showNetScout, List<string> timeLimit)
		{
			// The three check-in calls differ only in route. A null timeLimit is sent as an empty
			// list.
			Post("checkin/do", TimeLimitParameters(timeLimit), callback, showNetScout);
		}

		public void getCheckIn(RestfulCallback callback, bool showNetScout, List<string> timeLimit)
		{
			Post("checkin/get", TimeLimitParameters(timeLimit), callback, showNetScout);
		}

		public void eventCheckIn(RestfulCallback callback, bool showNetScout, List<string> timeLimit)
		{
			Post("checkin/event", TimeLimitParameters(timeLimit), callback, showNetScout);
		}

		public void checkAll(RestfulCallback callback, bool showNetScout)
		{
			Post("checkin/continuous", new Dictionary<string, object>(), callback, showNetScout);
		}

		/// <summary>Reports a change of the player's coins or diamonds and its source (the law on paid
		/// currency asks the server to keep them).</summary>
		public void syncEcnomicLaw(object change, string source, RestfulCallback callback = null)
		{
			var parameters = new Dictionary<string, object>();
			parameters["change"] = change;
			parameters["source"] = source;
			Post("economy/sync", parameters, callback, false);
		}

		public void syncPlayerData(string userName, string avatar, int totalStars, int levelCount, int currentLevel, int levelStars, int levelScore,
			int recieveHeart, int eventLevelCount, string banner, RestfulCallback callback, bool showNetScout)
		{
			var parameters = new Dictionary<string, object>();
			parameters["name"] = userName;
			parameters["avatar"] = avatar;
			parameters["stars"] = totalStars;
			parameters["level_count"] = levelCount;
			parameters["current_level"] = currentLevel;
			parameters["level_stars"] = levelStars;
			parameters["level_score"] = levelScore;
			parameters["recieve_heart"] = recieveHeart;
			parameters["event_level_count"] = eventLevelCount;
			parameters["banner"] = banner;
			// With showNetScout set, a failed sync raises the retry signal instead of calling
			// callback.
			Post("player/sync", parameters, callback, showNetScout);
		}

		public void syncFBFriendIds(string facebookIds)
		{
			var parameters = new Dictionary<string, object>();
			parameters["fb_ids"] = facebookIds;
			Post("friend/sync_fb", parameters, null, false);
		}

		public void getRankList(int page, string userName, string avatar, int eventLevelCount, int totalStars, string banner, RestfulCallback callback)
		{
			var parameters = new Dictionary<string, object>();
			parameters["page"] = page;
			parameters["name"] = userName;
			parameters["avatar"] = avatar;
			parameters["event_level_count"] = eventLevelCount;
			parameters["stars"] = totalStars;
			parameters["banner"] = banner;
			Post("rank/list", parameters, callback, false);
		}

		public void getLevelScore(int level, int count, RestfulCallback callback)
		{
			var parameters = new Dictionary<string, object>();
			parameters["level"] = level;
			parameters["count"] = count;
			Post("rank/level", parameters, callback, false);
		}

		#endregion

		#region friends and invites

		public void getFriendList(FriendType type, RestfulCallback callback)
		{
			var parameters = new Dictionary<string, object>();
			// Only InvitedFriend maps to "invited"; every other value, including AllFriend, sends
			// "all".
			parameters["type"] = type == FriendType.InvitedFriend ? "invited" : "all";
			Post("friend/list", parameters, callback, false);
		}

		public void searchByCode(string code, RestfulCallback callback)
		{
			Post("friend/search", CodeParameters(code), callback, false);
		}

		public void addFriendByCode(string code, RestfulCallback callback)
		{
			Post("friend/add_by_code", CodeParameters(code), callback, false);
		}

		public void addFriendById(string uid, RestfulCallback callback)
		{
			var parameters = new Dictionary<string, object>();
			parameters["uid"] = uid;
			Post("friend/add", parameters, callback, false);
		}

		public void deleteFriend(string uid, RestfulCallback callback)
		{
			var parameters = new Dictionary<string, object>();
			parameters["uid"] = uid;
			Post("friend/delete", parameters, callback, false);
		}

		public void getInviteCode(SocialType type, RestfulCallback callback)
		{
			var parameters = new Dictionary<string, object>();
			// Example: SocialType.Facebook is sent as "facebook".
			parameters["social"] = type.ToString().ToLowerInvariant();
			Post("invite/code", parameters, callback, false);
		}

		public void getInviteCount(RestfulCallback callback)
		{
			Post("invite/count", new Dictionary<string, object>(), callback, false);
		}

		/// <summary>Asks the server for the player's invite (code, text, link) for that network and shares
		/// it there: a Facebook app invite, otherwise the phone's share sheet.</summary>
		public void inviteShare(SocialType type)
		{
			getInviteCode(type, delegate(string json)
			{
				CodeData invite = null;
				try
				{
					// Whether parsing throws or yields the status 0 failure answer from
					// HandleAnswer, the check below stops the share.
					invite = JSON.Deserialize<CodeData>(json);
				}
				catch (Exception e)
				{
					Log.Warning("PITAYA : invalid invite answer " + json, e.Message);
				}
				if (invite == null || invite.status != STATUS_OK)
				{
					Log.Info("PITAYA : NO INVITE TO SHARE ON " + type);
					return;
				}
				// The code becomes invite_id even when the sharing below does nothing.
				invite_id = invite.code;
				string link = invite.facebook != null ? invite.facebook.link : string.Empty;
				if (type == SocialType.Facebook)
				{
					// The Facebook path needs a FacebookService on the same GameObject. Without
					// one, nothing is shared and nothing is logged.
					var facebookService = GetComponent<FacebookService>();
					if (facebookService != null)
					{
						facebookService.AppInvite(invite.code);
					}
				}
				else
				{
					// link stays empty when the answer has no facebook part.
					SocialConnector.Share(invite.content, link, string.Empty);
				}
			});
		}

		#endregion

		#region mail

		public void getMailList(RestfulCallback callback)
		{
			Post("mail/list", new Dictionary<string, object>(), callback, false);
		}

		public void sendMail(string type, string receivers, int num = 1, RestfulCallback callback = null)
		{
			var parameters = new Dictionary<string, object>();
			parameters["type"] = type;
			parameters["receivers"] = receivers;
			// num defaults to 1 and is sent unchanged.
			parameters["num"] = num;
			Post("mail/send", parameters, callback, false);
		}

		public void recieveMail(string mids, RestfulCallback callback)
		{
			var parameters = new Dictionary<string, object>();
			parameters["mids"] = mids;
			Post("mail/receive", parameters, callback, false);
		}

		#endregion

		#region gm commands

		public void ReadGmCommandFromBucket()
		{
			Post("gm/read", new Dictionary<string, object>(), delegate(string json)
			{
				JSONNode answer = ParseAnswer(json);
				if (answer != null && answer.GetInt("status", 0) == STATUS_OK && readFinishedCallBack != null)
				{
					// Passes the answer's content when present, otherwise the whole answer.
					readFinishedCallBack(answer.GetNode("content", answer));
				}
			}, false);
		}

		public void WriteGmCommandToBucket(JSONArray commands)
		{
			var parameters = new Dictionary<string, object>();
			parameters["data"] = commands;
			// No callback is given, so a failure is only logged.
			Post("gm/write", parameters, null, false);
		}

		#endregion

		#region purchases and files

		/// <summary>Has the server check a store receipt; the callback gets the HTTP answer as it came: the
		/// response headers (status line under "STATUS") and the body; both empty without connection.</summary>
		public void ValidateReceipt(string productId, string transactionId, string receipt, string store, Action<Dictionary<string, string>, string> callback)
		{
			var parameters = new Dictionary<string, object>();
			parameters["product_id"] = productId;
			parameters["transaction_id"] = transactionId;
			parameters["receipt"] = receipt;
			parameters["store"] = store;
			// Built like the other requests but sent without Post, so there is no net scout and no
			// retry.
			RestfulRequest request = BuildRequest("payment/validate", parameters);
			_transport.Send(request, delegate(RestfulResponse response)
			{
				if (response.error != null)
				{
					// Clears isServerConect as HandleAnswer does; the callback below still runs.
					isServerConect = false;
					Log.Warning("PITAYA : RECEIPT OF " + productId + " NOT VALIDATED", response.error);
				}
				if (callback != null)
				{
					callback(response.headers, response.text);
				}
			});
		}

		/// <summary>Loads a picture the server keeps (the notices' pictures); null when none came.</summary>
		public void loadTextureFile(string folder, string fileName, Action<Texture2D> callback)
		{
			// An empty or null folder falls back to "notice". The file name is escaped but the
			// folder is not. Example: folder null and file "a b.png" give
			// serverUrl/files/notice/a%20b.png.
			string path = string.IsNullOrEmpty(folder) ? "notice" : folder;
			var request = new RestfulRequest("GET", serverUrl + "/files/" + path + "/" + Uri.EscapeDataString(fileName), string.Empty);
			_transport.Send(request, delegate(RestfulResponse response)
			{
				Texture2D texture = null;
				if (response.error == null)
				{
					// When decoding succeeds, LoadImage resizes the texture to the image's own
					// size, replacing the 2x2.
					texture = new Texture2D(2, 2);
					// Bytes that LoadImage cannot decode make it return false, and the callback
					// then gets null.
					if (!texture.LoadImage(response.bytes))
					{
						texture = null;
					}
				}
				if (callback != null)
				{
					callback(texture);
				}
			});
		}

		#endregion

		#region native utility plugin

		public static void _UtilityPlugin_copyClipbord(string text)
		{
			// no phone clipboard here: the text is kept by the game
			_clipboard = text ?? string.Empty;
			Debug.Log("PITAYA : COPIED TO CLIPBOARD " + _clipboard);
		}

		public static bool _UtilityPlugin_AndroidCanopenApp(string packageName)
		{
			// no other app is installed here
			return false;
		}

		#endregion

		#region requests

		private void Post(string route, Dictionary<string, object> parameters, RestfulCallback callback, bool showNetScout)
		{
			// The ids in the body are those held at call time. A retry from HandleAnswer calls
			// Post again, so it picks up the ids held at that later moment.
			RestfulRequest request = BuildRequest(route, parameters);
			if (showNetScout && serverCommunicationSignal != null)
			{
				// Dispatch(false) here and Dispatch(true) when any answer arrives bracket the wait
				// for the net scout, but only for calls made with showNetScout.
				serverCommunicationSignal.Dispatch(false);
			}
			_transport.Send(request, delegate(RestfulResponse response)
			{
				HandleAnswer(route, parameters, response, callback, showNetScout);
			});
		}

		private void HandleAnswer(string route, Dictionary<string, object> parameters, RestfulResponse response, RestfulCallback callback, bool showNetScout)
		{
			if (showNetScout && serverCommunicationSignal != null)
			{
				serverCommunicationSignal.Dispatch(true);
			}

			if (response.error != null)
			{
				isServerConect = false;
				Log.Warning("PITAYA : " + route + " FAILED", response.error);
				if (showNetScout && serverCommunicationErrorSignal != null)
				{
					// With the net scout, callback is not called on failure. Instead the error
					// signal gets an action that reruns Post with the same route, parameters and
					// callback, along with the code "0".
					serverCommunicationErrorSignal.Dispatch(() => Post(route, parameters, callback, showNetScout), "0");
					return;
				}
				if (callback != null)
				{
					var failure = new Dictionary<string, object>();
					failure["status"] = 0;
					failure["error"] = response.error;
					// Handlers compare this status with 200, so the built answer counts as
					// failure.
					callback(JSON.Serialize(failure));
				}
				return;
			}

			if (callback != null)
			{
				// A response without a transport error is passed on as raw text, whatever its
				// status; parsing and checking status are left to the callback.
				callback(response.text);
			}
		}

		private RestfulRequest BuildRequest(string route, Dictionary<string, object> parameters)
		{
			// The parameters are copied, so the caller's dictionary stays unchanged. The ids are
			// written last and overwrite any parameter with the same key.
			var body = new Dictionary<string, object>(parameters);
			body["user_id"] = _userIDData.user_id;
			body["password"] = _userIDData.password;
			body["device_id"] = _userIDData.device_id;
			var request = new RestfulRequest("POST", serverUrl + "/" + route, JSON.Serialize(body));
			request.headers["Content-Type"] = "application/json";
			return request;
		}

		private static Dictionary<string, object> TimeLimitParameters(List<string> timeLimit)
		{
			var parameters = new Dictionary<string, object>();
			parameters["time_limit"] = timeLimit ?? new List<string>();
			return parameters;
		}

		private static Dictionary<string, object> CodeParameters(string code)
		{
			var parameters = new Dictionary<string, object>();
			parameters["code"] = code;
			return parameters;
		}

		private static JSONNode ParseAnswer(string json)
		{
			try
			{
				// Returning null on bad JSON lets the handlers treat it like a failed status.
				return JSON.Deserialize(json);
			}
			catch (Exception e)
			{
				Log.Warning("PITAYA : invalid answer " + json, e.Message);
				return null;
			}
		}

		#endregion

		#region ids kept on the device

		private static string UserIDDataPath
		{
			get { return Path.Combine(Application.persistentDataPath, USER_ID_DATA_FILENAME); }
		}

		private static PitayaUserIDData LoadUserIDData()
		{
			PitayaUserIDData data = null;
			if (File.Exists(UserIDDataPath))
			{
				try
				{
					// A file that does not parse is logged and replaced by a fresh object below,
					// which drops the stored ids.
					data = JSON.Deserialize<PitayaUserIDData>(File.ReadAllText(UserIDDataPath, Encoding.UTF8));
				}
				catch (Exception e)
				{
					Log.Warning("PITAYA : could not read the ids kept on the device", e.Message);
				}
			}
			if (data == null)
			{
				data = new PitayaUserIDData();
			}
			if (string.IsNullOrEmpty(data.device_id))
			{
				// A device_id filled in here is not written to the file until some later
				// SaveUserIDData call.
				data.device_id = Alsanor.DeviceInfo.DeviceId.uniqueIdentifier;
			}
			return data;
		}

		private void SaveUserIDData()
		{
			// Overwrites the file with the whole object, encoded as UTF-8.
			File.WriteAllText(UserIDDataPath, JSON.Serialize(_userIDData), Encoding.UTF8);
		}

		#endregion
	}
}
