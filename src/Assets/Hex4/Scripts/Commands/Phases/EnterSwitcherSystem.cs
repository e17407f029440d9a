using Entitas;

namespace Alsanor.Hex4 {
    // After the player's move has settled and the pipes have moved their items (FindAndDissolveCombos): every gem
    // that now stands on a switcher field takes the switcher's color. Then the moved and switched items are
    // rendered as a refill is, which goes on through auto merge and refilling back to FindAndDissolveCombos.
    public class EnterSwitcherSystem : EnterPhase {
        [Inject]
        public IBoard board { get; set; }

        public override void Execute() {
            var switcherIndices = board.FindItemIndicesWithComponent(LayerId.Fields, CId.Switcher);
            for (var i = 0; i < switcherIndices.Count; i++) {
                SwitchColor(switcherIndices[i]);
            }

            // Enter RenderRefilling Phase
            Enter(PhaseType.RenderRefilling);
        }

        private void SwitchColor(int index) {
            var switcherColor = board.GetItemAt(LayerId.Fields, index).GetComponent<ItemColor>(CId.Lock_Color);
            var item = board.GetItemAt(LayerId.Items, index);
            var itemColor = item.GetComponent<ItemColor>(CId.ItemColor);

            if (switcherColor == null || itemColor == null || itemColor.id == switcherColor.id || item.HasComponent(CId.NoChangeColor)) {
                return;
            }

            itemColor.id = switcherColor.id;
            item.EnsureComponent(CId.UpdateViewColor);

            var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var switchIn = new ItemEvents.Event { id = ItemEventId.Switch_in };
            switchIn.AddBaseDelay(item);
            itemEvents.events.Add(switchIn);
        }
    }
}
