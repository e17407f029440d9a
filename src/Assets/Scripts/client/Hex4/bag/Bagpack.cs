/*
 * Holds counts of skill items keyed by item ID. The whole dictionary is loaded from, and exported
 * to, one JSON string under the BAGPACK key.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class Bagpack
	{
		private const string BACKPACK = "BAGPACK";
		public Bagpack ()
		{
		}
		
		private Dictionary<int,int> skillItems = new Dictionary<int,int>();
			   
		/// <summary>
		/// Replaces the dictionary with the deserialized one, so earlier contents do not carry
		/// over.
		/// </summary>
		public void Update(JSONNode data){
			skillItems.Clear ();
			this.skillItems = JSON.Deserialize<Dictionary<int,int>>(data.GetString(BACKPACK));
		}

        public IDictionary<string, string> Export()
        {
            Dictionary<string, string> output = new Dictionary<string, string>();
            output[BACKPACK] = JSON.Serialize(skillItems);
            return output;
        }

        /// <summary>
        /// Returns 0 for an ID that was never stored.
        /// </summary>
        public int GetBuffNumByID(int id)
        {
            int value = 0;
            skillItems.TryGetValue(id, out value);
            return value;
        }
	}
}
