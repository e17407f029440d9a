/*
 * Unity component whose Awake calls DeleteNotifications and clears _paused; its lifecycle and
 * delete handlers have empty bodies.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class NotificationService : MonoBehaviour, INotificationService 
	{
		private bool _paused;

		void Awake()
		{
			DeleteNotifications();
			_paused = false;
		}

		private void OnApplicationQuit()
		{
		}

		private void OnApplicationPause(bool paused)
		{
		}
		
		private void DeleteNotifications()
		{
		}
	}
}
