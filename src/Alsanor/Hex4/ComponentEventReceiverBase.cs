using UnityEngine;

namespace Alsanor.Hex4
{
	// A part of an item's view that plays the item's events; returns how long it takes.
	public abstract class ComponentEventReceiverBase : MonoBehaviour
	{
		/// <summary>
		/// Returns how long this receiver plays the event; the view waits for the longest of all
		/// receivers.
		/// </summary>
		public abstract float OnEvent(ItemEvents.Event itemEvent);
	}
}
