/*
 * The game context view's contract: a tutorial view, a settable position, and a game-start
 * callback told whether the editor is active.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IGameContextView : IMediatableView
	{
		ITutorialView tutorialView { get; }
		Vector2 position { set; }
		void OnGameStarted(bool editorActive);
	}
}
