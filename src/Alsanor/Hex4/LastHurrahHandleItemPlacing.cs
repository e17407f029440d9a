/*
 * Each run places one bonus item for a move that is still unused. It picks a random Normal gem,
 * removes and dissolves it, and turns the entity at that index into a random bomb-type item that
 * moves in from an offscreen cell. It then enters the render-placing phase. lastHurrah.movesPlaced
 * counts these placements, and both the loop condition and the moves UI subtract it. Once
 * round.moves plus movesPlaced reaches maxMoves, all items are activated and the
 * LastHurrahHandleItems phase starts, with scoring set as the phase after it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using Entitas;
using Alsanor.Utils;

#endregion

namespace Alsanor.Hex4
{
public class LastHurrahHandleItemPlacing : Command
{
    [Inject]
    public ILastHurrah lastHurrah { get; set; }

    [Inject]
    public IItemHelper itemHelper { get; set; }

    [Inject]
    public IRound round { get; set; }

    [Inject]
    public RemoveAndScoreItemSignal removeAndScoreItem { get; set; }

    [Inject]
    public DissolveItemSignal dissolveItem { get; set; }

    [Inject]
    public IBoard board { get; set; }

    [Inject]
    public IItemFactory itemFactory { get; set; }

    [Inject]
    public MoveItemToSignal moveItemTo { get; set; }

    [Inject]
    public UpdateGameUISignal updateGameUI { get; set; }

    [Inject]
    public IGamePhases phases { get; set; }

    [Inject]
    public ISettings settings { get; set; }

    /// <summary>
    /// Bomb is listed twice, so a uniform pick chooses it twice as often as DoubleBomb or
    /// BulletStar.
    /// </summary>
    private ItemTypeId[] _placableItems = new ItemTypeId[] {
        ItemTypeId.Bomb,
        ItemTypeId.Bomb,
        ItemTypeId.DoubleBomb,
        ItemTypeId.BulletStar
    };

    #region implemented abstract members of Command

    public override void Execute()
    {
        if (round.moves + lastHurrah.movesPlaced < round.maxMoves)
        {
            List<Entity> normalGems = itemHelper.GetItems(ItemTypeId.Normal);
            if (normalGems.Count > 0)
            {
                bool shouldAnimatedDissolveAndBounce = true;
                float spawnDuration = CalculateSpawnDuration();
                // When later placements push the duration below 0.1 seconds, a fixed 0.25 seconds
                // is used instead, and the dissolve and bounce animation is skipped.
                if (spawnDuration < 0.1f)
                {
                    spawnDuration = 0.25f;
                    shouldAnimatedDissolveAndBounce = false;
                }

                var gem = normalGems.Random();
                // The board index is read before the gem is removed, so the new item can be
                // spawned in the same cell.
                int oldIndex = gem.GetComponent<BoardPosition>(CId.BoardPosition).index;

                RemoveNormalGem(gem, shouldAnimatedDissolveAndBounce, spawnDuration);
                SpawnItem(shouldAnimatedDissolveAndBounce, spawnDuration, oldIndex);

                phases.Enter(PhaseType.LastHurrahRenderItemPlacing);
            }

            // The counter goes up even when no Normal gem is left. This still uses up a move, so
            // the loop reaches its end.
            lastHurrah.movesPlaced++;
            updateGameUI.Dispatch();
        }
        else
        {
            LastHurrahHelper.ActivateItems(board, settings);
            lastHurrah.nextPhase = PhaseType.LastHurrahScoring;
            phases.Enter(PhaseType.LastHurrahHandleItems);
        }
    }
    #endregion

    private float CalculateSpawnDuration()
    {
        // Spawn time shrinks as placements grow. With a setting of 0.5, the minimum is 0.4. On the
        // first placement this gives 0.5-0.4*1/4 = 0.4 seconds. At four placements, 4^1.3 is about
        // 6.06, which gives about 0.5-0.606 = -0.106 and triggers the fallback.
        float spawnDurationMin = settings.lastHurrahSpawnAnimationDuration - 0.1f;
        spawnDurationMin = Math.Max(0, spawnDurationMin);
        float spawnDuration = settings.lastHurrahSpawnAnimationDuration - spawnDurationMin * (
            lastHurrah.movesPlaced <= 0 ? 1 :
            (float)Math.Pow(lastHurrah.movesPlaced, 1.3f)
            ) / 4;
        return spawnDuration;
    }

    private void RemoveNormalGem(Entity gem, bool shouldAnimatedDissolveAndBounce, float spawnDuration)
    {
        if (shouldAnimatedDissolveAndBounce)
        {
            // With animation, the gem gets a base delay and a LastHurrah event, and its view is
            // kept (removeView false) so the event can play.
            var itemEventsBaseDelay = gem.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
            itemEventsBaseDelay.delay = spawnDuration;
            var itemEvents = gem.EnsureComponent<ItemEvents>(CId.ItemEvents);
            itemEvents.events.Add(new ItemEvents.Event() { id = ItemEventId.LastHurrah });
        }

        // spawnItem is false because SpawnItem places the replacement itself.
        removeAndScoreItem.Dispatch(gem, new RemoveAndScoreItem.Options() { removeView = !shouldAnimatedDissolveAndBounce, spawnItem = false });
        dissolveItem.Dispatch(gem);
    }

    private void SpawnItem(bool shouldAnimatedDissolveAndBounce, float spawnDuration, int index)
    {
        var item = board.GetItemAt(LayerId.Items, index);
        // The entity in that cell loses all its components, so the factory can rebuild it as a
        // fresh special item.
        item.RemoveAllComponents();
        // The item is initialised at grid (0,-2), above the board, and then moved to its target
        // cell over spawnDuration.
        int offscreenIndex = board.GetIndex(0, -2);
        InitRandomItem(item, offscreenIndex);

        moveItemTo.Dispatch(item, index, spawnDuration, shouldAnimatedDissolveAndBounce);
    }

    private void InitRandomItem(Entity item, int index) {
        var itemType = _placableItems.Random();
        switch (itemType) {
        case ItemTypeId.DoubleBomb:
            itemFactory.InitDoubleBomb(item, index);
            break;
        case ItemTypeId.BulletStar:
            itemFactory.InitBulletStar(item, index);
            break;
        default:
            itemFactory.InitBomb(item, index);
            break;
        }

        var playSound = item.AddComponent<PlaySound>(CId.PlaySound);
        playSound.audioId = AudioId.LastHurrahSpawn;
        // The first placement of the sequence plays the LastHurrah sound; later ones play the
        // spawn sound.
        if (lastHurrah.movesPlaced == 0)
        {
            playSound.audioId = AudioId.LastHurrah;
        }
    }
}
}
