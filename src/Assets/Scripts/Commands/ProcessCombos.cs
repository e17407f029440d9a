/*
 * Resolves the combos found on the board. Each combo raises the round's cascade counter, gets a
 * center cell, hits every layer of its cells and then its neighbors, is scored, and may spawn a
 * super gem at the center, which AddSuperGem reads after SetComboCenter set it. After all combos a
 * match or cascade sound plays, a delayed applause may follow, and item handling is entered.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class ProcessCombos : Command
    {
        [Inject] public IList<Combo> combos { get; set; }
        [Inject] public IRound round { get; set; }
        [Inject] public ScoreComboSignal scoreCombo { get; set; }
        [Inject] public HitAllLayersSignal hitAllLayers { get; set; }
        [Inject] public HitNeighborsSignal hitNeighbors { get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public IRoundStats roundStats { get; set; }
        [Inject] public ICurrentMove move { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public IEntityCache itemCache { get; set; }
        [Inject] public EnterHandleItemsSignal enterHandleItems { get; set; }

        public override void Execute()
        {
            foreach (var combo in combos)
            {
                ProcessCombo(combo);
            }

            if (combos.Count > 0)
            {
                // Sound by roundStats.amountCascades: 0 plays Match, 1 to 3 play their cascade
                // sounds, and 4 or more play Cascade4.
                switch (roundStats.amountCascades)
                {
                    case 0:
                        audioService.Play(AudioId.Match, true);
                        break;
                    case 1:
                        audioService.Play(AudioId.Cascade1, true);
                        break;
                    case 2:
                        audioService.Play(AudioId.Cascade2, true);
                        break;
                    case 3:
                        audioService.Play(AudioId.Cascade3, true);
                        break;
                    default:
                        audioService.Play(AudioId.Cascade4, true);
                        break;
                }
            }

            if (roundStats.amountCascades > 0)
            {
                // Integer division groups cascades in pairs: 1 or 2 give case 0, 3 or 4 give case
                // 1, 5 or 6 give case 2, and 7 and up give the default.
                switch ((roundStats.amountCascades - 1)/2)
                {
                    case 0:
                    // Retain keeps the command alive until the applause lambda runs 0.3 seconds
                    // later and calls Release; the handle-items signal below is still dispatched
                    // without waiting.
                    Retain();
                    Loom.QueueOnMainThread(() => { audioService.Play(AudioId.ComboApplause1, true); Release(); }, 0.3f);
                    break;
                    case 1:
                    Retain();
                    Loom.QueueOnMainThread(() => { audioService.Play(AudioId.ComboApplause2, true); Release(); }, 0.3f);
                    break;
                    case 2:
                    Retain();
                    Loom.QueueOnMainThread(() => { audioService.Play(AudioId.ComboApplause3, true); Release(); }, 0.3f);
                    break;
                    default:
                    Retain();
                    Loom.QueueOnMainThread(() => { audioService.Play(AudioId.ComboApplause4, true); Release(); }, 0.3f);
                    break;
                }
            }

            enterHandleItems.Dispatch();
        }

        void ProcessCombo(Combo combo)
        {
            round.cascades += 1;

            SetComboCenter(combo);

            HitItemsInCombo(combo);

            // Neighbors are hit with destroy false, the same as the combo cells.
            hitNeighbors.Dispatch(combo.items, false);

            scoreCombo.Dispatch(combo);

            AddSuperGem(combo);
        }

        /// <summary>
        /// No super gem is made when any combo cell holds a PreventSuperGemCreation item, the combo
        /// is shorter than round.specialMinLength, or the center lies outside the board. Otherwise
        /// a new entity records the count and center for later creation, and every combo item gets
        /// a Merge event aimed at the center's screen position.
        /// </summary>
        void AddSuperGem(Combo combo)
        {
            var count = combo.items.Count;
            if (IsPreventSuperGemCreation(combo))
            {
                return;
            }
            if (count >= round.specialMinLength
                && 0 <= combo.center && combo.center < board.count)
            {
                var itemAtIndex = board.GetItemAt(LayerId.Items, combo.center);
                if (!itemAtIndex.HasComponent(CId.PreventSuperGemCreation))
                {
                    var item = itemCache.CreateEntity();

                    var creatingComponent = item.AddComponent<CreatingSuperGem>(CId.CreatingSuperGem);
                    creatingComponent.count = count;
                    creatingComponent.index = combo.center;

                    foreach (var comboItem in combo.items)
                    {
                        var copyButton = board.GetItemAt(LayerId.Items, comboItem);
                        var buttonEvents = copyButton.EnsureComponent<ItemEvents>(CId.ItemEvents);
                        var mergeEvent = new ItemEvents.Event {id = ItemEventId.Merge};
                        mergeEvent.options["targetPosition"] = board.GetScreenPos(combo.center);
                        buttonEvents.events.Add(mergeEvent);
                    }
                }
            }
        }

        void HitItemsInCombo(Combo combo)
        {
            foreach (var cellIndex in combo.items)
            {
                hitAllLayers.Dispatch(cellIndex, false);
            }
        }

        /// <summary>
        /// Picks the center among cells without a SwapBlocking item: an unblocked cell at the
        /// move's origin or target is preferred, and the last such cell wins; otherwise a random
        /// unblocked cell is picked. The random pick only happens while combo.center is negative,
        /// so it relies on the center starting below zero, and if every cell is blocked the center
        /// is left as it was.
        /// </summary>
        void SetComboCenter(Combo combo)
        {
            List<int> noBlockingCells = new List<int>();
            foreach (var index in combo.items)
            {
                if (!IsBlocked(index))
                {
                    if (move.target == index || move.origin == index)
                    {
                        //prefered center
                        combo.center = index;
                    }
                    else
                    {
                        noBlockingCells.Add(index);
                    }
                }
            }

            if (combo.center < 0
                && noBlockingCells.Count > 0)
            {
                combo.center = noBlockingCells.Random();
            }
        }

        bool IsPreventSuperGemCreation(Combo combo)
        {
            Entity itemAtIndex = null;
            foreach (var index in combo.items)
            {
                itemAtIndex = board.GetItemAt(LayerId.Items, index);
                if (itemAtIndex.HasComponent(CId.PreventSuperGemCreation))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A cell counts as blocked when any entity in it has SwapBlocking; such cells cannot
        /// become the combo center.
        /// </summary>
        bool IsBlocked(int index)
        {
            var itemsInCell = board.GetItemsAt(index);
            bool isBlocked = false;
            foreach (Entity item in itemsInCell)
            {
                if (item.HasComponent(CId.SwapBlocking))
                {
                    isBlocked = true;
                    break;
                }
            }
            return isBlocked;
        }
    }

    public class ScoreComboSignal : strange.extensions.signal.impl.Signal<Combo>
    {
    }

    public class HitNeighborsSignal : strange.extensions.signal.impl.Signal<IList<int>, bool>
    {
    }

    public class CreatingSuperGem : Hex4Component
    {
        public int count;
        public int index;
    }
}
