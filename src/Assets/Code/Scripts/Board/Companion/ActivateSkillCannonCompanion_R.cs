/*
 * Picks count normal gems, with count taken from param_1. Each picked gem is removed and its
 * entity is rebuilt as a cannon gem of the same color, or of a random color if it had none. Each
 * one gets a move animation toward its old cell, with a delay that grows with its position in the
 * list, and it is marked Activated. The companion then goes to the boost animation phase instead
 * of the default item handling.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateSkillCannonCompanion_R : SkillPlaceSpecialCompanion
	{
    public ActivateSkillCannonCompanion_R()
    {
    }

    [Inject]
    public IColors colors { get; set; }

    /// <summary>
    /// The tapped index is ignored; targets come from the board scan in InitSpecial, and skillType
    /// is set only after the conversion.
    /// </summary>
    protected override void AddSpecial(int index)
    {
        InitSpecial(null, 0);
        skillType = CompanionTypeId.S_ActivateCannon_R;
    }

    protected override void InitSpecial(Entity item, int index)
    {
        ISkill companionSkill = skillDic.getSkillByID(companion.skillID);
        int count = companionSkill.param_1;

        // Only colored items on the item layer are candidates; GetNormalGems then filters them
        // into indices before AddFlyIndices picks the targets.
        var items = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
        List<int> indices = new List<int>();
        GetNormalGems(items, indices);
        List<int> cannonTargetIndices = new List<int>();

        AddFlyIndices(indices, cannonTargetIndices, count);

        int fromIndex = 0;

        for (int i = 0; i < cannonTargetIndices.Count; i++)
        {
            fromIndex = cannonTargetIndices[i];
            Entity cannonAffectItem = board.GetItemAt(LayerId.Items, fromIndex);
            ItemColor cannonColorItem = cannonAffectItem.GetComponent<ItemColor>(CId.ItemColor);
            // Color0 is only a placeholder; one of the two branches below always overwrites it.
            var colorId = ColorId.Color0;
            if (cannonColorItem != null)
            {
                colorId = cannonColorItem.id;
            }
            else
            {
                colorId = colors.GetRandColor();
            }
            // RemoveItem clears the cell and returns the entity, so the same entity is reused as
            // the cannon gem.
            cannonAffectItem = RemoveItem (fromIndex);
			itemFactory.InitCannonGem (cannonAffectItem, GetMoveStartIndex(), colorId, 7);
            cannonAffectItem.AddComponent(CId.Companion_Skill_Add);
            // GetMoveDelay(i) staggers the animations by list position, so the first target starts
            // first.
            AddMoveAnimation(cannonAffectItem, fromIndex,GetMoveDelay(i));
            // Ensure instead of Add, so an entity that already has Activated is not given a second
            // one.
            cannonAffectItem.EnsureComponent<Activated>(CId.Activated);
        }
    }

    /// <summary>
    /// Goes to boost-animation rendering so the flying cannon gems are drawn before the items are
    /// handled.
    /// </summary>
    protected override void EnterHandleItemsPhase()
    {
        phases.Enter(PhaseType.RenderBoostAnimation);
    }
}

}
