/*
 * Holds one Facebook user's display data: id, highest level index, picture, position and whether
 * that user is the local player.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class FacebookUserViewData
	{
		public FacebookUserViewData()
		{
		}

		public string facebookId
		{
			get;
			set;
		}

		public int maxLevelIndex
		{
			get;
			set;
		}

		public Sprite facebookPicture
		{
			get;
			set;
		}

		public Vector3 position
		{
			get;
			set;
		}

		public bool isLocalPlayer
		{
			get;
			set;
		}
	}
}
