/*
 * A climb flag and the climber entities that reached the top.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public interface IClimber
	{
		bool shouldClimb { get; set; }
		IList<Entity> climbersReachedTop { get; }
	}
}
