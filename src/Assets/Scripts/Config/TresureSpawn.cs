using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
	// The treasure boxes that fall in a treasure level (the treasurespawn config): a weight for each box,
	// in TreasureBoxConstants.treasureItemTypeID's order (gold, silver, copper).
	public class TresureSpawn : ITresureSpawn
	{
		private int[] _weights;

		public int levelID { get; private set; }

		// the index of the box to drop, drawn by the weights
		public int GetBoxIndex()
		{
			int total = 0;
			for (int i = 0; i < _weights.Length; i++)
			{
				total += _weights[i];
			}
			int draw = Random.Range(0, total);
			for (int i = 0; i < _weights.Length; i++)
			{
				draw -= _weights[i];
				if (draw < 0)
				{
					return i;
				}
			}
			return _weights.Length - 1;
		}

		public void Update(JSONNode data)
		{
			levelID = data.GetInt("level_id");
			JSONArray weights = data.GetCollection("weights");
			_weights = new int[weights.Count];
			for (int i = 0; i < weights.Count; i++)
			{
				_weights[i] = weights[i].AsInt();
			}
		}
	}
}
