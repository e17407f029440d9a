/*
 * Places an extra item from the level's spawning set at index, using the injected entity's color
 * and event delay. One set entry is drawn by cumulative probability, and its type string picks a
 * branch that creates, initializes, places and registers an objective entity. Some types also
 * place a cover or turn the field into creator fields. A missing or empty set, or a draw matching
 * no entry, changes nothing.
 */
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4
{
    public class SpawnItem : Command {

        [Inject]
        public int index { get; set; }
        [Inject]
        public Entity item { get; set; }
        [Inject]
        public IEntityCache repo { get; set; }
        [Inject]
        public InitItemSignal initItem { get; set; }
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public IGameConfig gameConfig { get; set; }
        [Inject]
        public ILevel level { get; set; }
        [Inject]
        public IItemFactory itemFactory { get; set; }
        [Inject]
        public IRound round { get; set; }

        public override void Execute()
        {
            GameConfig.SpawingSet spawningSet = gameConfig.GetSpawiningSet(level.spawningSetName);
            if (spawningSet != null && spawningSet.items.Count > 0) {
                // Inside this block, item is the drawn set entry and this.item is the injected
                // board entity whose color and delay are copied.
                GameConfig.SpawingItem item = GetSpawningItem(spawningSet);
                if (item != null) {
                    // copy delay to items and covers (also classic matches dont work without that...)
					var delayComponent = this.item.GetComponent<Delay> (CId.ItemEventsBaseDelay);
					// Places a normal gem in the entity's color plus an unlocked caged cover with
					// the entry's hitpoints. If the current cover has NotBeReplacedBySpawnItem,
					// neither the cover nor its objective is added.
					if (item.type == "#") {
						var spawnEntity = repo.CreateEntity ();
						itemFactory.InitNormalGem(spawnEntity, index, this.item.GetComponent<ItemColor> (CId.ItemColor).id);
                        AddDelay(spawnEntity, delayComponent);
						board.SetItemAt (LayerId.Items, spawnEntity, index, false);

						var existingCover = board.GetItemAt (LayerId.Covers, index);
						if (!existingCover.HasComponent (CId.NotBeReplacedBySpawnItem)) {
							var spawnCover = repo.CreateEntity ();
							var locked = false;
							itemFactory.InitCagedCover(spawnCover, index, locked, item.hitpoints, string.Empty);
                            AddDelay(spawnCover, delayComponent);
                            board.SetItemAt (LayerId.Covers, spawnCover, index, false);

							// add objective logic
							var objective = spawnCover.AddComponent<RegisterObjective> (CId.RegisterObjective);
							objective.amount = 0;
						}
					} else if(item.type == "J") {
						// Same as the # branch, but with a tape cover.
						var spawnEntity = repo.CreateEntity ();
						itemFactory.InitNormalGem(spawnEntity, index, this.item.GetComponent<ItemColor> (CId.ItemColor).id);
                        AddDelay(spawnEntity, delayComponent);
						board.SetItemAt (LayerId.Items, spawnEntity, index, false);

						var existingCover = board.GetItemAt (LayerId.Covers, index);
						if (!existingCover.HasComponent (CId.NotBeReplacedBySpawnItem)) {
							var spawnCover = repo.CreateEntity ();
							var locked = false;
							itemFactory.InitTapeCover(spawnCover, index, locked, item.hitpoints, string.Empty);
                            AddDelay(spawnCover, delayComponent);
                            board.SetItemAt (LayerId.Covers, spawnCover, index, false);

							// add objective logic
							var objective = spawnCover.AddComponent<RegisterObjective> (CId.RegisterObjective);
							objective.amount = 0;
						}
					} else if(item.type == "CC") {
						// The item slot gets an empty item. The existing field entity is
						// reinitialized as creator fields rather than replaced, and it carries the
						// objective.
						var spawnEntity = repo.CreateEntity ();
						itemFactory.InitEmptyItem(spawnEntity, index, LayerId.Items);
                        AddDelay(spawnEntity, delayComponent);
						board.SetItemAt(LayerId.Items, spawnEntity, index, false);

						// add objective logic
						var fieldEntity = board.GetItemAt(LayerId.Fields, index);
						itemFactory.InitCreatorFields(fieldEntity, index, false, item.hitpoints);
						AddDelay(fieldEntity, delayComponent);
						var objective = fieldEntity.AddComponent<RegisterObjective> (CId.RegisterObjective);
						objective.amount = 0;
					}
                    else if (item.type == "g")
                    {
                        // Places a cannon gem in the entity's color, with the objective on the gem
                        // itself.
                        var spawnEntity = repo.CreateEntity ();
                        itemFactory.InitCannonGem(spawnEntity, index, this.item.GetComponent<ItemColor>(CId.ItemColor).id, 7);
                        AddDelay(spawnEntity, delayComponent);
                        board.SetItemAt (LayerId.Items, spawnEntity, index, false);
                        // add objective logic
                        var objective = spawnEntity.AddComponent<RegisterObjective>(CId.RegisterObjective);
                        objective.amount = 0;
                    }
                    else if (item.type == "c")
                    {
                        // Places a climber in the entity's color, registered as an objective like
                        // the cannon.
                        var spawnEntity = repo.CreateEntity ();
                        itemFactory.InitClimber(spawnEntity, index, this.item.GetComponent<ItemColor>(CId.ItemColor).id);
                        AddDelay(spawnEntity, delayComponent);
                        board.SetItemAt (LayerId.Items, spawnEntity, index, false);

                        // add objective logic
                        var objective = spawnEntity.AddComponent<RegisterObjective>(CId.RegisterObjective);
                        objective.amount = 0;
                    }
                    else {
						// Any other type string goes through initItem with the entry's hitpoints.
						var spawnEntity = repo.CreateEntity ();
						initItem.Dispatch (spawnEntity, item.type, index, new InitItemOptionsVO{hitpoints = item.hitpoints, initFromLevelData = false});
                        AddDelay(spawnEntity, delayComponent);
						board.SetItemAt (LayerId.Items, spawnEntity, index, false);
						
						// add objective logic
						var objective = spawnEntity.AddComponent<RegisterObjective> (CId.RegisterObjective);
						objective.amount = 0;
					}
                }
            }
        }

        /// <summary>
        /// Only a positive delay changes anything: AddItemView is swapped for DelayedAddItemView
        /// with timeLeft set to that delay. A null component or zero delay leaves the entity as
        /// initialized.
        /// </summary>
        private static void AddDelay(Entity item, Delay delayComponent)
        {
            if (delayComponent != null && delayComponent.delay > 0)
            {
                item.RemoveComponent(CId.AddItemView);
                var delay = item.AddComponent<DelayedAddItemView>(CId.DelayedAddItemView);
                delay.timeLeft = delayComponent.delay;
            }
        }

		/// <summary>
		/// Needs a non-empty set ordered by rising accumulatedProbability, with the last value as
		/// the total, and returns the first entry above the draw. For example, values 30, 80, 100
		/// with a draw of 45 pick the second entry. A draw not below any value returns null.
		/// </summary>
		private static GameConfig.SpawingItem GetSpawningItem(GameConfig.SpawingSet spawningSet)
        {
            int maxValue = spawningSet.items[spawningSet.items.Count - 1].accumulatedProbability;
			int random = Alsanor.Utils.SeededRandom.NextInt(maxValue);
            GameConfig.SpawingItem item = null;
            foreach (var spawingItem in spawningSet.items) {
                if (random < spawingItem.accumulatedProbability) {
                    item = spawingItem;
                    break;
                }
            }

            return item;
        }
    }
}
