// Stand-in for the Hex4 game server (Pitaya): the routes that PitayaService posts, each answered from the
// request and the players the server keeps, in the form that PitayaService and the game's callbacks read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pitaya.Server
{
	public class Routes
	{
		// check-in: today is already counted
		private const int STATUS_ALREADY_TODAY = 201;
		private const int STATUS_UNKNOWN_USER = 401;
		private const int STATUS_REFUSED = 403;
		private const int STATUS_NOT_FOUND = 404;
		// friends (SearchMediator, IntroMediator): already friends, the player's friends full, the other's full
		private const int STATUS_ALREADY_FRIENDS = 405;
		private const int STATUS_FRIENDS_FULL = 406;
		private const int STATUS_OTHER_FRIENDS_FULL = 407;
		// invite code (InviteCodeMediator, IntroMediator): credited, credited but already friends, the player
		// was invited before, its own code, the inviter's invites full
		private const int STATUS_INVITED_ALREADY_FRIENDS = 205;
		private const int STATUS_INVITED_BEFORE = 206;
		private const int STATUS_OWN_CODE = 408;
		private const int STATUS_INVITES_FULL = 409;
		// social/bind: the Google Play id belongs to another account
		private const int STATUS_SOCIAL_ID_CONFLICT = 409;
		// payment/validate (IAPService reads the HTTP status): the receipt is not valid
		private const int STATUS_RECEIPT_INVALID = 405;

		private const int MAX_FRIENDS = 100;
		private const int MAX_INVITES = 50;
		private const int RANK_PAGE_SIZE = 50;
		private const int MAX_LEVEL_RANK_COUNT = 100;
		// the continuous login bonus runs in weeks: day 8 is day 1 again
		private const int LOGIN_BONUS_DAYS = 7;
		// a game day starts at 3 o'clock, as the check-in callers count it (DateTime.Now.AddHours(-3))
		private const int DAY_START_HOUR = 3;
		private const string DAY_FORMAT = "yyyyMMdd";
		private const string CONFIG_DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
		private static readonly string[] DATE_FIELDS = { "date", "start_time", "over_time" };
		private const string INVITE_LINK = "hex4://invite?icode=";

		private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private static readonly string[] SOCIAL_TYPES = { "none", "facebook", "twitter", "line" };

		private readonly ServerState _state;
		private readonly string _programFolder;
		private readonly Dictionary<string, Func<Player, JObject, Answer>> _playerRoutes;

		public Routes(ServerState state, string programFolder)
		{
			_state = state;
			_programFolder = programFolder;
			_playerRoutes = new Dictionary<string, Func<Player, JObject, Answer>>
			{
				{ "player/sync", SyncPlayer },
				{ "economy/sync", SyncEconomy },
				{ "log/push", PushLog },
				{ "checkin/get", GetCheckIn },
				{ "checkin/do", CheckIn },
				{ "checkin/event", EventCheckIn },
				{ "checkin/continuous", ContinuousLogin },
				{ "friend/list", FriendList },
				{ "friend/search", SearchFriend },
				{ "friend/add", AddFriend },
				{ "friend/delete", DeleteFriend },
				{ "friend/sync_fb", SyncFacebookFriends },
				{ "friend/add_by_code", AddFriendByCode },
				{ "invite/code", InviteCode },
				{ "invite/count", InviteCount },
				{ "mail/send", SendMail },
				{ "mail/list", MailList },
				{ "mail/receive", ReceiveMail },
				{ "rank/list", RankList },
				{ "rank/level", LevelRank },
				{ "gm/read", ReadGmCommands },
				{ "gm/write", WriteGmCommands },
				{ "social/bind", BindSocialId },
				{ "social/resolve_conflict", ResolveConflict },
			};
		}

		/// <summary>The answer to a POST of body on route. A body that does not hold what the route needs
		/// is answered 400, a route the server does not have 404.</summary>
		public Answer Handle(string route, JObject body)
		{
			try
			{
				switch (route)
				{
					case "user/login":
						return Login(body);
					case "time/now":
						return Answer.Ok((long)(DateTime.UtcNow - UNIX_EPOCH).TotalSeconds);
					case "notice/config":
						return ConfigFile("notice.json");
					case "activity/config":
						return ConfigFile("activity.json");
					case "payment/validate":
						return ValidateReceipt(body);
				}
				Func<Player, JObject, Answer> handler;
				if (!_playerRoutes.TryGetValue(route, out handler))
				{
					return Answer.Fail(404, "no route " + route);
				}
				string userId = Text(body, "user_id");
				Player caller = _state.Find(userId);
				if (caller == null)
				{
					return Answer.Refuse(STATUS_UNKNOWN_USER, "no user " + userId);
				}
				if (caller.password != Text(body, "password"))
				{
					return Answer.Refuse(STATUS_REFUSED, "wrong password for user " + userId);
				}
				Answer answer = handler(caller, body);
				answer.userId = caller.user_id;
				return answer;
			}
			catch (FormatException e)
			{
				return Answer.Fail(400, e.Message);
			}
		}

		/// <summary>JSON text as it is (dates stay text).</summary>
		public static JToken ParseJson(string text)
		{
			using (var reader = new JsonTextReader(new StringReader(text)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				return JToken.ReadFrom(reader);
			}
		}

		#region account and configs

		// An empty or unknown user id: a new user. A known one with its password: the same user.
		private Answer Login(JObject body)
		{
			string userId = Text(body, "user_id");
			string deviceId = Text(body, "device_id");
			Player player = _state.Find(userId);
			if (player == null)
			{
				player = _state.Create(deviceId);
			}
			else if (player.password != Text(body, "password"))
			{
				Answer refusal = Answer.Refuse(STATUS_REFUSED, "wrong password for user " + userId);
				refusal.userId = userId;
				return refusal;
			}
			else if (!string.IsNullOrEmpty(deviceId))
			{
				player.device_id = deviceId;
			}
			var content = new JObject();
			content["user_id"] = player.user_id;
			content["password"] = player.password;
			content["invite_code"] = player.invite_code;
			Answer answer = Answer.Ok(content);
			answer.userId = player.user_id;
			return answer;
		}

		// notice.json, activity.json beside the program: the content as it is written there
		private Answer ConfigFile(string fileName)
		{
			string path = Path.Combine(_programFolder, fileName);
			if (!File.Exists(path))
			{
				return Answer.Fail(500, "no " + fileName + " beside the server");
			}
			JToken config = ParseJson(File.ReadAllText(path));
			foreach (JProperty date in config.SelectTokens("..*").OfType<JObject>().SelectMany(o => o.Properties())
				.Where(p => DATE_FIELDS.Contains(p.Name)).ToList())
			{
				date.Value = RelativeDate((string)date.Value);
			}
			return Answer.Ok(config);
		}

		// A config's date, written as whole days from today with the time of day ("-10 00:00:00"), in the
		// form the client reads.
		private static string RelativeDate(string days)
		{
			string[] parts = days.Split(' ');
			DateTime date = DateTime.Today.AddDays(int.Parse(parts[0], CultureInfo.InvariantCulture))
				.Add(TimeSpan.Parse(parts[1], CultureInfo.InvariantCulture));
			return date.ToString(CONFIG_DATE_FORMAT, CultureInfo.InvariantCulture);
		}

		// The Google Play id goes to the player, unless another account holds it: then the player is told
		// that account (its id, password and the user data the server has of it) to choose.
		private Answer BindSocialId(Player caller, JObject body)
		{
			string googlePlayId = RequiredText(body, "google_play_id");
			Player holder = _state.FindByGooglePlayId(googlePlayId);
			if (holder != null && holder != caller)
			{
				caller.conflict_user_id = holder.user_id;
				var conflict = new JObject();
				conflict["user_id"] = holder.user_id;
				conflict["password"] = holder.password;
				conflict["user_data"] = UserData(holder);
				return new Answer(STATUS_SOCIAL_ID_CONFLICT, conflict);
			}
			caller.google_play_id = googlePlayId;
			caller.conflict_user_id = null;
			var content = new JObject();
			content["user_id"] = caller.user_id;
			content["google_play_id"] = googlePlayId;
			return Answer.Ok(content);
		}

		// The player chose the account of its last conflict: the device takes it (its password).
		private Answer ResolveConflict(Player caller, JObject body)
		{
			Player chosen = _state.Find(RequiredText(body, "conflict_user_id"));
			if (chosen == null || chosen.user_id != caller.conflict_user_id)
			{
				return Answer.Refuse(STATUS_NOT_FOUND, "no conflict of user " + caller.user_id + " with that user");
			}
			caller.conflict_user_id = null;
			var content = new JObject();
			content["user_id"] = chosen.user_id;
			content["password"] = chosen.password;
			return Answer.Ok(content);
		}

		// What the server has of a player in the game's user data keys (User.UpdateData): the name, head,
		// banner, and the levels up to its level count with the scores and stars it was told (a cleared
		// level has at least one star).
		private static JObject UserData(Player player)
		{
			var scores = new JArray();
			var stars = new JArray();
			for (int level = 1; level <= player.level_count; level++)
			{
				int value;
				scores.Add(player.level_scores.TryGetValue(level, out value) ? value : 0);
				stars.Add(player.level_stars.TryGetValue(level, out value) ? Math.Max(value, 1) : 1);
			}
			var data = new JObject();
			data["userName"] = player.name;
			data["head"] = AvatarNumber(player);
			data["currentBanner"] = player.banner;
			data["recieve_heart"] = player.recieve_heart;
			data["levelScores"] = scores;
			data["levelStars"] = stars;
			return data;
		}

		// A store receipt: nothing here has paid, so no receipt is known; refused as invalid.
		// whoever sends it: no store here pays, so the server knows no paid transaction
		private Answer ValidateReceipt(JObject body)
		{
			string productId = RequiredText(body, "product_id");
			string transactionId = RequiredText(body, "transaction_id");
			return Answer.Fail(STATUS_RECEIPT_INVALID, "no store paid transaction " + transactionId + " of " + productId);
		}

		#endregion

		#region player data

		private Answer SyncPlayer(Player caller, JObject body)
		{
			UpdateProfile(caller, body);
			caller.level_count = Number(body, "level_count", caller.level_count);
			caller.recieve_heart = Number(body, "recieve_heart", caller.recieve_heart);
			int level = Number(body, "current_level", 0);
			if (level > 0)
			{
				int value;
				int score = Number(body, "level_score", 0);
				int stars = Number(body, "level_stars", 0);
				if (!caller.level_scores.TryGetValue(level, out value) || value < score)
				{
					caller.level_scores[level] = score;
				}
				if (!caller.level_stars.TryGetValue(level, out value) || value < stars)
				{
					caller.level_stars[level] = stars;
				}
			}
			return Answer.Ok(Entry(caller, caller));
		}

		// name, avatar, banner, stars, event level count: what player/sync and rank/list both send
		private static void UpdateProfile(Player player, JObject body)
		{
			player.name = Text(body, "name") ?? player.name;
			player.avatar = Text(body, "avatar") ?? player.avatar;
			player.banner = Text(body, "banner") ?? player.banner;
			player.stars = Number(body, "stars", player.stars);
			player.event_level_count = Number(body, "event_level_count", player.event_level_count);
		}

		// The change ({"coin_free": -100, ...}) is added to the player's sums, and kept with its source.
		private Answer SyncEconomy(Player caller, JObject body)
		{
			JObject change = body["change"] as JObject;
			if (change == null)
			{
				throw new FormatException("economy/sync needs a change object");
			}
			Dictionary<string, int> amounts = change.Properties().ToDictionary(p => p.Name, p => Number(change, p.Name, 0));
			foreach (KeyValuePair<string, int> amount in amounts)
			{
				long sum;
				caller.economy.TryGetValue(amount.Key, out sum);
				caller.economy[amount.Key] = sum + amount.Value;
			}
			var entry = new JObject();
			entry["time"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
			entry["user_id"] = caller.user_id;
			entry["source"] = Text(body, "source");
			entry["change"] = change;
			_state.Append("economy.jsonl", entry);
			return Answer.Ok(JObject.FromObject(caller.economy));
		}

		private Answer PushLog(Player caller, JObject body)
		{
			JObject log = body["log"] as JObject;
			if (log == null)
			{
				throw new FormatException("log/push needs a log object");
			}
			var entry = new JObject();
			entry["time"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
			entry["user_id"] = caller.user_id;
			entry["log"] = log;
			_state.Append("logs.jsonl", entry);
			return Answer.Ok(null);
		}

		// CommandBucketService reads content.data
		private Answer ReadGmCommands(Player caller, JObject body)
		{
			var content = new JObject();
			content["data"] = caller.gm_commands;
			return Answer.Ok(content);
		}

		private Answer WriteGmCommands(Player caller, JObject body)
		{
			JArray commands = body["data"] as JArray;
			if (commands == null)
			{
				throw new FormatException("gm/write needs a data array");
			}
			caller.gm_commands = commands;
			return Answer.Ok(commands.Count);
		}

		#endregion

		#region check-in

		// The days checked in (in the period of time_limit, when sent).
		private Answer GetCheckIn(Player caller, JObject body)
		{
			return Answer.Ok(DaysIn(caller.check_in_days, DayRange(body)));
		}

		// Today is added (in the period only) with its reward mail; the answer is the days as checkin/get lists them.
		private Answer CheckIn(Player caller, JObject body)
		{
			string[] range = DayRange(body);
			string today = Today();
			if (!InRange(today, range))
			{
				return Answer.Refuse(STATUS_REFUSED, "today " + today + " is out of the check-in period " + string.Join("-", range));
			}
			if (!caller.check_in_days.Contains(today))
			{
				caller.check_in_days.Add(today);
				// the day's reward: a reward mail of the local mail "checkin_<n>", n the days checked in in the period
				Mail reward = NewMail("reward", caller, 0);
				reward.local_mid = "checkin_" + DaysIn(caller.check_in_days, range).Count.ToString(CultureInfo.InvariantCulture);
				caller.mails.Add(reward);
			}
			return Answer.Ok(DaysIn(caller.check_in_days, range));
		}

		// The event's login: 200 the first time today (the caller gives its mail then), 201 after.
		private Answer EventCheckIn(Player caller, JObject body)
		{
			string[] range = DayRange(body);
			string today = Today();
			if (!InRange(today, range))
			{
				return Answer.Refuse(STATUS_REFUSED, "today " + today + " is out of the event " + string.Join("-", range));
			}
			if (caller.event_check_in_days.Contains(today))
			{
				return new Answer(STATUS_ALREADY_TODAY, DaysIn(caller.event_check_in_days, range));
			}
			caller.event_check_in_days.Add(today);
			return Answer.Ok(DaysIn(caller.event_check_in_days, range));
		}

		// The day of the continuous login (1..7, again 1 after 7 or after a day missed): 200 the first time
		// today, 201 after.
		private Answer ContinuousLogin(Player caller, JObject body)
		{
			string today = Today();
			if (caller.last_login_day == today)
			{
				return new Answer(STATUS_ALREADY_TODAY, caller.continuous_days);
			}
			string yesterday = GameDay(DateTime.Now.AddDays(-1));
			caller.continuous_days = caller.last_login_day == yesterday ? caller.continuous_days % LOGIN_BONUS_DAYS + 1 : 1;
			caller.last_login_day = today;
			return Answer.Ok(caller.continuous_days);
		}

		private static string Today()
		{
			return GameDay(DateTime.Now);
		}

		private static string GameDay(DateTime time)
		{
			return time.AddHours(-DAY_START_HOUR).ToString(DAY_FORMAT, CultureInfo.InvariantCulture);
		}

		// time_limit: [first day, last day] ("yyyyMMdd"), or empty: no limit (null)
		private static string[] DayRange(JObject body)
		{
			JToken sent = body["time_limit"];
			if (sent == null || sent.Type == JTokenType.Null)
			{
				return null;
			}
			JArray limit = sent as JArray;
			if (limit == null)
			{
				throw new FormatException("time_limit is no list: " + sent.ToString(Formatting.None));
			}
			if (limit.Count == 0)
			{
				return null;
			}
			string[] range = limit.Select(d => d.Type == JTokenType.String ? (string)d : null).ToArray();
			if (range.Length != 2 || !range.All(IsDay))
			{
				throw new FormatException("time_limit is no [\"yyyyMMdd\", \"yyyyMMdd\"]: " + limit.ToString(Formatting.None));
			}
			return range;
		}

		private static bool IsDay(string text)
		{
			DateTime day;
			return DateTime.TryParseExact(text, DAY_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out day);
		}

		private static bool InRange(string day, string[] range)
		{
			return range == null || (string.CompareOrdinal(day, range[0]) >= 0 && string.CompareOrdinal(day, range[1]) <= 0);
		}

		private static JArray DaysIn(List<string> days, string[] range)
		{
			return new JArray(days.Where(d => InRange(d, range)));
		}

		#endregion

		#region friends and invites

		// type "invited": the players who came with the player's invite code; otherwise its friends
		private Answer FriendList(Player caller, JObject body)
		{
			List<string> ids = Text(body, "type") == "invited" ? caller.invited : caller.friends;
			return Answer.Ok(new JArray(Players(ids).Select(p => Entry(p, caller))));
		}

		// The player of an invite code, as SearchMediator shows it before adding it.
		private Answer SearchFriend(Player caller, JObject body)
		{
			Player found = _state.FindByInviteCode(Text(body, "code"));
			if (found == null || found == caller)
			{
				return Answer.Refuse(STATUS_NOT_FOUND, "no other player has the code " + Text(body, "code"));
			}
			Answer refusal = RefuseFriendship(caller, found);
			return refusal ?? Answer.Ok(new JArray(Entry(found, caller)));
		}

		private Answer AddFriend(Player caller, JObject body)
		{
			Player friend = _state.Find(Text(body, "uid"));
			if (friend == null || friend == caller)
			{
				return Answer.Refuse(STATUS_NOT_FOUND, "no other player " + Text(body, "uid"));
			}
			Answer refusal = RefuseFriendship(caller, friend);
			if (refusal != null)
			{
				return refusal;
			}
			MakeFriends(caller, friend);
			return Answer.Ok(Entry(friend, caller));
		}

		private Answer DeleteFriend(Player caller, JObject body)
		{
			string uid = Text(body, "uid");
			if (uid == null || !caller.friends.Contains(uid))
			{
				return Answer.Refuse(STATUS_NOT_FOUND, uid + " is no friend of " + caller.user_id);
			}
			caller.friends.Remove(uid);
			Player friend = _state.Find(uid);
			if (friend != null)
			{
				friend.friends.Remove(caller.user_id);
			}
			return Answer.Ok(uid);
		}

		// Kept; the server knows no player's own Facebook id, so they make no friends here.
		private Answer SyncFacebookFriends(Player caller, JObject body)
		{
			caller.fb_ids = Ids(body, "fb_ids");
			return Answer.Ok(caller.fb_ids.Count);
		}

		// The player came with another's invite code: the inviter is credited once, and the two become
		// friends (205: they were friends already).
		private Answer AddFriendByCode(Player caller, JObject body)
		{
			Player inviter = _state.FindByInviteCode(Text(body, "code"));
			if (inviter == null)
			{
				return Answer.Refuse(STATUS_NOT_FOUND, "no player has the code " + Text(body, "code"));
			}
			if (inviter == caller)
			{
				return Answer.Refuse(STATUS_OWN_CODE, "the code is the player's own");
			}
			if (!string.IsNullOrEmpty(caller.invited_by))
			{
				return Answer.Refuse(STATUS_INVITED_BEFORE, caller.user_id + " came with the code of " + caller.invited_by + " already");
			}
			if (inviter.invited.Count >= MAX_INVITES)
			{
				return Answer.Refuse(STATUS_INVITES_FULL, inviter.user_id + " invited " + MAX_INVITES + " players already");
			}
			caller.invited_by = inviter.user_id;
			inviter.invited.Add(caller.user_id);
			if (RefuseFriendship(caller, inviter) != null)
			{
				return new Answer(STATUS_INVITED_ALREADY_FRIENDS, Entry(inviter, caller));
			}
			MakeFriends(caller, inviter);
			return Answer.Ok(Entry(inviter, caller));
		}

		// What the share of an invite reads (CodeData): its code, text and link, beside the status.
		private Answer InviteCode(Player caller, JObject body)
		{
			string link = INVITE_LINK + caller.invite_code;
			Answer answer = Answer.Ok(null);
			answer.body["type"] = Math.Max(0, Array.IndexOf(SOCIAL_TYPES, Text(body, "social")));
			answer.body["code"] = caller.invite_code;
			answer.body["content"] = "Let's play Hex4 together! Enter my invite code " + caller.invite_code + " in the game: " + link;
			answer.body["facebook"] = new JObject(new JProperty("link", link));
			return answer;
		}

		// RankMediator reads "count" beside the status
		private Answer InviteCount(Player caller, JObject body)
		{
			Answer answer = Answer.Ok(null);
			answer.body["count"] = caller.invited.Count;
			return answer;
		}

		// Why the two cannot become friends (null: they can).
		private static Answer RefuseFriendship(Player caller, Player other)
		{
			if (caller.friends.Contains(other.user_id))
			{
				return Answer.Refuse(STATUS_ALREADY_FRIENDS, other.user_id + " is a friend of " + caller.user_id + " already");
			}
			if (caller.friends.Count >= MAX_FRIENDS)
			{
				return Answer.Refuse(STATUS_FRIENDS_FULL, caller.user_id + " has " + MAX_FRIENDS + " friends already");
			}
			if (other.friends.Count >= MAX_FRIENDS)
			{
				return Answer.Refuse(STATUS_OTHER_FRIENDS_FULL, other.user_id + " has " + MAX_FRIENDS + " friends already");
			}
			return null;
		}

		// Both become friends; the other is told by a "friend" mail.
		private static void MakeFriends(Player caller, Player other)
		{
			caller.friends.Add(other.user_id);
			other.friends.Add(caller.user_id);
			other.mails.Add(NewMail("friend", caller, 1));
		}

		#endregion

		#region mail

		// Hearts or heart requests to the receivers (user ids, comma separated); a player who turned hearts
		// off (recieve_heart 0) gets no hearts. The answer lists those it went to.
		private Answer SendMail(Player caller, JObject body)
		{
			string type = Text(body, "type");
			if (type != "heart" && type != "ask_heart")
			{
				throw new FormatException("mail/send sends a heart or ask_heart, not " + type);
			}
			int num = Number(body, "num", 1);
			if (num < 1)
			{
				throw new FormatException("mail/send needs num >= 1");
			}
			var sentTo = new JArray();
			foreach (Player receiver in Players(Ids(body, "receivers")))
			{
				if (receiver == caller || (type == "heart" && receiver.recieve_heart != 1))
				{
					continue;
				}
				receiver.mails.Add(NewMail(type, caller, num));
				sentTo.Add(receiver.user_id);
			}
			if (sentTo.Count == 0)
			{
				return Answer.Refuse(STATUS_NOT_FOUND, "no receiver takes the " + type + ": " + Text(body, "receivers"));
			}
			return Answer.Ok(sentTo);
		}

		private Answer MailList(Player caller, JObject body)
		{
			var mails = new JArray();
			foreach (Mail mail in caller.mails)
			{
				var item = new JObject();
				item["mid"] = mail.mid;
				item["type"] = mail.type;
				item["opened"] = false;
				item["sender"] = mail.sender;
				item["name"] = mail.name;
				item["avatar"] = mail.avatar;
				item["num"] = mail.num;
				item["time"] = mail.time;
				item["local_mid"] = mail.local_mid;
				mails.Add(item);
			}
			return Answer.Ok(mails);
		}

		// The mails (mids, comma separated) are taken away; the answer counts them.
		private Answer ReceiveMail(Player caller, JObject body)
		{
			List<string> mids = Ids(body, "mids");
			return Answer.Ok(caller.mails.RemoveAll(m => mids.Contains(m.mid)));
		}

		private static Mail NewMail(string type, Player sender, int num)
		{
			var mail = new Mail();
			mail.mid = Guid.NewGuid().ToString("N").Substring(0, 16);
			mail.type = type;
			mail.sender = sender.user_id;
			mail.name = sender.name;
			mail.avatar = AvatarNumber(sender).ToString(CultureInfo.InvariantCulture);
			mail.num = num;
			mail.time = (long)(DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
			return mail;
		}

		#endregion

		#region ranks

		// The player (with what it sends) and its friends, by stars, then event levels (RankData).
		private Answer RankList(Player caller, JObject body)
		{
			UpdateProfile(caller, body);
			List<Player> ranked = Players(caller.friends).ToList();
			ranked.Add(caller);
			ranked = ranked.OrderByDescending(p => p.stars).ThenByDescending(p => p.event_level_count).ThenBy(p => p.user_id).ToList();
			int page = Math.Max(1, Number(body, "page", 1));
			var content = new JArray();
			for (int i = (page - 1) * RANK_PAGE_SIZE; i < ranked.Count && i < page * RANK_PAGE_SIZE; i++)
			{
				JObject entry = Entry(ranked[i], caller);
				entry["rank"] = i + 1;
				content.Add(entry);
			}
			Answer answer = Answer.Ok(content);
			answer.body["totals"] = ranked.Count;
			answer.body["pages"] = Math.Max(1, (ranked.Count + RANK_PAGE_SIZE - 1) / RANK_PAGE_SIZE);
			answer.body["pageSize"] = RANK_PAGE_SIZE;
			answer.body["page"] = page;
			return answer;
		}

		// The friends' best scores of a level (its number), best first, count at most (ScoreRankMediator adds
		// the player's own).
		private Answer LevelRank(Player caller, JObject body)
		{
			int level = Number(body, "level", 0);
			if (level < 1)
			{
				throw new FormatException("rank/level needs a level number");
			}
			int count = Math.Min(MAX_LEVEL_RANK_COUNT, Math.Max(1, Number(body, "count", 10)));
			var scores = new JArray();
			foreach (Player friend in Players(caller.friends)
				.Where(p => p.level_scores.ContainsKey(level) && p.level_scores[level] > 0)
				.OrderByDescending(p => p.level_scores[level]).ThenBy(p => p.user_id).Take(count))
			{
				var item = new JObject();
				item["uid"] = friend.user_id;
				item["fb_id"] = string.Empty;
				item["name"] = friend.name;
				item["avatar"] = AvatarNumber(friend).ToString(CultureInfo.InvariantCulture);
				item["level"] = level;
				item["score"] = friend.level_scores[level];
				scores.Add(item);
			}
			return Answer.Ok(scores);
		}

		#endregion

		#region helpers

		// A player as the friend lists, rankings and search read it (FriendData).
		private static JObject Entry(Player player, Player caller)
		{
			var entry = new JObject();
			entry["uid"] = player.user_id;
			entry["fb_id"] = string.Empty;
			entry["name"] = player.name;
			entry["avatar"] = AvatarNumber(player);
			entry["stars"] = player.stars;
			entry["level"] = player.level_count;
			entry["banner"] = player.banner;
			entry["is_local"] = player == caller;
			return entry;
		}

		// the head number the player sent as its avatar (1, the first head, when it sent none)
		private static int AvatarNumber(Player player)
		{
			int avatar;
			return int.TryParse(player.avatar, NumberStyles.Integer, CultureInfo.InvariantCulture, out avatar) && avatar > 0 ? avatar : 1;
		}

		private IEnumerable<Player> Players(IEnumerable<string> ids)
		{
			return ids.Select(id => _state.Find(id)).Where(p => p != null);
		}

		// a text or number parameter as text; null when it is missing or null
		private static string Text(JObject body, string key)
		{
			JToken value = body[key];
			if (value == null || value.Type == JTokenType.Null)
			{
				return null;
			}
			if (value is JValue)
			{
				return Convert.ToString(((JValue)value).Value, CultureInfo.InvariantCulture);
			}
			throw new FormatException(key + " is no text: " + value.ToString(Formatting.None));
		}

		private static string RequiredText(JObject body, string key)
		{
			string text = Text(body, key);
			if (string.IsNullOrEmpty(text))
			{
				throw new FormatException("the request needs " + key);
			}
			return text;
		}

		private static int Number(JObject body, string key, int defaultValue)
		{
			string text = Text(body, key);
			if (string.IsNullOrEmpty(text))
			{
				return defaultValue;
			}
			int number;
			if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				throw new FormatException(key + " is no whole number: " + text);
			}
			return number;
		}

		// a list of ids, comma separated
		private static List<string> Ids(JObject body, string key)
		{
			string text = Text(body, key) ?? string.Empty;
			return text.Split(',').Select(id => id.Trim()).Where(id => id.Length > 0).Distinct().ToList();
		}

		#endregion
	}
}
