using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    // Clears an entity before the item factory makes it another item: its view goes (after the item's destroy
    // delay, as a recycled item's view does) and every component with it.
    public class ResetItem : Command
    {
        [Inject] public Entity item { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public IRound round { get; set; }
        [Inject] public UpdateGameUISignal updateGameUI { get; set; }
        [Inject] public AddMovesFlyUISignal addMovesFlyUI { get; set; }

        public override void Execute()
        {
            var viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
            if (viewComponent != null && viewComponent.view != null)
            {
                // a removed add-moves item gives its moves, as RecycleSystem does for a recycled one
                if (item.HasComponent(CId.AddMovesByHit))
                {
                    var addMovesComponent = item.EnsureComponent<AddMovesComponent>(CId.AddMoves);
                    UnityEngine.Vector2 pos = board.GetScreenPos(item.GetComponent<BoardPosition>(CId.BoardPosition).index);
                    pos.y += 1.4f;
                    UnityEngine.Vector3 screenPos = UICamera.mainCamera.ScreenToWorldPoint(UnityEngine.Camera.main.WorldToScreenPoint(pos));
                    screenPos.z = 0;
                    addMovesFlyUI.Dispatch(screenPos, addMovesComponent.moves, round, updateGameUI);
                }
                var destroyDelay = item.GetComponent<Delay>(CId.DelayDestroy);
                viewComponent.view.Remove(destroyDelay != null ? destroyDelay.delay : 0f);
            }
            item.RemoveAllComponents();
        }
    }
}
