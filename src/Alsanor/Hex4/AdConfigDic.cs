/*
 * Keeps ad settings keyed by ad ID. Each Update rebuilds the whole map from the "content" array,
 * and a later entry with the same ID replaces an earlier one. IsAdOn scans the map and reports
 * whether any ad is open with a positive times count.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class AdConfigDic : IAdConfigDic, IUpdateable
	{
		private Dictionary<int, AdConfig> _dic = new Dictionary<int, AdConfig>();

		public AdConfigDic ()
		{
		}

		#region IConfig implementation

		public Dictionary<int, AdConfig> dic {
			get {
				return _dic;
			}
		}

		public IAdConfig GetAdConfig (int adID)
		{
		
			// Dictionary indexing throws KeyNotFoundException for an ad ID that the last Update
			// did not load.
			return dic [adID];
		}

		public void Update (JSONNode data)
		{
			dic.Clear ();
			var collection = data.GetCollection ("content", null);
		
			foreach (var item in collection) {
				var adConfig = new AdConfig ();
				adConfig.Update (item);
				dic [adConfig.adID] = adConfig;
			}
		}

		public bool IsAdOn ()
		{
			foreach (var id in dic.Keys) {
				AdConfig adConfig = dic [id];
				if (adConfig.isOpen && adConfig.times > 0) {
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}
