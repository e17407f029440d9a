/*
 * Keeps two three-slot int arrays for friend-count and friend-level invite rewards. Both are read
 * from and written back to JSON strings under their two keys.
 */
using Alsanor.Foundation.Json;
using System.Collections;
using System.Collections.Generic;

public class InviteRewardData
{

    //key
    private const string INVITE_NUM_REWARD = "INVITE_NUM_REWARD";
    private const string INVITE_LEVEL_REWARD = "INVITE_LEVEL_REWARD";

    public int[] friendNumReward = new int[3];
    public int[] friendLevelReward = new int[3];

    public InviteRewardData()
    {
        
    }

    public void Update(JSONNode data)
    {
        UpdateArray(JSON.Deserialize<int[]>(data.GetString(INVITE_NUM_REWARD)), friendNumReward);
        UpdateArray(JSON.Deserialize<int[]>(data.GetString(INVITE_LEVEL_REWARD)), friendLevelReward);
    }

    /// <summary>
    /// Copies list into arr position by position. Slots past list's length keep their old values,
    /// and a list longer than three throws IndexOutOfRangeException.
    /// </summary>
    private void UpdateArray(int[] list, int[] arr)
    {
        for (int i = 0; i < list.Length; i++)
        {
            int value = list[i];
            arr[i] = value;
        }
    }

    public IDictionary<string, string> Export()
    {
        Dictionary<string, string> output = new Dictionary<string, string>();
        output[INVITE_NUM_REWARD] = JSON.Serialize(friendNumReward);
        output[INVITE_LEVEL_REWARD] = JSON.Serialize(friendLevelReward);
        return output;
    }
}
