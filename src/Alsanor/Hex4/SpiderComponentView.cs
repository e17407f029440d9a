/*
 * A board item view that dispatches item events to child ComponentEventReceiverBase components and
 * keeps numbered sprite layers. Layers are loaded from Resources, and both layers and the item
 * itself are destroyed rather than pooled. The receiver list is looked up again on every
 * HandleItemEvents call. Layer updates run as end-of-frame coroutines, one per index, and the
 * latest call replaces any pending one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using shaco.Base;
using Alsanor.Utils.Math;


namespace Alsanor.Hex4
{
	[System.Serializable()]
	public class SpiderComponentView : RegistryView, IComponentView
	{
		private IDictionary<int, GameObject> _layers = new Dictionary<int, GameObject>();
		private IDictionary<int, Coroutine> _layerRoutines = new Dictionary<int, Coroutine>();

        private ComponentEventReceiverBase[] _evenReceivers = new ComponentEventReceiverBase[0];
	
		private void Awake()
		{
			_evenReceivers = GetComponentsInChildren<ComponentEventReceiverBase>();
		}

		/// <summary>
		/// Only sends the Initial event to the receivers found so far; no activation, animation or
		/// effect reset happens here.
		/// </summary>
		public void SetToInitalState()
		{
            var initialEvent = new ItemEvents.Event()
            {
                id = ItemEventId.Initial,
            };
            HandleItemEvent(initialEvent);
		}

        public float HandleItemEvents(List<ItemEvents.Event> listOfEvents)
		{
			// Looked up again on each call, so receivers added after Awake are included.
			_evenReceivers = GetComponentsInChildren<ComponentEventReceiverBase>();
			// Prunes the caller's list in place: Dissolve or Activated removes Idle, then SpiralIn
			// removes Dissolve.
			List<ItemEvents.Event> list = RemoveConflictingEvents(listOfEvents);
			float num = 0f;
			using (List<ItemEvents.Event>.Enumerator enumerator = list.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ItemEvents.Event current = enumerator.Current;
					// Keeps the largest receiver value across all events, and returns 0 when there
					// are no events or no receivers.
					num = Mathf.Max(num, this.HandleItemEvent(current));
				}
			}

			return num;
		}

        private float HandleItemEvent(ItemEvents.Event itemEvent)
		{
			float num = 0f;
			int num2 = 0;
			while (num2 < this._evenReceivers.Length)
			{
                float num3 = this._evenReceivers[num2].OnEvent(itemEvent);
				if (num3 > num)
				{
					num = num3;
				}
				num2++;
			}
			return num;
		}

		public void UpdatePosition(float x, float y)
		{
			var helper = transform.localPosition;
			helper.x = x;
			helper.y = y;
			transform.localPosition = helper;
		}

		/// <summary>
		/// Stops this index's pending coroutine first so that only the newest request changes the
		/// layer.
		/// </summary>
		public void UpdateLayer(int index, string spriteName, string layerName, int cullingLayer, Vector4<float> color = null)
		{
			Coroutine running;
			if (_layerRoutines.TryGetValue(index, out running) && running != null)
			{
				StopCoroutine(running);
			}
			_layerRoutines[index] = StartCoroutine(DelayedUpdateLayerRoutine(index, spriteName, layerName, cullingLayer, color));
		}

        public void Remove(float delay=0)
		{
			// Destroys the whole object after delay seconds, with no pooling.
			Destroy(this.gameObject, delay);
		}

        private GameObject CreateLayer(int index)
		{
			// Loads the layer prefab through CreateFromResources and parents it under the first
			// child, which must exist.
			var obj = CreateFromResources<GameObject>("Prefabs/Game/BoardItemLayer");
			obj.transform.parent = transform.GetChild(0).transform;
			obj.transform.localPosition = Vector3.zero;
            _layers[index] = obj;
			return obj;
		}

        private List<ItemEvents.Event> RemoveConflictingEvents(List<ItemEvents.Event> listOfEvents)
		{
			ExcludeEventsOfType(listOfEvents, ItemEventId.Dissolve, ItemEventId.Idle);
			ExcludeEventsOfType(listOfEvents, ItemEventId.Activated, ItemEventId.Idle);
			ExcludeEventsOfType(listOfEvents, ItemEventId.SpiralIn, ItemEventId.Dissolve);
			return listOfEvents;
		}
        /// <summary>
        /// Once any lookForID event is seen, every removeID event is removed. The break avoids
        /// walking a list that RemoveAll has just changed.
        /// </summary>
        private static void ExcludeEventsOfType(List<ItemEvents.Event> listOfEvents, ItemEventId lookForID, ItemEventId removeID)
		{
            ItemEvents.Event @event;
			for (int i = 0; i < listOfEvents.Count; i++)
			{
				@event = listOfEvents[i];
				if (@event.id == lookForID)
				{
					listOfEvents.RemoveAll((ItemEvents.Event e1) => e1.id == removeID);
					break;
				}
			}
		}

		private IEnumerator DelayedUpdateLayerRoutine(int index, string spriteName, string layerName, int cullingLayer, Vector4<float> color = null)
		{
			// Waiting for the end of the frame lets repeated calls for one index within a frame
			// collapse into the last.
			yield return new WaitForEndOfFrame();
			GameObject layer;
			_layers.TryGetValue(index, out layer);
			// A non-null name creates or restyles the layer with a 0.75 scale and an optional
			// tint. A null name removes the existing layer, if any, and destroys it.
			if (spriteName != null)
			{
				layer = layer ?? CreateLayer(index);
				
				layer.layer = cullingLayer;
				var sr = layer.GetComponent<SpriteRenderer>();
				sr.sprite = spriteRegistry.GetSprite(spriteName);
				sr.sortingLayerName = layerName;

				float scaleValue = 0.75f;
							
				layer.transform.localScale = new Vector3(scaleValue, scaleValue, 1);
				if (color != null)
				{
					sr.material.color = new Color(color.r, color.g, color.b, color.a);
				}
			}
			else if(layer != null)
			{
				_layers.Remove(index);
				Destroy(layer);
			}
		}
	}
}
