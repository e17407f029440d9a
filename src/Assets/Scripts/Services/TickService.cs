/*
 * Relays Unity's per-frame Update to onFrameUpdate subscribers, passing the frame's delta time.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class TickService : MonoBehaviour, ITickService
	{
		public event System.Action<float> onFrameUpdate;
		void Update()
		{
			if (onFrameUpdate != null)
			{
				onFrameUpdate (Time.deltaTime);
			}
		}
	}
}
