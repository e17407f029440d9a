/*
 * Activates the color-limiter skill from its skill record: param_1 becomes the remaining moves,
 * and param_2 a color the round excludes and the companion stores as currentColor, which
 * MoveEndColorLimiterCompanionByAvatar later uses to lift the exclusion.
 */
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class ActivateColorLimiterCompanionByAvatar : ActivateCompanion
	{
		[Inject]
		public SolveColorsSignal solveColors { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public ShowLightningBoltEffectSignal showLightningBoltEffectSignal { get; set; }
		[Inject]
		public ISkillDic skillDic {	get; set;}
		public ActivateColorLimiterCompanionByAvatar()
		{
		}

		public override void Execute()
		{
			skillType = CompanionTypeId.S_ColorLimiter;

			ISkill skill = skillDic.getSkillByID(companion.skillID);
			companion.remainingMoves = skill.param_1;
			ColorId color = (ColorId)skill.param_2;
			round.AddExcludesColor(color);
			companion.currentColor = color;
			ActivatedCompanion();
			EnterHandleItemsPhase();
			companion.state = CompanionState.Running;
		}

	}
}
