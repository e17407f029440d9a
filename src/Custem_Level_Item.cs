using System;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

// An item a level offers: before the level (a buff, bought with coins or, costtype 1, diamonds) or in it
// (a boost, a skill); also the lucky bonus won with the dice. The views fill in its buff's texts and icon.
// In no namespace: StartBuffItem, outside Alsanor.Hex4, names it without a using.
public class Custem_Level_Item : IUpdateable
{
	private int _cost;

	public int item_id { get; set; }
	// 1: paid with diamonds, else with coins
	public int costtype { get; private set; }
	// its price: 0 when it is free, less the discount while it runs
	public int item_cost
	{
		get
		{
			// Free wins over any discount.
			if (isFree)
			{
				return 0;
			}
			if (IsDiscount)
			{
				// Integer math rounds down: a cost of 150 at 25% gives 150*75/100 = 112.
				return _cost * (100 - item_cost_discount_rate) / 100;
			}
			return _cost;
		}
	}
	// its buff's discount_rate, when the buff is discounted
	public int item_cost_discount_rate { get; set; }
	// the buff discount activity, set on the items whose buff is discounted
	public IActivity activity { get; set; }
	// a free buff activity gives it for nothing
	public bool isFree { get; set; }
	// how many the player has
	public int num { get; set; }
	public string item_name { get; set; }
	public string item_desc { get; set; }
	public string item_icon { get; set; }
	// a lucky bonus's rarity and tracking name
	public int rare { get; set; }
	public string tracking_name { get; set; }

	public bool IsDiscount
	{
		get
		{
			// With no activity or a rate of 0 or less, the full price applies.
			if (activity == null || item_cost_discount_rate <= 0)
			{
				return false;
			}
			// Local time, with both ends of the activity inclusive.
			DateTime now = DateTime.Now;
			return activity.start_time <= now && now <= activity.over_time;
		}
	}

	public void Update(JSONNode data)
	{
		item_id = data.GetInt("item_id");
		// A missing item_cost or costtype reads as 0. Update sets only these three; the views fill
		// the rest.
		_cost = data.GetInt("item_cost", 0);
		costtype = data.GetInt("costtype", 0);
	}
}
