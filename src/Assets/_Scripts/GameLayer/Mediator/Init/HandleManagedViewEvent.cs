/*
 * Handles UI events given as "caller!event". Events are ignored until uiFlow has transitions and
 * when the caller is not allowed. Otherwise the event is resolved to a final screen stack, a
 * string of screen ids joined by '>' or '|'. If that stack differs from the current one, screens
 * entering it that need building are created and mediated, then the new stack is stored and
 * announced through UITransitionSignal.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{

	public class HandleManagedViewEvent : Command
    {
        /// <summary>
        /// Separators between screen ids in a stack string.
        /// </summary>
        static char[] _separators = new char[] { '>', '|' };

        [Inject]
        public string commandId { get; set; }

        [Inject]
        public IUIFlow uiFlow { get; set; }

        [Inject]
        public UITransitionSignal uiTransition { get; set; }

        [Inject]
        public MediateViewSignal mediateView { get; set; }

        public override void Execute()
        {

            Log.Debug("UI : CURRENT STACK = " + uiFlow.screenStack);

            // validate initialization
            if (uiFlow.transitions.Count == 0)
            {
                Log.Info("UI : NOT INITIALIZED. IGNORING " + commandId);
                return;
            }

            // get the command parts
            var parts = commandId.Split('!'); // caller ! event
            Log.Assert(parts.Length == 2, "HandleManagedViewEvent : Event id should contain two strings separated by a !");
            var callerId = parts[0];
            var eventId = parts[1];

            // validate the caller is allowed
            bool callerIsValid = (uiFlow.screenStack.Length == 0 || callerId == string.Empty || callerId == "*" || uiFlow.GetViewState(callerId) == UIFlow.ViewState.Visible || uiFlow.GetViewState(callerId) == UIFlow.ViewState.Background);
            if (!callerIsValid)
            {
                Log.Info("UI : IGNORING " + commandId + " => INVALID CALLER"); // reject events from remote invisible screens
                return;
            }

            // find the final state

            string finalState = uiFlow.GetEventFinalState(eventId);
            if (finalState != null)
            {
                // The final state is compared to the current stack as a whole string.
                if (finalState == uiFlow.screenStack)
                {
                    Log.Info("UI : IGNORING DUPLICATED TRANSITION TO CURRENT STATE " + callerId + "!" + eventId + "  ->  " + finalState);
                }
                else
                {
                    Log.Info("UI : TRANSITION   " + callerId + "!" + eventId + "  ->  " + finalState);
                    // This must run before screenStack is overwritten, because CheckRecreate
                    // compares the target against the old stack.
                    CheckRecreate(finalState);
                    uiFlow.screenStack = finalState;

                    // alert all screens of the change
                    uiTransition.Dispatch(finalState);
                }
            }

        }

        /// <summary>
        /// Builds the screens that enter the stack and need building now, and skips an empty
        /// target. Ids missing from uiFlow.screens are reported through Log.Assert and skipped.
        /// </summary>
        private void CheckRecreate(string finalStack)
        {
            if (finalStack != string.Empty)
            {
                var targetStack = GetScreens(finalStack);
                var attachedPrefabs = GetAttachedPrefabs();

                // for each screen in target stack
                for (int i = 0, ni = targetStack.Length; i < ni; i++)
                {
                    var screenId = targetStack[i];

                    if (!Log.Assert(uiFlow.screens.ContainsKey(screenId), "UIFlow.screens did not contain screenId " + screenId))
                        continue;

                    var screen = uiFlow.screens[screenId];

                    var oldStack = uiFlow.screenStack.Split(_separators);
                    // True when the screen is absent from the old stack. For example, going from
                    // "Map>Shop" to "Map>Shop>Popup" makes it true only for Popup.
                    var isScreenUsed = Array.IndexOf(oldStack, screenId) == -1;
                    // A lazy screen is built here only when no root view already holds its prefab
                    // as an attached view.
                    var useLazyInstantiate = screen.lazyInstantiate && !attachedPrefabs.ContainsKey(screen.prefabId);

                    // if this screen was later to create - recreate it now
                    if (isScreenUsed && (screen.recreate || useLazyInstantiate))
                    {
                        // Reached for screens entering the stack that are marked recreate or are
                        // still unbuilt lazy screens; the log tag tells which.
                        Log.Info("UI : CREATING SCREEN " + screenId + " (" + screen.prefabId + ")" + (!useLazyInstantiate ? " RECREATE" : " LAZY"));

                        IMediatableView view = null;

                        // The new view is a sub view of the root for the screen's type, and it
                        // goes through MediateViewSignal like the views made in InitManagedViews.
                        // With no such root, the screen is not built.
                        var uiRoot = uiFlow.GetRootView(screen.type);

                        if (uiRoot != null)
                        {
                            view = uiRoot.CreateSubView(screen.prefabId);
                            mediateView.Dispatch(view);
                        }
                        else
                        {
                            Log.Warning("UI : COULD NOT FIND UIROOT OF TYPE " + screen.type + " REQUIRED BY " + screen.prefabId);
                        }

                    }
                }
            }
        }



        /// <summary>
        /// Splits a stack into screen ids. For example, "Map&gt;Shop|Popup" gives Map, Shop, Popup,
        /// and "Map" gives a one-element array.
        /// </summary>
        private static string[] GetScreens(string stack)
        {
			string[] result;
            if (stack.Contains(">") || stack.Contains("|"))
                result = stack.Split(_separators);
            else
                result = new string[] { stack };
			return result;
        }

        /// <summary>
        /// Merges the attached views of all root views by prefab id. The first root to offer an id
        /// wins and later duplicates are logged. If uiRootViews is null, the result is empty.
        /// </summary>
        private Dictionary<string, IMediatableView> GetAttachedPrefabs()
        {
            var result = new Dictionary<string, IMediatableView>();
            if (uiFlow.uiRootViews != null)
            {
                foreach (var uiRootView in uiFlow.uiRootViews)
                {
                    foreach (var item in uiRootView.attachedPrefabs)
                    {
                        if (!result.ContainsKey(item.Key))
                            result[item.Key] = item.Value;
                        else
                            Log.Warning("UI : IGNORING DUPLICATED ATTACHED PREFAB " + item.Key);
                    }
                }
            }
            return result;
        }
    }
}
