/*
 * Builds a post-game package from JSON: price and moves as ints, and each string in "boosts"
 * parsed to a BoostType in order. Every Update replaces the boosts list with a fresh one.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class PostGamePackage : IUpdateable
	{
		public PostGamePackage() { }
		
		public int price { get; set; }
		public int moves { get; set; }
		public IList<BoostType> boosts { get; set; }
		
		public void Update (JSONNode data)
		{
			boosts = new List<BoostType> ();
			price = data.GetInt ("price");
			moves = data.GetInt ("moves");
			
			var boostData = data.GetCollection ("boosts");
			for (var i = 0; i < boostData.Count; i++) {
				var boostType = boostData [i].AsString ();
				var boost = Alsanor.Utils.EnumUtils.ParseEnum<BoostType> (boostType);

				boosts.Add (boost); 
			}
		}
		
	}
}
