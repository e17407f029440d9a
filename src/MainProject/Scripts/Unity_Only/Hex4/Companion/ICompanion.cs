/*
 * A companion's charge and state: Charge adds to its charge, ShouldCharge tells whether it takes
 * more, and Reset resets it; it also carries the color, required and total charge, input type,
 * move counts, localization keys, cancelability, board item and skill id.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public interface ICompanion
	{
		float chargeLevel { get; }
		ColorId currentColor { get; set; }
		int requiredCharge { get; set; }
		float totalCharge { get; }
		CompanionState state { get; set; }
		string descriptionLocalizationKey { get; set; }
		LocalizationService.LocalizationKey runningLocalizationKey { get; set; }
		bool isCancelable { get; set; }
		int movesAmount { get; set; }
		int remainingMoves { get; set; }
		CompanionInputType inputType { get; set; }
		string currentState { get; set; }
		void Charge(float amount);
		bool ShouldCharge();
		void Reset();
		Entity item { get; set; }
		int skillID { get; set; }
	}
}
