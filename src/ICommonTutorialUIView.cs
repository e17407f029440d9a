/*
 * A mediated tutorial UI: it shows text with the teacher at a position, refreshes from step data,
 * holds step callbacks, and finds transforms by path.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface ICommonTutorialUIView : IMediatableView
	{
		TutorialViewData currentViewData { get; set; }
		System.Action refreshLastStep { get; set; }
		System.Action toNextStep { get; set; }
		void Show(string text, CharacterPosition position);
		void Hide();
		void RefreshTutorial(TutorialViewData data);
		void ShowTeacherAtPosition(CharacterPosition position, System.Action callback);
		Transform FindTransform(string path);
	}
}
