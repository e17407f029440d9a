/*
 * Adds a lightning bolt effect to an origin entity and delays the dissolve of the affected gems.
 * Execute attaches an event that carries the screen position of each affected cell and the display
 * color for the color id. It then gives every non-empty entity in those cells the same base delay.
 */
using System.Collections.Generic;
using UnityEngine;

using strange.extensions.command.impl;

using Alsanor.Hex4;
using Entitas;

namespace Alsanor.Hex4
{
	public class ShowLightningBoltEffect : Command
	{		
		const float GEMS_DISSOLVE_DELAY = 0.8f;

		[Inject]
		public ItemEventId itemEventId { get; set; }

		[Inject]
		public Entity origin { get; set; }

		[Inject]
		public List<int> colorIndices { get; set; }

		[Inject]
		public ColorId colorId { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IColors colors { get; set; }

		public override void Execute()
		{
			// add effect to entity
			var itemEvents = origin.EnsureComponent<ItemEvents>(CId.ItemEvents);
			var eventOptions = new ItemEvents.Event { id = itemEventId };
			eventOptions.options["coordinates"] = GatherEffectCoordinates(colorIndices);
			eventOptions.options["color"] = colors.GetColor(colorId);			
			itemEvents.events.Add(eventOptions);

			// add final gems dissolve delay
			AddAnimationDelay(colorIndices, GEMS_DISSOLVE_DELAY, CId.ItemEventsBaseDelay);

		}

		/// <summary>
		/// Keeps the order of affectedIndices, so coordinate n belongs to index n.
		/// </summary>
		protected List<Vector3> GatherEffectCoordinates(List<int> affectedIndices)
		{
			var lightningBoltCoordinates = new List<Vector3>();

			for (int i = 0, n = affectedIndices.Count; i < n; i++)
			{
				var index = affectedIndices[i];
				lightningBoltCoordinates.Add(board.GetScreenPos(index));
			}

			return lightningBoltCoordinates;
		}

		/// <summary>
		/// Overwrites the delay component on every entity at each index, skipping Empty entities,
		/// and returns the delay it was given.
		/// </summary>
		protected float AddAnimationDelay(List<int> affectedIndices, float delay, int delayComponent)
		{
			for (int i = 0, n = affectedIndices.Count; i < n; i++)
			{
				int index = affectedIndices[i];
				var entities = board.GetItemsAt(index);
				for(var j = 0; j < entities.Count; j++) 
				{	
					var entity = entities[j];
					if (entity.HasComponent(CId.Empty))
						continue;
					var eventDelay = entity.EnsureComponent<Delay>(delayComponent);
					eventDelay.delay = delay;
				}
			}

			return delay;
		}
	}
}
