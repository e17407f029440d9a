/*
 * Turns an item flagged ToRotate to a new direction, but only while Rotating is active and the
 * round's last action was a swap; ToRotate is removed either way. The new direction is either
 * random or the next in order, and a Rotate event carries it.
 */
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;
using DIR = Alsanor.Hex4.RotateDirection;

namespace Alsanor.Hex4
{
	class RotateSystem : Hex4System
	{
		[Inject]
		public ISettings    settings { get; set; }

        [Inject]
        public IRound   round { get; set; }

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.Rotating, CId.ToRotate};
		}

		protected override void Process(Entity item)
		{
			Rotating	rotating = item.GetComponent<Rotating>(CId.Rotating);
            if (rotating.isRotating && round.lastActionType == LastActionType.Swap)
            {
				if(settings.rotateCannonRandomly)
				{
                    // We don't want to get the same direction twice
                    List<int> directions = new List<int>(){(int)DIR.NB,(int)DIR.NE,(int)DIR.SE,(int)DIR.SB,(int)DIR.SW,(int)DIR.NW};
                    // Removing the current direction first means the random pick among the
                    // remaining five differs from it.
                    directions.Remove(rotating.direction);
                    rotating.direction = directions[(int)SeededRandom.NextInt(5)]; 
                }
                else
                {
                    // Steps through the directions in enum order and wraps to NB on reaching
                    // COUNT.
                    rotating.direction++;
                    if (rotating.direction >= (int)DIR.COUNT)
                    {
                        rotating.direction = (int)DIR.NB;
                    }
                }

                ItemEvents  events =  item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event    rotationEvent =  new ItemEvents.Event{id=ItemEventId.Rotate};
                rotationEvent.options["direction"] = rotating.direction;
                events.events.Add(rotationEvent);
			}
			item.RemoveComponent(CId.ToRotate);
		}
	}
}
