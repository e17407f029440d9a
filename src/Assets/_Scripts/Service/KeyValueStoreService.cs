using System;
using System.IO;
using System.Text;
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Keeps one bucket of data (the user's data, the GM commands) in a file on the device, with the
	/// format version it was written in, and synchronizes it with the bucket the SBS key-value store keeps
	/// for the player: the server's data is merged into the device's (mergeHandler), handed to
	/// PostHandleDataConflict, and written to the file.
	/// </summary>
	public abstract class KeyValueStoreService : MonoBehaviour
	{
		private const string FORMAT_VERSION_KEY = "format_version";
		private const string DATA_KEY = "data";
		private const int READ_TIMEOUT = 30;

		protected abstract string bucketName { get; }

		protected abstract string fileName { get; }

		protected abstract IMergeHandler mergeHandler { get; }

		protected abstract int formatVersion { get; }

		private string filePath
		{
			get { return Path.Combine(Application.persistentDataPath, fileName); }
		}

		protected virtual void Awake()
		{
			Initialize();
		}

		protected virtual void Initialize()
		{
		}

		/// <summary>Called with the data merged from the device's and the server's.</summary>
		public virtual void PostHandleDataConflict(JSONNode mergeData)
		{
		}

		/// <summary>The data kept on the device; null when there is none. Throws when the file cannot be
		/// read or was written in a newer format than this game knows.</summary>
		public JSONNode LoadFromDisk()
		{
			if (!File.Exists(filePath))
			{
				return null;
			}
			JSONNode stored = JSON.Deserialize(File.ReadAllText(filePath, Encoding.UTF8));
			if (stored == null)
			{
				return null;
			}
			int version = stored.GetInt(FORMAT_VERSION_KEY);
			if (version > formatVersion)
			{
				throw new InvalidDataException(fileName + " has format version " + version + ", this game reads up to " + formatVersion);
			}
			return stored.GetNode(DATA_KEY, null);
		}

		/// <summary>Writes the data to the device's file (whole, or not at all).</summary>
		public void WriteToDisk(JSONNode data)
		{
			JSONNode stored = JSON.Factory.CreateObjectAsNode();
			stored.Add(FORMAT_VERSION_KEY, formatVersion);
			stored.Add(DATA_KEY, data);

			string tempPath = filePath + ".tmp";
			File.WriteAllText(tempPath, stored.ToString(), Encoding.UTF8);
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
			File.Move(tempPath, filePath);
		}

		/// <summary>Merges the server's copy of the bucket into data and keeps the result; the callback
		/// tells whether the server answered.</summary>
		public void SynchronizeWithNetwork(JSONNode data, Action<bool> callback)
		{
			string userId = Alsanor.Services.SBS.Authentication.GetUserContext().user_id;
			if (string.IsNullOrEmpty(userId))
			{
				Log.Info("KEY VALUE STORE : " + bucketName + " NOT SYNCHRONIZED, NOT SIGNED IN");
				if (callback != null)
				{
					callback(false);
				}
				return;
			}

			Alsanor.Services.SBS.KeyValueStore.ReadFromBucketAsync(bucketName, userId, READ_TIMEOUT).QueueOnMainThread(
				result =>
				{
					JSONNode merged = data;
					if (result != null && result.Data != null && result.Data.Dictionary != null)
					{
						merged = mergeHandler.MergeDictionaries(data, result.Data.Dictionary);
						PostHandleDataConflict(merged);
					}
					WriteToDisk(merged);
					if (callback != null)
					{
						callback(true);
					}
				},
				error =>
				{
					Log.Info("KEY VALUE STORE : " + bucketName + " NOT SYNCHRONIZED (" + error.Message + ")");
					if (callback != null)
					{
						callback(false);
					}
				});
		}
	}
}
