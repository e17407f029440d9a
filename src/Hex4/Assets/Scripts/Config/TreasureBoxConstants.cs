/*
 * Holds per-level treasure box IDs in static maps that the instance Update fills from a JSON array
 * read directly from the node. Each level maps to three box IDs in gold, silver, copper order,
 * plus a guaranteed box ID. Because the maps are static, every instance and every static caller
 * share the last loaded data. GetBoxIDType turns an array position i into type 2 - i, so copper is
 * 0, silver is 1 and gold is 2, matching the constants.
 */
using UnityEngine;
// ReSharper disable CheckNamespace
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

public class TreasureBoxConstants : Alsanor.Hex4.IUpdateable, ITreasureBoxConstants
{
    /// <summary>
    /// 宝箱ID类型1
    /// </summary>
    public const int TREASURE_BOX_BRONZE = 0;    //铜级宝箱

    /// <summary>
    /// 宝箱ID类型2
    /// </summary>
    public const int TREASURE_BOX_SILBER = 1;    //银级宝箱

    /// <summary>
    /// 宝箱ID类型3
    /// </summary>
    public const int TREASURE_BOX_GOLD = 2;      //金级宝箱

    /// <summary>
    /// 本地存储的关卡ID映射的宝箱ID，3个为一组，关卡到达一定的值会刷新出宝箱
    /// </summary>
    public static Dictionary<int, int[]> treasureBoxMap = new Dictionary<int, int[]>();


    /// <summary>
    /// 本地存储的关卡ID映射的保底宝箱ID,固定奖励
    /// </summary>
    public static Dictionary<int, int> baseTreasureBoxMap = new Dictionary<int, int>();

    /// <summary>
    /// 宝箱ItemId
    /// </summary>
    public static ItemTypeId[] treasureItemTypeID =
    {
        ItemTypeId.TreasureBoxDrop3,
        ItemTypeId.TreasureBoxDrop2,
        ItemTypeId.TreasureBoxDrop1
    };


    public static int GetBaseBoxID(int levelId)
    {
        int boxId = 0;  //宝箱id
        // TryGetValue leaves boxId at 0 when the level has no guaranteed box.
        baseTreasureBoxMap.TryGetValue(levelId, out boxId);
        return boxId;
    }

    public static int GetBoxID(int leveId, int index)
    {
        int[] boxIdArr = null;
        treasureBoxMap.TryGetValue(leveId, out boxIdArr);
        if (boxIdArr == null)
        {
            Debug.LogError("GetBoxID Error ----- No level id " + index);
            // Returns 0 for an unknown level; for a known level, an index outside 0..2 throws
            // IndexOutOfRangeException.
            return 0;
        }
        return boxIdArr[index];
    }
    /// <summary>
    /// 根据 boxId 获取宝箱类型
    /// </summary>
    /// <param name="boxId"></param>
    /// <returns>返回宝箱类型：0.铜箱 1.银箱 2.金箱</returns>
    public static int GetBoxIDType(int levelId, int boxId)
    {
        int[] boxIdArr = null;
        treasureBoxMap.TryGetValue(levelId, out boxIdArr);
        if (boxIdArr == null)
        {
            Debug.LogError("GetBoxIDType Error ----- No level id " + levelId);
            return 2;
        }
        // A boxId not found in the level's array yields 2, the gold type.
        int retIndex = 2;
        for (int i = 0; i < boxIdArr.Length; i++)
        {
            if (boxIdArr[i] == boxId)
            {
                // Example: array {11, 22, 33} and boxId 33 found at i = 2 gives 0, the bronze
                // type.
                retIndex =  2 - i;
                break;
            }
        }
        return  retIndex;
    }

    public void Update(JSONNode data)
    {
        // Both maps are cleared so levels from an earlier load do not persist.
        treasureBoxMap.Clear();

        baseTreasureBoxMap.Clear();

        JSONArray collection = data.AsCollection();

        foreach (JSONNode item in collection)
        {
            int levelId = item["level_id"].AsInt();
            int goldBoxId = item["gold_box_id"].AsInt();
            int silverBoxId = item["silver_box_id"].AsInt();
            int copperBoxId = item["copper_box_id"].AsInt();
            int basicBoxId = item["guarantees_box_id"].AsInt();
            // Dictionary.Add throws ArgumentException on a repeated level_id within one load.
            treasureBoxMap.Add(levelId, new int[] { goldBoxId, silverBoxId, copperBoxId });
            baseTreasureBoxMap.Add(levelId,basicBoxId);
        }
    }
}
