/*
 * Builds the managed screens at start-up. It stores the root views on uiFlow, where
 * HandleManagedViewEvent reads them later, and merges their attached views by prefab id. Every
 * screen in uiFlow.screens that is neither recreate nor lazy then gets a view: the attached one
 * whose prefab id matches, or else a new sub view of the root for its type. That view is
 * dispatched through MediateViewSignal. Recreate and lazy screens are left to
 * HandleManagedViewEvent.CheckRecreate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{

	public class InitManagedViews : Command
    {
        [Inject]
        public IUIRootView[] uiRootViews { get; set; }

        [Inject]
        public IUIFlow uiFlow { get; set; }

        [Inject]
        public MediateViewSignal mediateViewSignal { get; set; }

        public override void Execute()
        {
            uiFlow.uiRootViews = uiRootViews;

            var attachedMap = new Dictionary<string, IMediatableView>(); // maps prefab id to view

            // get the attached prefabs (i.e. tabs or drawers)
            foreach (var uiRootView in uiRootViews)
            {
                foreach (var item in uiRootView.attachedPrefabs)
                {
                    // The first root view to offer a prefab id keeps it; later duplicates are only
                    // logged.
                    if (!attachedMap.ContainsKey(item.Key))
                        attachedMap[item.Key] = item.Value;
                    else
                        Log.Warning("UI : IGNORING DUPLICATED ATTACHED PREFAB " + item.Key);

                }
            }

            // for each defined screen
            foreach (var item in uiFlow.screens)
            {
                var screenId = item.Key;
                var screen = item.Value;

                // These screens are built later, when a transition brings them into the stack.
                if (screen.recreate || screen.lazyInstantiate)
                    continue;


                // if we have a defined prefab, find it and mediate it
                IMediatableView view = null;
                if (attachedMap.ContainsKey(screen.prefabId))
                {
                    Log.Info("UI : FOUND SCREEN " + screenId + " (" + screen.prefabId + ":" + screen.type + ")");
                    // Only attached views get their viewId set to the prefab id here.
                    view = attachedMap[screen.prefabId];
                    view.viewId = screen.prefabId;
                }
                else 
                {
                    // else create it
                    var uiRoot = uiFlow.GetRootView(screen.type);
                    if (uiRoot != null)
                    {
                        // A failed creation is logged at info level and leaves view null, so this
                        // screen is skipped and the loop goes on.
                        try{
                            view = uiFlow.GetRootView(screen.type).CreateSubView(screen.prefabId);
                            Log.Info("UI : CREATING SCREEN " + screenId + " (" + screen.prefabId + ":" + screen.type + ")");
                        }catch(Exception){
                            view = null;
                            Log.Info("No Prefab  " + screen.prefabId);
                        }
                         
                    }
                    else
                    {
                        // No root for this type means the screen gets no view and is not mediated.
                        Log.Error("UI : COULD NOT FIND UIROOT OF TYPE " + screen.type + " REQUIRED BY " + screen.prefabId);
                    }
                }
                if (view != null)
                    mediateViewSignal.Dispatch(view); // go through mediation process - including registration for later recreation

            }

        }
    }
}
