/*
 * Runs for entities carrying both WaitForEndTurnToReplace and BoardPosition. The waiting item
 * takes over its target slot on the Items layer, and the displaced item is marked for recycling.
 */
using Entitas;

namespace Alsanor.Hex4
{
  // At the end of the turn, puts an item made during it (WaitForEndTurnToReplace) in place of the item at its index.
  public class WaitForEndTurnToReplaceSystem : Hex4System
  {
    [Inject]
    public IBoard board { get; set; }

    protected override int[] GetTypeIds()
    {
      return new int[] { CId.WaitForEndTurnToReplace, CId.BoardPosition };
    }

    protected override void Process(Entity item)
    {
      var wait = item.GetComponent<WaitForEndTurnToReplace>(CId.WaitForEndTurnToReplace);
      int index = wait.replaceIndex;
      // The marker is removed before the index check, so an entity with a negative replaceIndex
      // just loses the marker and keeps its place.
      item.RemoveComponent(CId.WaitForEndTurnToReplace);
      if (index < 0)
      {
        return;
      }

      Entity oldItem = board.GetItemAt(LayerId.Items, index);
      // Skips recycling when the slot already holds this same item, or when the old item has no
      // BoardPosition.
      if (oldItem != item && oldItem.HasComponent(CId.BoardPosition))
      {
        oldItem.EnsureComponent(CId.Recycle);
      }

      item.GetComponent<BoardPosition>(CId.BoardPosition).index = index;
      board.SetItemAt(LayerId.Items, item, index);

      var screenPosition = item.EnsureComponent<ScreenPosition>(CId.ScreenPosition);
      var position = board.GetScreenPos(index);
      screenPosition.x = position.x;
      screenPosition.y = position.y;
      item.EnsureComponent(CId.UpdateScreenPosition);
    }
  }
}
