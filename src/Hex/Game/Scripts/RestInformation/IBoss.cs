/*
 * The boss state a level keeps: its data and entity, the current action, and stun and wake flags.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public interface IBoss
	{
		BossData currentBossData { get; set; }
		Entity currentBoss { get; set; }
		int currentActionIndex { get; set; }
		bool executedAction { get; set; }
		bool isStunned { get; set; }
		bool isWake { get; set; }
		int hitNumInStunned { get; set; }
	}
}
