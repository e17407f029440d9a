/*
 * Maps background IDs to background records and rebuilds the map from the "content" array on each
 * Update, so the last entry wins for a repeated ID.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;
namespace Alsanor.Hex4
{
    public class MP_bgDic:IUpdateable,IMP_bgDic
    {
        private Dictionary<int,IMP_bg> _bgDic=new Dictionary<int, IMP_bg>();
        public MP_bgDic()
        {

        }
        #region IMP_bgDic interface impl
        public Dictionary<int, IMP_bg> bgDic
        {
            get{return _bgDic;}
        }

        public IMP_bg GetBgByID(int id)
        {
            // Throws KeyNotFoundException for an unknown ID.
            return bgDic[id];
        }
        #endregion

        #region IUpdateable interface impl
        public void Update (Alsanor.Foundation.Json.JSONNode data)
        {
            bgDic.Clear ();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content) 
            {
                IMP_bg bg = new MP_bg ();
                bg.Update (node);
                bgDic[bg.bg_id] = bg;

            }
        }
        #endregion
    }
}
