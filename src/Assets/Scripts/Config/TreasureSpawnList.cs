/*
 * Maps level IDs to treasure spawn entries parsed from "content", rebuilt on each Update, with
 * later duplicates replacing earlier ones. GetBoxIndex delegates to the level's entry and throws
 * KeyNotFoundException for an unknown level.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class TreasureSpawnList : IUpdateable, ITreasureSpawnList
    {
        private Dictionary<int, ITresureSpawn> treasureSpawnDic = new Dictionary<int, ITresureSpawn>();

        public TreasureSpawnList()
        {
        }

        public int GetBoxIndex(int levelId)
        {
            return treasureSpawnDic[levelId].GetBoxIndex();
        }

        public void Update(JSONNode data)
        {
            treasureSpawnDic.Clear();
            JSONArray collection = data.GetCollection("content", null);

            foreach (JSONNode item in collection)
            {
                ITresureSpawn contentObject = new TresureSpawn();
                contentObject.Update(item);
                treasureSpawnDic[contentObject.levelID] = contentObject;
            }
        }
    }
}
