/*
 * Execute first sends funnel-tracking events for the early levels. Then, if the tutorial has steps
 * and is active, it advances to the next step. Advancing shows the step's text and its
 * helping-hand positions in screen coordinates, switches hints on or off, may charge or recolour
 * the companion, and sets whether the boost bar is visible. When no step remains, it hides the
 * tutorial and turns hints and the boost bar back on. Either way, the board's Tutorial layer is
 * then rebuilt from the step, or cleared when there is none. TrackProgress relies on
 * tutorial.currentMoveNum, which it records while steps are still running.
 */
#region Using Directives

using strange.extensions.command.impl;
using System.Collections.Generic;
using Alsanor.Utils;
using Alsanor.Utils.Math;
using UnityEngine;
using Entitas;

#endregion

namespace Alsanor.Hex4
{
public class AdvanceTutorial : Command
{
    [Inject]
    public ITutorial tutorial { get; set; }

    [Inject]
    public IBoard board { get; set; }

    [Inject]
    public IRound round { get; set; }

    [Inject]
    public IItemFactory itemFactory { get; set; }

    [Inject]
    public IEntityCache repo { get; set; }

    [Inject]
    public ResetItemSignal resetItem { get; set; }

    [Inject]
    public ShowTutorialStepSignal showTutorialStep { get; set; }

    [Inject]
    public HideTutorialSignal hideTutorial { get; set; }

    [Inject]
    public ResetHintSignal resetHint { get; set; }

    [Inject]
    public TrackFunnelSignal trackFunnel { get; set; }

    [Inject]
    public ILevelList levelList { get; set; }

    [Inject]
    public ICompanion companion { get; set; }

    [Inject]
    public ShowBoostsBarSignal showBoostBar { get; set; }

    public override void Execute()
    {
        // Tracking runs before the active check. This means moves made after the tutorial ends,
        // and moves on levels with no steps, are still reported.
        TrackProgress();

        if (!tutorial.hasSteps || !tutorial.isActive) { return; }
        InitNextStep();
    }

    private void TrackProgress()
    {
        // Only levels with index 36 or lower are tracked.
        if (levelList.currentLevelIndex <= 36)
        {
            if (tutorial.hasSteps && !tutorial.IsTutorialEnd())
            {
                TutorialStep step = tutorial.GetCurrentStep();
                // Stores the move count at each tracked step. After the tutorial ends, round.moves
                // minus this value gives the number of moves made since the last step.
                tutorial.currentMoveNum = round.moves;
                if (step != null && step.trackId > 0)
                {
                    trackFunnel.Dispatch(step.trackId, step.trackName);
                }
            }else if(tutorial.hasSteps && tutorial.IsTutorialEnd())
            {
                if(round.moves - tutorial.currentMoveNum == 1)
                {
                    int levelIndex = levelList.currentLevelIndex + 1;
                    // Track ids encode the level number: for currentLevelIndex 4 the level is 5,
                    // so the first move after the tutorial is 5*100+20+1 = 521 and the second is
                    // 522.
                    int trackId = levelIndex * 100 + 20 + 1;
                    string trackName = "first move after tutorial of level " + levelIndex;
                    trackFunnel.Dispatch(trackId, trackName);
                }

                if(round.moves - tutorial.currentMoveNum == 2)
                {
                    int levelIndex = levelList.currentLevelIndex + 1;
                    int trackId = levelIndex * 100 + 20 + 2;
                    string trackName = "second move after tutorial of level " + levelIndex;
                    trackFunnel.Dispatch(trackId, trackName);
                }
            }else if (!tutorial.hasSteps && round.moves == 1)
            {
                int levelIndex = levelList.currentLevelIndex + 1;
                int trackId = levelIndex * 100 + 20 + 1;
                string trackName = "first move after tutorial of level " + levelIndex;
                trackFunnel.Dispatch(trackId, trackName);
            }
            else if(!tutorial.hasSteps  && round.moves == 2)
            {
                int levelIndex = levelList.currentLevelIndex + 1;
                int trackId = levelIndex * 100 + 20 + 2;
                string trackName = "second move after tutorial of level " + levelIndex;
                trackFunnel.Dispatch(trackId, trackName);
            }
        }
    }

    private void InitNextStep()
    {
        // The step counter is incremented before it is read, so the step shown is the one after
        // the step that was current.
        tutorial.IncrementStep();

        TutorialStep step = tutorial.GetCurrentStep();
        if (step != null)
        {
            Log.Info("TUTORIAL : INITIALIZING NEXT STEP");
            step.Reset();

            TutorialViewData tutorialData = new TutorialViewData() {
                text = step.textKey,
                helpingHand = ToScreenPositions(step.helpingHand),
                position = step.companionPosition,
                characterState = step.characterState,
            };
            showTutorialStep.Dispatch(tutorialData);

            bool showHint = true;
            // A step with a helping hand clears any hint already showing and stops new hints for
            // this step.
            if (step.helpingHand.Count > 0)
            {
                resetHint.Dispatch();
                showHint = false;
            }

            round.showHint = showHint;

            //Charge Companion (if x > 0)
            float chargeFactor = step.companionCharge - companion.chargeLevel;
            if(chargeFactor > 0)
            {
                int charge = Mathf.FloorToInt(companion.requiredCharge * chargeFactor);
                companion.state = chargeFactor < 1 ? CompanionState.Charging : CompanionState.Ready;
                companion.Charge(charge);
            }

            //Swap Companion (if id >= 0)
            if(step.companionSwapColor >= 0){
                companion.currentColor = EnumUtils.ParseEnum<ColorId>(step.companionSwapColor.ToString());
            }

            showBoostBar.Dispatch(step.showBoostBar);
        }
        else
        {
            hideTutorial.Dispatch();
            showBoostBar.Dispatch(true);
            round.showHint = true;
        }

        // This runs for both branches: a null step clears the overlay instead of filling it.
        InitializeOverlayItems(step);
    }

    private void InitializeOverlayItems(TutorialStep step)
    {
        for (int index = 0; index < board.count; index++)
        {
            Entity item = board.GetItemAt(LayerId.Tutorial, index);
            if (step != null)
            {
                SetTutorialItem(index, step, item);
            }
            else if (item != null)
            {
                RemoveTutorialItem(index, item);
            }
        }
    }

    /// <summary>
    /// Fills one overlay cell. An empty cell first gets a new entity placed in the Tutorial layer,
    /// then the factory initialises it.
    /// </summary>
    private void SetTutorialItem(int index, TutorialStep step, Entity item)
    {
        if (item == null)
        {
            item = repo.CreateEntity();
            board.SetItemAt(LayerId.Tutorial, item, index, false);
        }

        bool isVisible = !board.IsInvisible(index);

        int gridX = board.GetGridX(index);
        // The board's scroll offset is added so that the lookup in the step's item layout uses the
        // scrolled row.
        int gridY = board.GetGridY(index) + board.scrollOffset;
        // Invisible cells always get the "-" type key, whatever the step defines there.
        string typeKey = isVisible ? step.GetItemType(gridX, gridY) : "-";

        itemFactory.InitTutorial(item, typeKey, index);
    }

    private void RemoveTutorialItem(int index, Entity item)
    {
        // The item is reset before it is taken out of the Tutorial layer.
        resetItem.Dispatch(item);
        board.RemoveItem(LayerId.Tutorial, index);
    }

    /// <summary>
    /// Converts helping-hand grid cells to screen points. GetScreenY also needs the column, just as
    /// it does when touches are added.
    /// </summary>
    private IList<Vector2F> ToScreenPositions(IList<Vector2<int>> helpingHand)
    {
        List<Vector2F> result = new List<Vector2F>();
        for (int i = 0, handCount = helpingHand.Count; i < handCount; i++)
        {
            Vector2<int> position = helpingHand[i];
            var screenPosition = new Vector2F()
            {
                x = board.GetScreenX(position.x),
                y = board.GetScreenY(position.y, position.x)
            };
            result.Add(screenPosition);
        }

        return result;
    }
}
}
