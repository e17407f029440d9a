/*
 * Records achievement unlocks in a file under the persistent data path and reports them to Unity's
 * Social API when the player is logged in. Each id stays false until a report succeeds, so ids
 * recorded while logged out, or whose report failed, are replayed one at a time whenever the login
 * status changes and the player is logged in. Writes to the stored data are made under one lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Alsanor.ThreadSafe;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	[RequireComponent(typeof(SocialIdentityService))]
	public class AchievementsService : MonoBehaviour, IAchievementsService
	{
		const string PERSISTENT_DATA_FILENAME = "achievementsPersistentData";
		const float DELAY_BETWEEN_UNLOCKS = 5f;
		PersistentData<Data> _persistentData;
		SocialIdentityService _socialIdenityService;
		readonly object _persistentDataLock = new object();
		private class Data
		{
			public Data()
			{
				unlockedAchievements = new Dictionary<string, bool>();
			}
			public Dictionary<string, bool> unlockedAchievements{ get; set;}
			public int amountAdSpins{ get; set; }
		}
		public int amountAdSpins
		{
			get
			{
				// Reads -1 while the persistent data has not been created; the setter then ignores
				// the value, and neither the getter nor the setter writes the file.
				return _persistentData == null ? -1 : _persistentData.data.amountAdSpins;
			}
			set
			{
				if(_persistentData != null)
				{
					_persistentData.data.amountAdSpins = value;
								}
			}
		}

		void Awake()
		{
			InitPersistentData();	
		}

		void InitPersistentData()
		{
			Unity3D.Init ();
			string filePath = Path.Combine(Unity3D.Paths.PersistentDataPath, PERSISTENT_DATA_FILENAME);
			lock (_persistentDataLock) {
				_persistentData = new PersistentData<Data>(filePath);
				_persistentData.Load();
			}
		}

		void OnEnable()
		{
			InitSocialIdService();
		}

		void InitSocialIdService()
		{
			_socialIdenityService = GetComponent<SocialIdentityService>();
			if (_socialIdenityService != null)
			{
				_socialIdenityService.loginStatusChanged += OnSocialIDLoginStatusChanged;
			}
		}

		public void Unlock(string id)
		{
			// Only ids that are absent or still false go on; an id already stored as true is
			// skipped.
			if(!_persistentData.data.unlockedAchievements.ContainsKey(id) || !_persistentData.data.unlockedAchievements[id])
			{
				Log.InfoFormat ("ACHIEVEMENTS SERVICE : ADDING ACHIEVEMENT {0}", id);
				lock (_persistentDataLock)
				{
					// The id is stored as false and written before the report, so the unlock
					// survives a restart even if the report never completes.
					_persistentData.data.unlockedAchievements[id] = false;
					_persistentData.Write ();	
				}

				Action<bool> onFinish = delegate(bool success)
				{
					Log.InfoFormat ("ACHIEVEMENTS SERVICE : ACHIEVEMENT {0} UNLOCK {1}", id, (!success ? "FAILED" : "SUCCESS"));
					lock (_persistentDataLock)
					{
						_persistentData.data.unlockedAchievements [id] = success;
						_persistentData.Write ();
					}
				};

				IfLoggedIn(() =>
				{
					// Progress 100.0 marks the achievement as fully complete; onFinish then stores
					// true or false.
					UnityEngine.Social.ReportProgress(id, 100.0, onFinish);
				});
			}
		}

		void IfLoggedIn(Action callback)
		{
			if(_socialIdenityService != null
				&& _socialIdenityService.loginState == SocialIdentityService.LoginState.LoggedIn)
			{
				callback();
			}
		}

		void OnSocialIDLoginStatusChanged(SocialIdentityService.LoginState loginState)
		{
			IfLoggedIn(() =>
			{
				StartCoroutine("UnlockAllPreviousAchievements");
			});
		}

		IEnumerator UnlockAllPreviousAchievements()
		{
			Log.InfoFormat ("ACHIEVEMENTS SERVICE : UNLOCKING ALL PREVIOUS ACHIEVEMENTS");
			Dictionary<string, bool> achievements;
			lock (_persistentDataLock)
			{
				// The loop runs over a copy, because Unlock and its callbacks change the stored
				// dictionary while this loop is still running.
				achievements = new Dictionary<string, bool> (_persistentData.data.unlockedAchievements);
			}
			foreach(KeyValuePair<string, bool> achievement in achievements)
			{
				if(!achievement.Value)
				{
					Unlock (achievement.Key);
					// The wait spaces out the reports: with three pending ids, the last one starts
					// about ten seconds after the first.
					yield return new WaitForSeconds(DELAY_BETWEEN_UNLOCKS);
				}
			}
			yield break;
		}

		void OnDisable()
		{
			// The second test uses Unity's object check, which also skips a service component that
			// has been destroyed.
			if (_socialIdenityService != null && _socialIdenityService)
			{
				_socialIdenityService.loginStatusChanged -= OnSocialIDLoginStatusChanged;
			}
		}
	}
}
