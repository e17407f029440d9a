/*
 * Maps reward IDs to Reward objects and rebuilds the map from the "content" array on each Update,
 * so the last entry wins for a repeated ID.
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class RewardDic : IUpdateable,IRewardDic
	{

		Dictionary<int,IReward> _itemDic=new Dictionary<int, IReward>();

		public RewardDic ()
		{
		}
		#region IRewardDic interface impl

		public Dictionary<int, IReward> itemDic {
			get {
				return _itemDic;
			}
		}

		public IReward GetItemByID(int id)
		{
			// An unknown ID logs a warning with the ID, and the indexer still throws
			// KeyNotFoundException.
			if(!_itemDic.ContainsKey(id))
				Debug.LogWarning ("id = "+id);
			return itemDic[id];
		}
		#endregion

		#region IUpdateable interface impl
		public void Update (Alsanor.Foundation.Json.JSONNode data)
		{
			itemDic.Clear ();
			JSONArray content = data.GetCollection("content");
			foreach (JSONNode node in content) 
			{
				IReward item = new Reward ();
				item.Update (node);
				itemDic [item.id] = item;
			}
		}
		#endregion
	}
}
