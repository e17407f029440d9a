/*
 * Gives real colors to items placed with the Random color at level start. It first sets up
 * adaptive color spawning from the board's gem clusters, then collects every Random item and
 * rerolls their colors together until the board has no ready-made combo and at least one possible
 * move, or until 100 rerolls have been tried. If no move exists after that and more than three
 * items were randomized, it logs an error and asks CreatePossibleMovesSignal to build moves.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4
{
    public class InitRandomColors : Command
    {
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public ILevel level { get; set; }
        [Inject]
        public IRound round { get; set; }
        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public CreatePossibleMovesSignal createPossibleMoves { get; set; }
        [Inject]
        public FindGemClustersSignal findGemClusters { get; set; }
        [Inject]
        public AdjustColorSpawningPercentagesSignal adjustColorSpawningPercentages { get; set; }

        [Inject]
        public IFindPossibleMovesHelper findPossibleMoves { get; set; }
        [Inject]
        public IFindCombosHelper findCombos { get; set; }
        [Inject]
        public IAdaptiveColorSpawning adaptiveColorSpawning { get; set; }

        /// <summary>
        /// Reused result buffers, cleared before each search so results from a previous reroll
        /// never carry over.
        /// </summary>
        private readonly IList<Combo> _combos = new List<Combo>();
        private readonly IList<PossibleMove> _moves = new List<PossibleMove>();

        public override void Execute()
        {
            InitAdaptiveColorSpawning();

            // Random items are collected once, before the first roll overwrites their Random
            // marker, and the same list is rerolled each time.
            var items = FindRandomColorItems();
            if (items.Count > 0)
            {
                SetRandomColors(items);

                var iteration = 0;
                var combos = HasCombos();
                var potentials = HasNoPotentialCombos();
                // At most 1 + 100 rolls happen; a board that still has a combo but also has moves
                // is accepted after the loop without further action.
                while ((combos || potentials) && iteration < 100)
                {
                    iteration++;
                    SetRandomColors(items);
                    combos = HasCombos();
                    potentials = HasNoPotentialCombos();
                }
                // Boards with three or fewer random items get no fallback, even when no move
                // exists.
                if (potentials && items.Count > 3)
                {
                    Log.Info("INIT GAME : AMOUNT RANDOM COLOR ITEMS = " + items.Count);
                    Log.Error("INIT GAME : COULD NOT CREATE MOVE ON LEVEL START [" + level.name + "]");
                    // try to create possible moves
                    createPossibleMoves.Dispatch(2, new ReturnValue<int>());
                }
            }
        }

        private void InitAdaptiveColorSpawning()
        {
            var outGemClusters = new List<GemCluster>();
            // The first pass uses hittable items, droppables and creator fields for
            // connectionsAll; the list is then cleared and a second pass that ignores empties
            // gives connectionsStart.
            findGemClusters.Dispatch(outGemClusters, FindGemClusters.Options.UseAllHitableItems | FindGemClusters.Options.UseDroppables | FindGemClusters.Options.UseCreatorFields);
            adaptiveColorSpawning.connectionsAll = adaptiveColorSpawning.GetMaxConnections(outGemClusters, false);
            outGemClusters.Clear();
            findGemClusters.Dispatch(outGemClusters, FindGemClusters.Options.IgnoreEmpties);
            adaptiveColorSpawning.connectionsStart = adaptiveColorSpawning.GetMaxConnections(outGemClusters, true);

            adjustColorSpawningPercentages.Dispatch();
        }

        private bool HasCombos()
        {
            _combos.Clear();
            findCombos.Execute(_combos, board.allIndices,true);
            return _combos.Count > 0;
        }

        private bool HasNoPotentialCombos()
        {
            _moves.Clear();
            findPossibleMoves.Execute(_moves, board.allIndices, true, true);
            return _moves.Count == 0;
        }

        private List<Entity> FindRandomColorItems()
        {
            var items = new List<Entity>();
            var itemEntities = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
            foreach (var item in itemEntities)
            {
                var color = item.GetComponent<ItemColor>(CId.ItemColor);
                if (color.id == ColorId.Random)
                {
                    items.Add(item);
                }
            }
            return items;
        }

        private void SetRandomColors(IList<Entity> items)
        {
            foreach (var item in items)
            {
                item.GetComponent<ItemColor>(CId.ItemColor).id = round.GetRandomColor(false);
                // UpdateViewColor is ensured on every reroll, not only the last one.
                item.EnsureComponent(CId.UpdateViewColor);
            }
        }
    }
}
