/*
 * Turns the random Items-layer entities the board picks into delayed bombs in one pass. Each is
 * removed, re-initialized with "#", given a DelayMovesShooting count of 3, stripped of its swap,
 * eat, activation and dissolve components so it stays inert, drawn with the red_droid sprite and
 * animated to its cell. PostSwapBombCompanion counts the delay down and restores those components.
 */
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class ReplaceSkillBombCompanion_RS : SkillPlaceSpecialCompanion
	{
		public ReplaceSkillBombCompanion_RS() : base()
		{
		}

		protected override void AddSpecial(int index)
		{
			// Called once to place all the bombs.
			InitSpecial(null, 0);
			skillType = CompanionTypeId.S_ReplaceBomb_R3_S3;
		}

		protected override void InitSpecial(Entitas.Entity _item, int index)
		{
			var randomItems = board.FindRandomItemWithComponent(LayerId.Items, 3);
			int num = 0;
			// Remaining moves are set only when at least one item was found.
			if(randomItems.Count > 0)
			{
				companion.remainingMoves = 3;
			}

			// Keys are board indices, passed to RemoveItem and the move animation.
			foreach(var i in randomItems.Keys)
			{
				var oldItemEntity = RemoveItem( i );
				initItem.Dispatch(oldItemEntity, "#", GetMoveStartIndex(), new InitItemOptionsVO{ initFromLevelData = false});
				
				// The bomb goes off after three moves.
				var delayShooting = oldItemEntity.AddComponent<DelayMovesShooting>(CId.DelayMovesShooting);
				delayShooting.deltaMoves = 3;
				
				oldItemEntity.RemoveComponent(CId.Swappable);
				oldItemEntity.RemoveComponent(CId.AlwaysSwappable);
				oldItemEntity.RemoveComponent(CId.Eatable);
				oldItemEntity.RemoveComponent(CId.Activatable);
				oldItemEntity.RemoveComponent(CId.AutoMerging);
				oldItemEntity.RemoveComponent(CId.BulletShooting);
				oldItemEntity.RemoveComponent(CId.Dissolvable);
				oldItemEntity.RemoveComponent(CId.ActivateOnceOnHit);
				oldItemEntity.RemoveComponent(CId.ToActivateOnceOnHit);
				oldItemEntity.RemoveComponent(CId.DissolveAfterActivation);

				// Show the waiting bomb with the droid sprite.
				var layer = oldItemEntity.EnsureComponent<BoardItemLayer>(CId.BoardItemLayer);
				layer.id = LayerId.Items;
				layer.spriteId = "red_droid";
				layer.color = null;
				layer.cullingLayer = 0;
				oldItemEntity.EnsureComponent(CId.UpdateLayer);
				
				oldItemEntity.AddComponent(CId.Companion_Skill_Add);
				AddMoveAnimation(oldItemEntity, i, GetMoveDelay(num));

			}
		}

	}
}
