/*
 * Lists everything the game asks of its server client: login and social binding, the server clock,
 * check-ins, rankings, friends, invites, mail, receipts and server files. Most calls return the
 * server's answer as a JSON string through a RestfulCallback. The three signals are set from
 * outside, and the three events report the outcome of Google Play binding and of conflict
 * resolution.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using Pitaya.Utils;

namespace Pitaya.Services
{
	public interface IPitayaService
	{
		/// <summary>
		/// These are setter-only, so an implementation reads them but callers cannot. None of them
		/// has to be set.
		/// </summary>
		ServerCommunicationErrorSignal serverCommunicationErrorSignal { set; }
		ServerCommunicationSignal serverCommunicationSignal { set; }
		SocialIDLoginStatusChangedSignal socialIDLoginStatusChangedSignal { set; }

		event Action<SocialConflictData> OnSocialConflictIDCallback;
		event Action OnBindSocialIDCallback;
		event Action OnResolveConflictCallback;

		/// <summary>
		/// serverDate and gameTimeOfLastSynServer form a pair: nowDate adds the real time passed
		/// since the second to the first, so both must be set together.
		/// </summary>
		DateTime serverDate { get; set; }
		DateTime nowDate { get; }
		float gameTimeOfLastSynServer { get; set; }
		bool isServerConect { get; set; }
		bool isOnCommunication { get; set; }
		string invite_id { get; set; }
		JSONNode jsonNoticeConfig { get; }
		JSONNode activityArray { get; }

		DateTime DateTimeFromUnixTimestampMillis(long millis);
		PitayaUserIDData GetPitayaUserIDData();
		/// <summary>
		/// Returns whether a social login is held and the server user id, both as out parameters.
		/// </summary>
		void GetServiceID(out bool isSdkHasLogin, out string serviceID);
		bool IsLoggedIn();
		void GooglePlaySignin(bool silent);
		void SignOut();
		/// <summary>
		/// Starts the server login. In PitayaService, requests made before its answer arrives carry
		/// whatever ids are already stored.
		/// </summary>
		void InitUserDataContext(IUser user, SaveUserSignal saveUser);
		void SyncConflictUserID(SocialConflictData conflictData);
		void SyncActivityConfig();

		void getServerDate(RestfulCallback callback);
		void pushLog(Dictionary<string, string> log);
		void checkIn(RestfulCallback callback, bool showNetScout, List<string> timeLimit);
		void getCheckIn(RestfulCallback callback, bool showNetScout, List<string> timeLimit);
		void eventCheckIn(RestfulCallback callback, bool showNetScout, List<string> timeLimit);
		void checkAll(RestfulCallback callback, bool showNetScout);
		/// <summary>
		/// callback is optional here and in sendMail; without one, the answer is dropped.
		/// </summary>
		void syncEcnomicLaw(object change, string source, RestfulCallback callback = null);
		void syncPlayerData(string userName, string avatar, int totalStars, int levelCount, int currentLevel, int levelStars, int levelScore,
			int recieveHeart, int eventLevelCount, string banner, RestfulCallback callback, bool showNetScout);
		void syncFBFriendIds(string facebookIds);
		void getRankList(int page, string userName, string avatar, int eventLevelCount, int totalStars, string banner, RestfulCallback callback);
		void getLevelScore(int level, int count, RestfulCallback callback);
		void getFriendList(FriendType type, RestfulCallback callback);
		void searchByCode(string code, RestfulCallback callback);
		void addFriendByCode(string code, RestfulCallback callback);
		void addFriendById(string uid, RestfulCallback callback);
		void deleteFriend(string uid, RestfulCallback callback);
		void getInviteCode(SocialType type, RestfulCallback callback);
		void getInviteCount(RestfulCallback callback);
		void inviteShare(SocialType type);
		void getMailList(RestfulCallback callback);
		void sendMail(string type, string receivers, int num = 1, RestfulCallback callback = null);
		void recieveMail(string mids, RestfulCallback callback);
		/// <summary>
		/// Unlike the other calls, this callback gets the response headers and body rather than a
		/// single JSON string.
		/// </summary>
		void ValidateReceipt(string productId, string transactionId, string receipt, string store, Action<Dictionary<string, string>, string> callback);
		/// <summary>
		/// The callback gets null when no picture could be loaded.
		/// </summary>
		void loadTextureFile(string folder, string fileName, Action<Texture2D> callback);
	}
}
