/*
 * A tutorial's steps: advance with IncrementStep, read the current step, reset, and check whether
 * it has ended.
 */
namespace Alsanor.Hex4
{
	public interface ITutorial : IUpdateable
	{
		bool isActive { get; }
		bool hasSteps { get; }
		int currentMoveNum { get; set; }
		bool touchToContinue { get; }
		bool IncrementStep();
		TutorialStep GetCurrentStep();
		void Reset();
		bool IsTutorialEnd();
	}
}
