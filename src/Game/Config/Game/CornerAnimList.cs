/*
 * Keeps corner animation entries loaded from the "content" collection of a JSON node, keyed by
 * level, and looks them up by level.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
namespace Alsanor.Hex4
{
    public class CornerAnimList : ICornerAnimList, IUpdateable
    {
        private Dictionary<int, ICornerAnim> _cornerAnimList = new Dictionary<int, ICornerAnim>();

        public CornerAnimList()
        {
        }

        public Dictionary<int, ICornerAnim> cornerAnimList
        {
            get
            {
                return _cornerAnimList;
            }
        }

        /// <summary>
        /// Uses TryGetValue, so a level with no entry returns null instead of throwing.
        /// </summary>
        public ICornerAnim GetCornerAnimByLevel(int level)
        {
            ICornerAnim result = null;
            cornerAnimList.TryGetValue(level, out result);
            return result;
        }

        
        public void Update(JSONNode data)
        {
            // The table is cleared before reloading, and entries that share a level overwrite each
            // other, so the last one wins.
            cornerAnimList.Clear();
            var json = data.GetCollection("content", null);

            foreach (var j in json)
            {
                ICornerAnim eventCornerDat = new CornerAnim();
                eventCornerDat.Update(j);
                cornerAnimList[eventCornerDat.level] = eventCornerDat;
            }
        }
    }
}
