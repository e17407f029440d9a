/*
 * Keeps one id for the device. The first read takes it from the player prefs or, when none is
 * stored, makes a new GUID as 32 hex digits and saves it. That read runs under a lock, so
 * concurrent first reads agree, and later reads return the cached string.
 */
using System;
using UnityEngine;

namespace Alsanor.DeviceInfo
{
	/// <summary>The device's id: made once, then kept in the player prefs.</summary>
	public static class DeviceId
	{
		private const string Key = "Alsanor.DeviceInfo.DeviceId";
		private static readonly object _lock = new object();
		private static string _uniqueIdentifier;

		public static string uniqueIdentifier
		{
			get
			{
				lock (_lock)
				{
					if (_uniqueIdentifier == null)
					{
						_uniqueIdentifier = PlayerPrefs.GetString(Key, string.Empty);
						if (_uniqueIdentifier.Length == 0)
						{
							_uniqueIdentifier = Guid.NewGuid().ToString("N");
							PlayerPrefs.SetString(Key, _uniqueIdentifier);
							PlayerPrefs.Save();
						}
					}
					return _uniqueIdentifier;
				}
			}
		}
	}
}
