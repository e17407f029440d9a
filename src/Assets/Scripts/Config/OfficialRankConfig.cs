/*
 * Keeps official rank entries parsed from the "content" array, with each entry given its index in
 * the array. GetPackageByActivityId filters the entries by actibity_id and falls back to the
 * entries with ID 73 when nothing matches.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class OfficialRankConfig : IUpdateable, IOfficialRankConfig
    {
        private const string KEY_OFFICIAL_PACKAGES = "content";

        #region IOfficialRankConfig implementation


        public IList<OfficialRankData> OfficialRankPackages
        {
            get;private set;
        }

        #endregion
        public OfficialRankConfig()
        {
            // The list is created once and cleared in place on each Update, so references obtained
            // from OfficialRankPackages see the new data.
            OfficialRankPackages = new List<OfficialRankData>();
        }

        #region IUpdateable implementation

        public void Update(JSONNode data)
        {
            UpdateOfficialPackage(data.GetCollection(KEY_OFFICIAL_PACKAGES));
        }

        #endregion

        #region Internal Method


        private void UpdateOfficialPackage(IList<JSONNode> collection)
        {
            OfficialRankPackages.Clear();
            for (int i = 0, count = collection.Count; i < count; i++)
            {
                var node = collection[i];
                var officialPackage = new OfficialRankData();
                // The array position is passed along with the node.
                officialPackage.Update(i, node);
                OfficialRankPackages.Add(officialPackage);
            }
        }

        public IList<OfficialRankData> GetPackageByActivityId(int id)
        {
            // A new list is built on each call, so callers can change it without touching the
            // configuration.
            List<OfficialRankData> list = new List<OfficialRankData>();
            foreach (OfficialRankData item in OfficialRankPackages)
            {
                if (item.actibity_id == id)
                {
                    list.Add(item);
                }
            }

            // If the fallback ID also matches nothing, an empty list is returned.
            if (list.Count <= 0)
            {
                foreach (OfficialRankData item in OfficialRankPackages)
                {
                    if (item.actibity_id == 73)
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }
        #endregion
    }

}
