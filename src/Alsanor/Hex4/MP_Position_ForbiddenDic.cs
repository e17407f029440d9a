/*
 * Keeps a two-level index of forbidden-position records, keyed first by animation ID and then by
 * background ID. Update rebuilds the index from the "content" array. GetForbiddenPosition reads it
 * and returns null when either key is missing, so callers must check for null instead of catching
 * an exception.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
	public class MP_Position_ForbiddenDic:IUpdateable,IMP_Position_ForbiddenDic
	{
        private Dictionary<int,Dictionary<int,IMP_Position_Forbidden>> _positionForbiddenDic=new Dictionary<int,Dictionary<int, IMP_Position_Forbidden>>();

        public MP_Position_ForbiddenDic()
        {
        }

		#region IMP_Position_ForbiddenDic interface impl

		public Dictionary<int, Dictionary<int, IMP_Position_Forbidden>> positionForbiddenDic {
			get {
				return _positionForbiddenDic;
			}
		}
   

        public IMP_Position_Forbidden GetForbiddenPosition (int anim_id, int bg_id)
        {
            IMP_Position_Forbidden pos = null;
            Dictionary<int,IMP_Position_Forbidden> allAnimBgForbidChars = null;
            // TryGetValue leaves the inner map null for an unknown animation ID, which the null
            // check below relies on.
            positionForbiddenDic.TryGetValue (anim_id, out allAnimBgForbidChars);
            if (allAnimBgForbidChars != null) {
                allAnimBgForbidChars.TryGetValue (bg_id, out pos);
            }
            return pos;
        }
        #endregion

		#region IUpdateable interface impl
		public void Update (Alsanor.Foundation.Json.JSONNode data)
		{
			// Clearing first means records missing from the new data do not survive; the index
			// reflects only the latest Update.
			positionForbiddenDic.Clear ();
			JSONArray content = data.GetCollection ("content");

            foreach (JSONNode node in content) {
                IMP_Position_Forbidden fb = new MP_Position_Forbidden ();
                fb.Update (node);

                AddItem (fb);

            }
		}

		#endregion

        /// <summary>
        /// Creates the inner map the first time an animation ID is seen. A later record with the
        /// same animation and background IDs overwrites the earlier one, so the last entry in the
        /// data wins.
        /// </summary>
        void AddItem (IMP_Position_Forbidden pos)
        {

            if(positionForbiddenDic.ContainsKey(pos.animationID)){
                Dictionary<int,IMP_Position_Forbidden> bgMap=positionForbiddenDic[pos.animationID];
                bgMap[pos.bgID]=pos;
                return;
            }
            positionForbiddenDic[pos.animationID]=new Dictionary<int,IMP_Position_Forbidden>();
            positionForbiddenDic [pos.animationID] [pos.bgID] = pos;
        }
	}
}
