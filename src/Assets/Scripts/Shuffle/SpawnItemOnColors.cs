/*
 * Replaces the item at each handled color index with a newly initialized itemType, spawned from
 * startIndex and moved into place one after another. _currentDelay is reset before base.Execute
 * and grows by rainItemSpawnDuration per spawn, which staggers the moves.
 */
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using Entitas;

namespace Alsanor.Hex4
{
    public class SpawnItemOnColors : HandleColors
    {
        [Inject]
        public string itemType { get; set; }
        [Inject]
        public int startIndex { get; set; }
        [Inject]
        public HitAllLayersSignal hitAllLayers { get; set; }
        [Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem { get; set; }
        [Inject]
        public DissolveItemSignal dissolveItem { get; set; }
        [Inject]
        public InitItemSignal initItem { get; set; }
        [Inject]
        public IItemHelper itemHelper { get; set; }
        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }
        [Inject]
        public ISettings settings { get; set; }
        float _currentDelay = 0f;

        public override void Execute()
        {
            _currentDelay = 0f;
            base.Execute();
        }

		protected override void HandleColor(int index)
		{
			bool isBlocked = itemHelper.IsBlocked(index);

			// Blocked cells and items marked PreventRainSpawning are only hit, not replaced, and
			// they add no delay.
			if (isBlocked || board.GetItemAt(LayerId.Items, index).HasComponent(CId.PreventRainSpawning)) {
				hitAllLayers.Dispatch(index, false);
				return;
			}

			var item = board.GetItemAt (LayerId.Items, index);
			// This is read before removal, because when index equals startIndex that item is the
			// one replaced.
			var hasCompanionSkill = board.GetItemAt (LayerId.Items, startIndex).HasComponent (CId.Companion_Skill_Add);
			var itemDelayComponent = item.EnsureComponent<Delay> (CId.ItemEventsBaseDelay);
			itemDelayComponent.delay += _currentDelay;
            // The options keep the view and spawn nothing in the slot, and the dissolve dispatch
            // follows.
            removeAndScoreItem.Dispatch(item, new RemoveAndScoreItem.Options() {
				removeView = false,
				spawnItem = false
			});
			dissolveItem.Dispatch (item);
			
			// The slot is read again after removal rather than reusing item, and the entity found
			// there is initialized in place as itemType.
			var spawnItem = board.GetItemAt (LayerId.Items, index);
			initItem.Dispatch (spawnItem, itemType, startIndex, new InitItemOptionsVO{initFromLevelData = false});
			if (hasCompanionSkill) {
				spawnItem.AddComponent (CId.Companion_Skill_Add);
			}
			// Spawned exploders get amount 1, and every spawn is marked PreventScoring and
			// Activated.
			if (spawnItem.HasComponent (CId.Exploding)) {
				var exploding = spawnItem.GetComponent<Exploding> (CId.Exploding);
				exploding.amount = 1;
			}
			spawnItem.AddComponent (CId.PreventScoring);
			spawnItem.AddComponent<Activated>(CId.Activated);

			moveItemTo.Dispatch (spawnItem, index, settings.rainItemSpawnDuration, false);
			
			var moving = spawnItem.GetComponent<Moving> (CId.Moving);
			// For example, a duration of 0.1 over three cells starts the moves at 0, 0.1 and 0.2,
			// and each spawn's event delay is 0.3, the length of the whole batch.
			moving.delay = _currentDelay;
			_currentDelay += settings.rainItemSpawnDuration;
			
			var spawnDelayComponent = spawnItem.EnsureComponent<Delay> (CId.ItemEventsBaseDelay);
			spawnDelayComponent.delay = settings.rainItemSpawnDuration * colorIndices.Count;
		}
    }
}
