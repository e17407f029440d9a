namespace Alsanor.Hex4
{
    // After every swap: one move less for the bombs and droids that boosts placed to wait some moves
    // (DelayMovesShooting); when its moves are over, one is triggered and can be swapped, hit and set off again.
    // The companion's own (Companion_Skill_Add) are its PostSwapCompanion's to count.
    public class BoostPostSwapBombCompanion : strange.extensions.command.impl.Command
    {
        [Inject]
        public IBoard board {
            get;
            set;
        }

        public override void Execute() {
            foreach (var item in board.FindItemsWithComponent(LayerId.Items, CId.DelayMovesShooting)) {
                // Items with Companion_Skill_Add are skipped here, so they are not counted down
                // twice per swap.
                if (item.HasComponent(CId.Companion_Skill_Add)) {
                    continue;
                }

                var delayMoves = item.GetComponent<DelayMovesShooting>(CId.DelayMovesShooting);
                // The count never goes below zero; an item that starts at zero is triggered on the
                // first swap.
                if (delayMoves.deltaMoves > 0) {
                    delayMoves.deltaMoves -= 1;
                }

                if (delayMoves.deltaMoves == 0) {
                    // DelayMovesShooting is removed first, so the item is no longer found, counted
                    // or triggered by later swaps.
                    item.RemoveComponent(CId.DelayMovesShooting);

                    item.EnsureComponent(CId.Triggered);
                    item.EnsureComponent(CId.Swappable);
                    item.EnsureComponent(CId.AlwaysSwappable);
                    item.EnsureComponent(CId.Eatable);
                    item.EnsureComponent(CId.Activatable);
                    item.EnsureComponent(CId.AutoMerging);
                    item.EnsureComponent(CId.BulletShooting);
                    item.EnsureComponent(CId.Dissolvable);
                    item.EnsureComponent(CId.ActivateOnceOnHit);
                    item.EnsureComponent(CId.ToActivateOnceOnHit);
                    item.EnsureComponent(CId.DissolveAfterActivation);
                }
            }
        }
    }
}
