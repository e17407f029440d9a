/*
 * Holds a climb flag and the entities that reached the top. The list is made once, and Reset
 * clears it in place.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class Climber : IClimber
	{
		public Climber ()
		{
			this.climbersReachedTop = new List<Entity> ();
		}

		[PostConstruct]
		public void Reset ()
		{
			this.shouldClimb = false;
			this.climbersReachedTop.Clear ();
		}

		public bool shouldClimb { get; set; }

		public IList<Entity> climbersReachedTop { get; private set; }
	}
}
