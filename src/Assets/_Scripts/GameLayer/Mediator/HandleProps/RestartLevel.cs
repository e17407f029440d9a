/*
 * Restarts the current level. It sets the unlock state, removes the running game, and then picks
 * restart events by the type of the current level. Each supported type first dispatches
 * "<screenId>!RestartCleanup" and then a restart event with an empty caller. Treasure levels
 * choose between an event-map restart and a normal one. Unsupported types are only logged.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Restarting a level removes the current game and dispatches
	/// the restart event that matches the type of the current level.
	/// </summary>
	public class RestartLevel : Command
	{
		#region command parameters
		[Inject]
		public string screenId { get; set; }

		[Inject]
		public RemoveGameSignal removeGame { get; set; }

		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }
		
		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public IUser user { get; set; }
		[Inject]
		public IUIState uiState { get; set; }
		#endregion

		public override void Execute ()
		{
			uiState.unlockLevel.state = 2;
			//remove the game
			removeGame.Dispatch ();

			//restart game for different type by current level index 
			LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
			// The cleanup event carries screenId as caller, so HandleManagedViewEvent only acts on
			// it when that screen is visible, in background, or the stack is empty. The restart
			// events have an empty caller, which it always accepts.
			if (levelType == LevelType.TypeID.Normal) {
				//restart the game
				managedViewEvent.Dispatch (screenId + "!RestartCleanup");
				managedViewEvent.Dispatch ("!Restart");
			} else if (levelType == LevelType.TypeID.Mini) {
				//restart the mini game
				managedViewEvent.Dispatch (screenId + "!RestartCleanup");
				managedViewEvent.Dispatch ("!MiniRestart");
			} else if (levelType == LevelType.TypeID.Activity) {
				managedViewEvent.Dispatch (screenId + "!RestartCleanup");
				managedViewEvent.Dispatch ("!StartEventLevel");
			} else if (levelType == LevelType.TypeID.Treasure) {
				// treasure
				managedViewEvent.Dispatch (screenId + "!RestartCleanup");
				// This reads the level list service from the ModelInstance singleton rather than
				// from an injected property.
				if (ModelInstance.Instance.levelListService.isInEventMap) {
					managedViewEvent.Dispatch ("!EventRestart");
				} else {
					managedViewEvent.Dispatch ("!Restart");
				}
			}else if (levelType == LevelType.TypeID.EventSpecial) {
				managedViewEvent.Dispatch (screenId + "!RestartCleanup");
				managedViewEvent.Dispatch ("!ShowSpecialLevel");
			} else if(levelType == LevelType.TypeID.Serial){
                managedViewEvent.Dispatch (screenId + "!RestartCleanup");
                managedViewEvent.Dispatch ("!ShowSerialLevel");
            } else if(levelType == LevelType.TypeID.Test){
                managedViewEvent.Dispatch (screenId + "!RestartCleanup");
                managedViewEvent.Dispatch ("!Restart");
            } else if (levelType == LevelType.TypeID.LongChallenge)
            {
                managedViewEvent.Dispatch(screenId + "!RestartCleanup");
                managedViewEvent.Dispatch("!ShowLongChallengeLevel");
            } else {
				// An unlisted type gets no events, but removeGame has already run.
				Debug.LogError ("restart level error: unsupport type=" + levelType);
			}
		}
	}
}
