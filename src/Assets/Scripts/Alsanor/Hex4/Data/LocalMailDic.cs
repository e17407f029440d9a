/*
 * Loads local mail entries from the "content" array into a dictionary keyed by mid, reading mid,
 * reward_id, desc and title with empty-string or zero defaults. GetMailByID returns null for
 * unknown IDs instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class LocalMailDic : IUpdateable,ILocalMailDic
	{

        private Dictionary<string,LocalMailData> mailDic=new Dictionary<string, LocalMailData>();

		public LocalMailDic ()
		{
		}
        #region ILocalMailDic interface impl
        public LocalMailData GetMailByID(string id)
        {
            if (mailDic.ContainsKey (id))
            {
                return mailDic [id];   
            }
            return null;
        }
        #endregion

		#region IUpdateable interface impl
		public void Update (Alsanor.Foundation.Json.JSONNode data)
		{
            mailDic.Clear ();
            JSONArray content=data.GetCollection("content");
            foreach (JSONNode node in content) 
            {
                LocalMailData mailData=new LocalMailData();
                mailData.mid=node.GetString("mid",string.Empty);
                mailData.reward_id=node.GetInt("reward_id",0);

                mailData.desc_key=node.GetString("desc",string.Empty);
                mailData.title_key=node.GetString("title",string.Empty);
                // Entries without a mid all share the empty-string key, so only the last of them
                // survives. Repeated mids likewise keep the last entry.
                mailDic[mailData.mid]=mailData;
            }
		}
		#endregion
	}
}
