/*
 * Places a delayed "s" item on the chosen cell. It is created as in ReplaceSkillLineCompanion,
 * then stripped of its swap, eat, activate, merge, shooting and dissolve components and given
 * DelayMovesShooting with three moves. PostSwapLineCompanion counts that down per swap and
 * restores the same components at zero; the companion's remainingMoves is set to the same 3.
 */
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using Alsanor.Foundation.Json;

using Alsanor.Utils;


using Entitas;



namespace Alsanor.Hex4
{   
    public class ReplaceSkillLineCompanion_S : SkillPlaceSpecialCompanion
    {
        protected override void AddSpecial(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            InitSpecial(item, index);
        }

        protected override void InitSpecial(Entity item_, int index)
        {
            skillType = CompanionTypeId.S_ReplaceLine_S3;
            
            Entity replacedItem = RemoveItem(index);
            initItem.Dispatch(replacedItem, "s", GetMoveStartIndex(), new InitItemOptionsVO { initFromLevelData = false });

            DelayMovesShooting delayComponent = replacedItem.AddComponent<DelayMovesShooting>(CId.DelayMovesShooting);
            delayComponent.deltaMoves = 3;

            companion.remainingMoves = 3;

            // The layer is forced to Items, with no color and culling layer 0, and UpdateLayer is
            // ensured alongside.
            BoardItemLayer layer = replacedItem.EnsureComponent<BoardItemLayer>(CId.BoardItemLayer);
            layer.id = LayerId.Items;
            layer.color = null;
            layer.cullingLayer = 0;

            replacedItem.EnsureComponent(CId.UpdateLayer);

            // Every component removed here is added back by PostSwapLineCompanion, so this list
            // and that one must stay in step.
            replacedItem.RemoveComponent(CId.Swappable);
            replacedItem.RemoveComponent(CId.AlwaysSwappable);
            replacedItem.RemoveComponent(CId.Eatable);
            replacedItem.RemoveComponent(CId.Activatable);
            replacedItem.RemoveComponent(CId.AutoMerging);
            replacedItem.RemoveComponent(CId.BulletShooting);
            replacedItem.RemoveComponent(CId.Dissolvable);

            replacedItem.AddComponent(CId.Companion_Skill_Add);

            replacedItem.RemoveComponent(CId.ActivateOnceOnHit);
            replacedItem.RemoveComponent(CId.ToActivateOnceOnHit);
            replacedItem.RemoveComponent(CId.DissolveAfterActivation);

            AddMoveAnimation(replacedItem, index, GetMoveDelay(0));
        }
    }
}
