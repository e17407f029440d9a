using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>
	/// The avatars the player has, each with the items of it the player has, and the avatar that plays.
	/// An avatar's type is its id rounded down to CharacterConstants.CHARACTER_NUM_LIMIT.
	/// </summary>
	public class AvatarData
	{
		private const string CURRENT_FIGHT_AVATAR = "CURRENT_FIGHT_AVATAR";
		private const string AVATAR_ITEMS = "AVATAR_ITEMS";

		// avatar id -> the ids of its items the player has
		private Dictionary<int, List<int>> _avatarItems = new Dictionary<int, List<int>>();

		public AvatarData()
		{
			currentFightAvatarID = CharacterConstants.CHARACTER_TYPE_ID_BEAR;
		}

		public int currentFightAvatarID { get; set; }

		public void Update(JSONNode data)
		{
			currentFightAvatarID = int.Parse(data.GetString(CURRENT_FIGHT_AVATAR).Trim());
			_avatarItems = JSON.Deserialize<Dictionary<int, List<int>>>(data.GetString(AVATAR_ITEMS));
		}

		public IDictionary<string, string> Export()
		{
			Dictionary<string, string> output = new Dictionary<string, string>();
			output[CURRENT_FIGHT_AVATAR] = currentFightAvatarID.ToString();
			output[AVATAR_ITEMS] = JSON.Serialize(_avatarItems);
			return output;
		}

		public int GetAvatarType(int avatarID)
		{
			return avatarID / CharacterConstants.CHARACTER_NUM_LIMIT * CharacterConstants.CHARACTER_NUM_LIMIT;
		}

		/// <summary>The avatars the player has.</summary>
		public List<int> GetAllAvatarIDByItem()
		{
			List<int> ids = new List<int>(_avatarItems.Keys);
			ids.Sort();
			return ids;
		}

		/// <summary>The items the player has of the avatar; null when the player has not the avatar.</summary>
		public List<int> GetItemIDOfAvatar(int avatarID)
		{
			List<int> items;
			if (!_avatarItems.TryGetValue(avatarID, out items))
			{
				return null;
			}
			return new List<int>(items);
		}

		/// <summary>The avatars of avatarID's type that the player has.</summary>
		public List<int> GetAvatarIDOfType(int avatarID)
		{
			int type = GetAvatarType(avatarID);
			return GetAllAvatarIDByItem().FindAll(id => GetAvatarType(id) == type);
		}

		public bool IsGotWithAvatar(int avatarID)
		{
			return _avatarItems.ContainsKey(avatarID);
		}

		public bool IsGotWithAvatarType(int avatarType)
		{
			return GetAvatarIDOfType(avatarType).Count > 0;
		}

		/// <summary>
		/// The avatar of the recommended type to play with: the playing one when it is of that type, else the one of
		/// that type with the most items; 0 when there is no recommendation or the player has none of that type.
		/// </summary>
		public int GetBestChar(int bestAvatarType)
		{
			if (bestAvatarType <= 0)
			{
				return 0;
			}
			int type = GetAvatarType(bestAvatarType);
			if (GetAvatarType(currentFightAvatarID) == type && IsGotWithAvatar(currentFightAvatarID))
			{
				return currentFightAvatarID;
			}
			int best = 0;
			int bestItems = -1;
			foreach (int id in GetAvatarIDOfType(type))
			{
				if (_avatarItems[id].Count > bestItems)
				{
					best = id;
					bestItems = _avatarItems[id].Count;
				}
			}
			return best;
		}

		/// <summary>Gives the player the avatars that the levels reached open; the last new one, or 0.</summary>
		public int AddAvatarByID(List<int> avatarIDs)
		{
			int newAvatarID = 0;
			foreach (int id in avatarIDs)
			{
				if (id > 0 && !_avatarItems.ContainsKey(id))
				{
					_avatarItems[id] = new List<int>();
					newAvatarID = id;
				}
			}
			return newAvatarID;
		}

		/// <summary>Sorts the items the player won (gacha) to their avatars; an item gives its avatar.</summary>
		public void UpdateAvatarData(GachaData gachaData, IAvatarItemDic avatarItemDic)
		{
			foreach (List<int> items in _avatarItems.Values)
			{
				items.Clear();
			}
			foreach (int itemID in gachaData.GetAllItems())
			{
				IAvatarItem item = avatarItemDic.GetAvatarItemByID(itemID);
				if (item == null)
				{
					continue;
				}
				int avatarID = item.GetAvatarID();
				List<int> items;
				if (!_avatarItems.TryGetValue(avatarID, out items))
				{
					items = new List<int>();
					_avatarItems[avatarID] = items;
				}
				if (!items.Contains(itemID))
				{
					items.Add(itemID);
				}
			}
		}
	}
}
