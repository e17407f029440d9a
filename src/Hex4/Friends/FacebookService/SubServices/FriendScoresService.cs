using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Services.KeyValueStore;

namespace Alsanor.Hex4
{
	/// <summary>Reads the Facebook friends' game data (their scores) from the SBS key-value store, where
	/// each player's data is kept under the player's Facebook id.</summary>
	public class FriendScoresService : MonoBehaviour
	{
		private const string BUCKET_NAME = "userData";
		private const int READ_TIMEOUT = 30;

		/// <summary>Calls back with the data of the friends that have some; null when none came.</summary>
		public void GetScores(List<string> facebookIds, Action<List<SbsKeyValueStoreFbData>> callback)
		{
			var received = new List<SbsKeyValueStoreFbData>();
			int pending = facebookIds.Count;
			if (pending == 0)
			{
				callback(null);
				return;
			}

			foreach (string facebookId in facebookIds)
			{
				string id = facebookId;
				Alsanor.Services.SBS.KeyValueStore.ReadFromBucketAsync(BUCKET_NAME, id, READ_TIMEOUT).QueueOnMainThread(
					result =>
					{
						if (result != null && result.Data != null)
						{
							received.Add(new SbsKeyValueStoreFbData { fb_id = id, data = result.Data });
						}
					},
					error =>
					{
						Log.Info("FRIEND SCORES : NO DATA FOR " + id + " (" + error.Message + ")");
					},
					() =>
					{
						pending--;
						if (pending == 0)
						{
							callback(received.Count > 0 ? received : null);
						}
					});
			}
		}
	}
}
