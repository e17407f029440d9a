// Stand-in for the Hex4 game server (Pitaya): the players it keeps, read from and saved to its data folder
// (players/<user_id>.json, one a player; logs.jsonl and economy.jsonl, appended), so that they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pitaya.Server
{
	public class ServerState
	{
		private const int FIRST_USER_ID = 100001;
		private const int INVITE_CODE_LENGTH = 6;
		// no 0/O, 1/I: a player types the code
		private const string INVITE_CODE_LETTERS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

		private static readonly JsonSerializerSettings JSON_SETTINGS = new JsonSerializerSettings
		{
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Formatting = Formatting.Indented
		};

		private readonly string _folder;
		private readonly string _playerFolder;
		private readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
		// each player's JSON as it was last read or saved: a player whose JSON differs is saved
		private readonly Dictionary<string, string> _savedJson = new Dictionary<string, string>();
		private int _nextUserId = FIRST_USER_ID;

		public ServerState(string folder)
		{
			_folder = folder;
			_playerFolder = Path.Combine(folder, "players");
			Directory.CreateDirectory(_playerFolder);
			foreach (string file in Directory.GetFiles(_playerFolder, "*.json"))
			{
				try
				{
					string json = File.ReadAllText(file);
					Player player = JsonConvert.DeserializeObject<Player>(json, JSON_SETTINGS);
					if (player == null || string.IsNullOrEmpty(player.user_id))
					{
						continue;
					}
					_players[player.user_id] = player;
					_savedJson[player.user_id] = JsonConvert.SerializeObject(player, JSON_SETTINGS);
					int id;
					if (int.TryParse(player.user_id, out id) && id >= _nextUserId)
					{
						_nextUserId = id + 1;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("GAME SERVER : cannot read " + file + ": " + e.Message);
				}
			}
		}

		public Player Find(string userId)
		{
			Player player;
			return !string.IsNullOrEmpty(userId) && _players.TryGetValue(userId, out player) ? player : null;
		}

		public Player FindByInviteCode(string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return null;
			}
			code = code.Trim().ToUpperInvariant();
			foreach (Player player in _players.Values)
			{
				if (player.invite_code == code)
				{
					return player;
				}
			}
			return null;
		}

		public Player FindByGooglePlayId(string googlePlayId)
		{
			foreach (Player player in _players.Values)
			{
				if (player.google_play_id == googlePlayId)
				{
					return player;
				}
			}
			return null;
		}

		/// <summary>A new player: the next user id, a random password and an invite code no one has.</summary>
		public Player Create(string deviceId)
		{
			var player = new Player();
			player.user_id = (_nextUserId++).ToString();
			player.password = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
			player.device_id = deviceId;
			do
			{
				var code = new char[INVITE_CODE_LENGTH];
				for (int i = 0; i < code.Length; i++)
				{
					code[i] = INVITE_CODE_LETTERS[RandomNumberGenerator.GetInt32(INVITE_CODE_LETTERS.Length)];
				}
				player.invite_code = new string(code);
			}
			while (FindByInviteCode(player.invite_code) != null);
			_players[player.user_id] = player;
			return player;
		}

		/// <summary>Writes each player whose data changed since it was last saved.</summary>
		public void SaveChanged()
		{
			foreach (Player player in _players.Values)
			{
				string json = JsonConvert.SerializeObject(player, JSON_SETTINGS);
				string saved;
				if (_savedJson.TryGetValue(player.user_id, out saved) && saved == json)
				{
					continue;
				}
				string path = Path.Combine(_playerFolder, player.user_id + ".json");
				File.WriteAllText(path + ".tmp", json);
				File.Move(path + ".tmp", path, true);
				_savedJson[player.user_id] = json;
			}
		}

		/// <summary>Appends an entry (one JSON line) to a log file of the data folder.</summary>
		public void Append(string fileName, JObject entry)
		{
			File.AppendAllText(Path.Combine(_folder, fileName), entry.ToString(Formatting.None) + "\n");
		}
	}
}
