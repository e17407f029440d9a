// Stand-in for the Hex4 game server (Pitaya): what the server keeps of one player, saved as
// players/<user_id>.json in its data folder.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Pitaya.Server
{
	public class Player
	{
		// the account (user/login)
		public string user_id;
		public string password;
		public string device_id;
		public string invite_code;

		// the Google Play id bound to the account (social/bind), and the account that holds the id
		// this player last tried to bind (the conflict that social/resolve_conflict settles)
		public string google_play_id;
		public string conflict_user_id;

		// what player/sync and rank/list send
		public string name;
		public string avatar;
		public string banner;
		public int stars;
		public int level_count;
		public int event_level_count;
		public int recieve_heart = 1;

		// the best score and stars of each level (by level number) player/sync told
		public Dictionary<int, int> level_scores = new Dictionary<int, int>();
		public Dictionary<int, int> level_stars = new Dictionary<int, int>();

		// check-in days ("yyyyMMdd"), the event check-in days, the continuous login
		public List<string> check_in_days = new List<string>();
		public List<string> event_check_in_days = new List<string>();
		public string last_login_day;
		public int continuous_days;

		// friends' user ids; who invited this player (invite code) and whom it invited
		public List<string> friends = new List<string>();
		public string invited_by;
		public List<string> invited = new List<string>();
		public List<string> fb_ids = new List<string>();

		public List<Mail> mails = new List<Mail>();

		// the sums of the currency changes economy/sync reported (coin_free, coin_buy, ...)
		public Dictionary<string, long> economy = new Dictionary<string, long>();

		// the GM command bucket (gm/write, gm/read)
		public JArray gm_commands = new JArray();
	}
}
