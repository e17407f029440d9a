/*
 * Starts or advances a tutorial. A non-empty name starts that tutorial at most once per user: the
 * name is recorded on the user, the tutorial is looked up, and ITutorial is rebound to it so later
 * runs can continue it. An empty name continues whatever ITutorial is currently bound. Each run
 * advances one step. A remaining step is sent to the view as TutorialViewData along with a funnel
 * event. When no step is left, world map dragging is given back and the tutorial is hidden.
 */
using System;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using Alsanor.Utils.Math;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The string payload becomes tutorialName; an empty string means "advance the currently bound
    /// tutorial".
    /// </summary>
    public class CommonTutorialSignal : Signal<string>
    {
    }

	public class CommonTutorial : Command
    {
        [Inject]
        public string tutorialName { get; set; }

        [Inject]
        public ITutorial tutorial { get; set; }

        [Inject]
        public ITutorialList tutorials { get; set; }

        [Inject]
        public ShowCommonTutorialStepSignal showTutorialStep { get; set; }
        [Inject]
        public HideCommonTutorialSignal hideTutorial { get; set; }
        [Inject]
        public TrackFunnelSignal trackFunnel { get; set; }

        [Inject]
        public ForceWorldMapDragSignal forceWorldMapDragSignal { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ILevelList levelList { get; set; } 

        /// <summary>
        /// The tutorial this run works on: the named one on a first run, otherwise the injected
        /// one.
        /// </summary>
        private ITutorial currTutorial;



        public override void Execute()
        {
            bool firstRun = false;

            if (tutorialName != string.Empty)
            {
                // The name is recorded before the lookup, so the tutorial counts as done even if a
                // check below returns early.
                if (user.tutorials.Contains(tutorialName))
                    return; // already done
                user.tutorials.Add(tutorialName);
                currTutorial = tutorials.GetTutorial(tutorialName);
                // If the named tutorial is already the bound one, nothing is rebound and no step
                // advances.
                if (currTutorial == tutorial)
                    return;
                if(!LevelType.IsMainLevel(levelList.currentLevelIndex)){
                    tutorial = new Tutorial ();
                }
                // Unbinding first and then binding to currTutorial makes later commands, such as a
                // CommonTutorial run with an empty name, receive this tutorial as ITutorial.
                injectionBinder.Unbind<ITutorial>();
                injectionBinder.Bind<ITutorial>().To(currTutorial);
                firstRun = true;
            }
            else
            {
                currTutorial = tutorial;
            }

            // ignore steps or inactive tutorials
            if (!currTutorial.hasSteps || !currTutorial.isActive)
                return;

            TrackProgress();

            // Dragging is switched off only when a tutorial starts, and switched back on in
            // InitNextStep once the steps run out.
            if(firstRun)
                forceWorldMapDragSignal.Dispatch(false, "CommonTutorial");
            InitNextStep();
        }

        private void TrackProgress()
        {
        }

        private void InitNextStep()
        {
            // The step advances before it is read, so each run shows the step after the last one
            // shown. A null current step means the tutorial is finished.
            currTutorial.IncrementStep();

            var step = currTutorial.GetCurrentStep();


            if (step != null)
            {
                // prepare the next step
                Log.Info("TUTORIAL : INITIALIZING NEXT STEP");
                // The step is reset before its data is copied for display.
                step.Reset();
                TutorialViewData viewData = new TutorialViewData()
                {
                    text = step.textKey,
                    helpingHand = ToScreenPositions(step.helpingHand),
                    position = step.companionPosition,
                    characterState = step.characterState,
                            highlightButton = step.highlightButton,
                            highlightPanel = step.highlightPanel,
                            specialMethod = step.specialMethod,
                            handIndex = step.handIndex,
                    delay = step.delay,
                    transparent = step.transparent
                };
                
                showTutorialStep.Dispatch(viewData);

                trackFunnel.Dispatch(step.trackId, step.trackName);

            }
            else
            {
                // restore control to the world map if this is the
                // last step
                forceWorldMapDragSignal.Dispatch(true, "CommonTutorial");
                hideTutorial.Dispatch();

            }
        }

        /// <summary>
        /// Coordinates up to 1000 pass through unchanged; larger ones become 1000 minus the value.
        /// For example, x 1200 becomes -200, x 1000 stays 1000, and x 400 stays 400. An empty list
        /// gives an empty result.
        /// </summary>
        private IList<Vector2F> ToScreenPositions(IList<Vector2<int>> helpingHand) {
            var result = new List<Vector2F>();
            for(int i = 0, n = helpingHand.Count; i < n; i++) {
                Vector2<int> hand = helpingHand[i];
                Vector2F pos;
                pos = new Vector2F {
                    x = hand.x <= 1000 ? hand.x : 1000 - hand.x,
                    y = hand.y <= 1000 ? hand.y : 1000 - hand.y
                };
                result.Add(pos);
            }
            return result;
        }
    }
}
