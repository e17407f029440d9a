/*
 * Tracks event-shop state per event id: a token balance and, for each event, how many of each item
 * was bought. Update replaces both dictionaries from JSON strings under event_shop_data and
 * event_shop_currency, and Export writes them back under the same keys. The Get, Add and Sub
 * methods read and change the dictionaries between those calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Alsanor.Foundation.Json;
namespace Alsanor.Hex4
{
	public class EventShopData
	{
		private const string EVENT_SHOP_CURRENCY = "event_shop_currency";	//活动商店的代币数量
		private const string EVENT_SHOP_DATA = "event_shop_data";			//活动商店的道具购买个数

		private Dictionary<int,int> eventCurrencyData = new Dictionary<int, int>();
		/// <summary>
		/// Event id to (item id to purchased count).
		/// </summary>
		private Dictionary<int,Dictionary<int,int>> eventShopData = new Dictionary<int, Dictionary<int,int>>();
		public EventShopData ()
		{
		}

		public void Update(JSONNode data) {

			try
			{
				// Clear runs first and the field is reassigned only if Deserialize succeeds, so a
				// parse error leaves the dictionary empty rather than holding the old data.
				eventShopData.Clear ();
				eventShopData = JSON.Deserialize<Dictionary<int,Dictionary<int,int>>> (data.GetString(EVENT_SHOP_DATA));
			}catch(Exception)
			{
				Log.Error("Deserialize event_shop_data exception " + data.ToString(),string.Empty);
			}

			try
			{
				eventCurrencyData.Clear ();
				eventCurrencyData = JSON.Deserialize<Dictionary<int,int>> (data.GetString(EVENT_SHOP_CURRENCY));
			}catch(Exception)
			{
				Log.Error("Deserialize event_shop_currency exception " + data.ToString(),string.Empty);
			}
		}

		public IDictionary<string, string> Export() {
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic[EVENT_SHOP_DATA] = JSON.Serialize(eventShopData, false ,1, ' ');
			dic[EVENT_SHOP_CURRENCY] = JSON.Serialize(eventCurrencyData, false ,1, ' ');
			return dic;
		}
		/// <summary>
		/// 获取指定活动栏里的代币数目
		/// </summary>
		/// <returns>The event currency.</returns>
		/// <param name="shopEventID">Shop event I.</param>
		public int GetEventCurrency(int shopEventID)
		{
			if (eventCurrencyData.ContainsKey (shopEventID)) 
			{
				return eventCurrencyData[shopEventID];
			}
			return 0;
		}

		/// <summary>
		/// 添加活动商店的代币数目
		/// </summary>
		/// <param name="shopEventID">Shop event I.</param>
		public void AddEventCurrency(int shopEventID,int num)
		{
			// An event id with no entry starts at num; otherwise num is added to the stored
			// balance.
			if( eventCurrencyData.ContainsKey( shopEventID ) )
			{
				int c = eventCurrencyData [shopEventID];
				eventCurrencyData [shopEventID] = c + num;
			}else
			{
				eventCurrencyData[shopEventID] = num;
			}
		}

		/// <summary>
		/// 减少商店中的代币数目
		/// </summary>
		/// <param name="num">Number.</param>
		public void SubEventCurrency(int shopEventID,int num)
		{
			// Clamps at zero, e.g. balance 3 minus 5 stores 0; an event id with no entry stays
			// without one.
			if( eventCurrencyData.ContainsKey( shopEventID ) )
			{
				int c = eventCurrencyData [shopEventID];
				int newNum = c - num;
				if( newNum <0 )
				{
					newNum = 0;
				}
				
				eventCurrencyData [shopEventID] = newNum;
				
			}
		}

		/// <summary>
		/// 获得商店指定道具的购买个数
		/// </summary>
		/// <returns>The shop item number.</returns>
		/// <param name="eventID">Event I.</param>
		/// <param name="itemID">Item I.</param>
		public int GetShopItemNum( int eventID,int itemID )
		{
			Dictionary<int,int> shopEventItems = null;
			// Returns 0 when either the event or the item has no entry.
			if( eventShopData.ContainsKey( eventID ) )
			{
				//获取整个活动购买的道具
				shopEventItems = eventShopData[eventID];
				//获取指定道具的购买个数
				if( shopEventItems.ContainsKey( itemID))
				{
					return shopEventItems[itemID];
				}else
				{
					return 0;
				}
				
			}else
			{
				return 0;
			}
		}

		/// <summary>
		/// 添加购买的道具数量
		/// </summary>
		/// <param name="eventID">Event I.</param>
		/// <param name="itemID">Item I.</param>
		/// <param name="num">Number.</param>
		public void AddShopItem(int eventID,int itemID,int num)
		{
			Dictionary<int,int> shopEventItem=null;

			// The per-event dictionary is created on the first purchase in that event; later
			// purchases add to the item's count, e.g. 2 then 3 gives 5.
			if( eventShopData.ContainsKey( eventID ) )
			{
				shopEventItem = eventShopData[eventID];
				if( shopEventItem.ContainsKey(itemID))
				{
					//已经购买过道具了
					int i = shopEventItem[itemID];
					shopEventItem[itemID] = i + num;

				}else
				{
					//第一次购买
					shopEventItem[itemID] = num;
				}
				
			}else
			{
				shopEventItem = new Dictionary<int, int>();
				shopEventItem[itemID] = num;
				eventShopData[eventID] = shopEventItem;
			}

		}
	}
}
