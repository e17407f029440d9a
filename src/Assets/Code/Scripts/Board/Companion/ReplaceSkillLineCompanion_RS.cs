/*
 * Picks random items from the item layer and rebuilds each one as an "s" item under the
 * "red_droid" sprite. It strips the components that would let it be swapped, eaten, activated,
 * merged or dissolved, and gives it a three-move shooting delay. When at least one item is found,
 * the companion's remaining moves are set to 3. Each converted item is tagged and animated with
 * the same delay.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ReplaceSkillLineCompanion_RS : SkillPlaceSpecialCompanion
	{
		public ReplaceSkillLineCompanion_RS ()
		{

		}


		/// <summary>
		/// The tapped index is ignored; the targets come from the random board query, and skillType
		/// is set after the conversion.
		/// </summary>
		protected override void AddSpecial (int index)
		{
			InitSpecial (null, 0);
			skillType = CompanionTypeId.S_ReplaceLine_RS;
		}

		protected override void InitSpecial (Entity _item, int _index)
		{ 
			// Returns key/value pairs whose keys are board indices; an empty result converts
			// nothing and leaves remainingMoves as it was.
			var itemIndices = board.FindRandomItemWithComponent(LayerId.Items, 4);
			int activeBullet = 0;

			if(itemIndices.Count > 0)
			{
				// Matches the deltaMoves of 3 given to each shooter below.
				companion.remainingMoves = 3;
			}

			foreach (var pair in itemIndices)
			{
				var index = pair.Key;
				// The cell is cleared and its entity reused for the new "s" item.
				var item = RemoveItem (index);
				initItem.Dispatch (item, "s", GetMoveStartIndex (), new InitItemOptionsVO { initFromLevelData = false });
				var delayShooting = item.AddComponent<DelayMovesShooting> (CId.DelayMovesShooting);
				delayShooting.deltaMoves = 3;
				// Removes the interaction components that the "s" initialization may have added,
				// so the shooter can't be swapped, eaten, activated, merged, dissolved or set off
				// by a hit.
				item.RemoveComponent (CId.Swappable);
				item.RemoveComponent (CId.AlwaysSwappable);
				item.RemoveComponent (CId.Eatable);
				item.RemoveComponent (CId.Activatable);
				item.RemoveComponent (CId.AutoMerging);
				item.RemoveComponent (CId.BulletShooting);
				item.RemoveComponent (CId.Dissolvable);
				item.RemoveComponent (CId.ActivateOnceOnHit);
				item.RemoveComponent (CId.ToActivateOnceOnHit);
				item.RemoveComponent (CId.DissolveAfterActivation);

				// Overrides the layer's sprite, clears its color and resets culling to 0;
				// UpdateLayer then makes the new look apply.
				var layer = item.EnsureComponent<BoardItemLayer> (CId.BoardItemLayer);
				layer.id = LayerId.Items;
				layer.spriteId = "red_droid";
				layer.color = null;
				layer.cullingLayer = 0;
				item.EnsureComponent (CId.UpdateLayer);
				item.AddComponent (CId.Companion_Skill_Add);
				// Every item uses GetMoveDelay(0), so all the shooters move in together instead of
				// staggered.
				AddMoveAnimation (item, index, GetMoveDelay (0));
				}
			}
		}
	}
