/*
 * Tutorial overlay: it shows text with the character at a position, hides, refreshes from
 * TutorialViewData, and moves the teacher to a position with a callback.
 */
namespace Alsanor.Hex4
{
	public interface ITutorialUIView : IWireableView
	{
		TutorialViewData currentViewData { get; set; }
		System.Action refreshLastStep { get; set; }
		void Show(string text, CharacterPosition position);
		void Hide();
		void RefreshTutorial(TutorialViewData data);
		void ShowTeacherAtPosition(CharacterPosition position, System.Action callback);
	}
}
