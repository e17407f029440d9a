/*
 * Scene root view that starts the game context and exposes its child views (tutorial, background,
 * debug connector, board shine) through the interface. Each time the object is enabled, a
 * coroutine waits for two end-of-frame points. It runs the inherited StartContext only on the
 * first pass, then calls StartSync and ContextStarted. GetContext supplies a new GameContext bound
 * to this view.
 */
using System.Collections;
using System.Collections.Generic;

using Alsanor.Foundation.Json;
using UnityEngine;
namespace Alsanor.Hex4
{
public class GameContextView : ContextView, IGameContextView
{
	//shortcut to the view we are using here
	public TutorialView thisTutorialView;

	public BackgroundView gameBackgroundView;

	public GameObject boardShine;

	//avoid context init two times
	private bool isInitContext;

	public DebugConnectorView debugger;


	#region Interface
	public ITutorialView tutorialView {
		get {
			return thisTutorialView;
		}
	}

	public Vector2 position {
		set {
			transform.localPosition = value;
		}
	}

	public  Alsanor.Strange.Mediators.IMediatableView backgroundView {
		get {
			return gameBackgroundView;
		}
	}

	public GameObject BoardShine {
		get {
			return boardShine;
		}
	}

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Overridden as empty and without calling base, so the base Awake logic does not run; startup
	/// happens from OnEnable instead.
	/// </summary>
	protected override void Awake () {

	}

	void OnEnable()
	{
		StartCoroutine(InitGameContext());
	}

	#endregion

	IEnumerator InitGameContext()
	{
		//wait two frames for load all the scripts and assests
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
	

		// Guards against building the context a second time when the object is disabled and
		// enabled again.
		if (!isInitContext) {

			StartContext();	
			isInitContext = true;
		}

		// Runs on every enable, even when the context was already built, so re-enabling restarts
		// synchronisation.
		_context.StartSync();
		ContextStarted();
		yield return null;

	}

	public override IHex4Context GetContext()
	{
		return new GameContext (this);
	}

	public void OnGameStarted (bool editorActive) {
		// The shine animation is skipped while the editor is active or when no shine object is
		// assigned.
		if (BoardShine != null && !editorActive) {
			BoardShine.GetComponent<Animation>().Play("BoardShine");
		}
	}

	public IDebugConnectorView debugView {
		get {
			return debugger;
		}
	}

	public override void ContextStarted ()
	{
	
	}

}
}
