/*
 * Keeps buff configs keyed by id and returns a buff by id, or null when the id is absent. Update
 * rebuilds them from the CONTENT array and localizes each name and description.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class BuffDic:IBuffDic,IUpdateable
    {
        public BuffDic()
        {
        }

        #region IBuffDic Members

        public ILocalizationService localizationService { get; set; }

        private Dictionary<int, IBuff> _buffs = new Dictionary<int, IBuff>();
        public IDictionary<int, IBuff> buffs
        {
            get
            {
                return _buffs;
            }
        }

        public IBuff getBuffById(int id)
        {
            if (buffs.ContainsKey(id))
            {
                return buffs[id];
            }
            return null;
        }

        #endregion

        #region IUpdateable Members

        public void Update(JSONNode data)
        {
            buffs.Clear();

            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            foreach (JSONNode node in array)
            {
                IBuff buff = new Buff();
                buff.Update(node);
                // Both texts go through localizationService, which must be assigned before Update.
                // A repeated id overwrites the earlier buff.
                buff.buff_desc = localizationService.GetText(buff.buff_desc);
                buff.buff_name = localizationService.GetText(buff.buff_name);
                buffs[buff.id] = buff;
            }
        }

        #endregion
    }
}
