/*
 * Holds a device ID, a password, several platform account IDs and a user ID; the constructor sets
 * all six to empty strings so none starts null.
 */
using Alsanor.Foundation.Json;

namespace Pitaya.Services
{
	public class PitayaUserIDData
	{
		public string device_id;
		public string password;
		public string google_play_id;
		public string game_center_id;
		public string facebook_id;
		public string user_id;

		public PitayaUserIDData ()
		{
			// automatically initialize all strings to empty string 

			device_id = string.Empty;
			password = string.Empty;
			google_play_id = string.Empty;
			game_center_id = string.Empty;
			facebook_id = string.Empty;
			user_id = string.Empty;
		}
	}
}
