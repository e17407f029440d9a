using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    // The player acts: the hinted gems go back to idle (which stops a hint still waiting to show) and are hinted
    // no more.
    public class ResetHint : Command
    {
        [Inject] public IHint hint { get; set; }

        public override void Execute()
        {
            foreach (var item in hint.hintedItems)
            {
                var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                itemEvents.events.Add(new ItemEvents.Event { id = ItemEventId.Idle });
            }
            hint.hintedItems.Clear();
        }
    }
}
