/*
 * Holds avatar animation configs loaded from JSON, indexed by id and grouped by avatar id, and
 * picks an animation of a named type for an avatar from the item ids it has. Update rebuilds both
 * maps from the "content" array. GetAnimationOfType adds the mini id to the item ids and asks
 * GetAnimationsOfAvatar for the candidates. That list puts conditional animations whose condition
 * passes first and unconditional ones after; the name is then matched in that order. A condition
 * is a '|'-separated list of integer item ids and passes when any one of them is present.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
	public class AvatarAnimationList : IUpdateable,IAvatarAnimationList
	{
		public Dictionary<int,List<IAvatarAnimation>> avatar_animations_map = new Dictionary<int, List<IAvatarAnimation>>();
		public Dictionary<int,IAvatarAnimation> animations = new Dictionary<int, IAvatarAnimation>();

		public AvatarAnimationList(){}

		/// <summary>
		/// Returns null when the avatar has no entries. Conditional entries whose condition fails
		/// are dropped, and list order is kept inside each of the two groups.
		/// </summary>
		private List<IAvatarAnimation> GetAnimationsOfAvatar(int avatarID,List<int> itemIDs)
		{
			if(avatar_animations_map.ContainsKey(avatarID))
			{
				List<IAvatarAnimation> items = new List<IAvatarAnimation>();
				List<IAvatarAnimation> ret = avatar_animations_map[avatarID];

				for(int i= 0;i<ret.Count;i++)
				{
					IAvatarAnimation ani = ret[i];
					if(ani.conditon.Trim()!=string.Empty)
					{
						bool isOK = IsConditonOK(ani.conditon.Trim(),itemIDs);
						if(isOK){
							items.Add(ani);
						}
					}
				}
				for(int i= 0;i<ret.Count;i++)
				{
					IAvatarAnimation ani = ret[i];
					if(ani.conditon.Trim()==string.Empty)
					{
						items.Add(ani);
					}
				}
				return items;
			}
			return null;
		}

		/// <summary>
		/// A passing conditional match returns at once. Otherwise the last unconditional match of
		/// the name wins. Example: "walk" with condition "12|15" plus an unconditional "walk",
		/// items [15] gives the conditional one; items [3] gives the unconditional one. No match,
		/// or an unknown avatar, gives null.
		/// </summary>
		public IAvatarAnimation GetAnimationOfType(int avatarID,List<int> avatarItems, int miniID, string type)
		{
			List<int> itemIDs = new List<int>();
			itemIDs.AddRange(avatarItems);
			// A mini id counts as an owned item only when it is positive.
			if(miniID>0)
				itemIDs.Add(miniID);

			IAvatarAnimation ret = null;
			List<IAvatarAnimation> anis = GetAnimationsOfAvatar(avatarID,itemIDs);
			for(int i=0;anis!=null && i<anis.Count;i++)
			{
				IAvatarAnimation ani = anis[i];
				if(ani.name.Trim()==type.Trim())
				{
					if(ani.conditon.Trim()==string.Empty)
					{
						ret = ani;
					}
					else
					{
						bool isOK = IsConditonOK(ani.conditon,itemIDs);
						if(isOK)
						{
							ret = ani;
							return ret;
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Example: "12|15" with items [3,15] splits to "12" and "15" and passes on 15. Each piece
		/// goes through int.Parse, so a piece that is not an integer, such as the empty one in
		/// "12||15", throws FormatException.
		/// </summary>
		private bool IsConditonOK(string condition,List<int> itemIDs)
		{
			string validCondition = condition.Trim();
			if(validCondition==string.Empty)
				return true;

			if(itemIDs==null)
				return false;

			string[] idStrs = validCondition.Split(new char[]{ '|'});
			foreach(string id in idStrs)
			{
				int idInt = int.Parse(id);
				if(itemIDs.Contains(idInt))
					return true;

			}
			return false;
		}

		public IAvatarAnimation GetAnimationByID(int id)
		{
			// Uses the indexer, so an unknown id throws KeyNotFoundException instead of returning
			// null.
			return animations[id];
		}


		public void Update (JSONNode data)
		{
			// Both maps are cleared so a reload replaces the data rather than merging with it. A
			// duplicate id overwrites the earlier entry in animations but stays twice in its
			// avatar's list.
			avatar_animations_map.Clear();
			animations.Clear();
			JSONArray array = data.GetCollection("content");


			foreach(var node in array)
			{
				IAvatarAnimation item = new AvatarAnimation();
				item.Update(node);
				animations[item.id] = item;

				// 将头像动作归类
				if(avatar_animations_map.ContainsKey(item.avatar))
				{
					List<IAvatarAnimation> items = avatar_animations_map[item.avatar];
					items.Add(item);
				}
				else
				{
					List<IAvatarAnimation> items = new List<IAvatarAnimation>();
					items.Add(item);
					avatar_animations_map[item.avatar] = items;
				}
			}
		}
	}
}
