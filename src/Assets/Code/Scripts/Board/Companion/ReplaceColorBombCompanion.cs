/*
 * Picks param_1 normal gems and rebuilds each one as a colored special. The kind of special comes
 * from the one-letter code in param_3, and each kind has a fixed color. Each converted item is
 * tagged as a companion addition and animated back toward its original cell, with a staggered
 * delay. The companion then enters the boost animation phase.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class ReplaceColorBombCompanion : SkillPlaceSpecialCompanion
	{
		/// <summary>
		/// Codes matched against the skill's param_3; each selects one factory call and its fixed
		/// color in InitSpecial.
		/// </summary>
		private const string TYPE_BOMB = "p";
		private const string TYPE_BULLET = "h";
		private const string TYPE_STAR = "t";
		private const string TYPE_TRIBULLET = "y";
		private const string TYPE_RAINBOW = "l";

		public ReplaceColorBombCompanion ()
		{
		}

		[Inject]
		public IColors colors { get; set; }

		/// <summary>
		/// The tapped index is ignored; the targets come from a board scan, and skillType is set
		/// after the conversion.
		/// </summary>
		protected override void AddSpecial (int index)
		{
			InitSpecial (null, 0);
			skillType = CompanionTypeId.S_ReplaceChar;
		}

	protected override void InitSpecial(Entity item, int index)
	{
		ISkill companionSkill = skillDic.getSkillByID(companion.skillID);
		int count = companionSkill.param_1;
		var bombType = companionSkill.param_3;

		// Candidates are colored items on the item layer, filtered by GetNormalGems; AddFlyIndices
		// then fills returnIndices using count.
		var items = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
		List<int> indices = new List<int>();
		GetNormalGems(items, indices);
		List<int> returnIndices = new List<int>();

		AddFlyIndices(indices, returnIndices, count);

		int fromIndex = 0;

		for (int i = 0; i < returnIndices.Count; i++)
		{
			fromIndex = returnIndices[i];
			Entity itemAffected = null;

			// The cell is cleared and its entity kept, so the factory re-initializes the same
			// entity as the special.
			itemAffected = RemoveItem(fromIndex);
			// If bombType matches none of the five codes, the removed entity is still tagged and
			// animated below without being re-initialized.
			if (bombType == TYPE_BOMB)
			{
				itemFactory.InitColorBomb(itemAffected, GetMoveStartIndex(), ColorId.Color5);
			}
			else if (bombType == TYPE_BULLET)
			{
				itemFactory.InitColorBullet(itemAffected, GetMoveStartIndex(), ColorId.Color4);
			}
			else if (bombType == TYPE_RAINBOW)
			{
				itemFactory.InitColorRainbow(itemAffected, GetMoveStartIndex(), ColorId.Color0);
			}
			else if (bombType == TYPE_STAR)
			{
				itemFactory.InitColorStar(itemAffected, GetMoveStartIndex(), ColorId.Color3);
			}
			else if (bombType == TYPE_TRIBULLET)
			{
				itemFactory.InitColorTribullet(itemAffected, GetMoveStartIndex(), ColorId.Color2);
			}

			itemAffected.AddComponent(CId.Companion_Skill_Add);
			AddMoveAnimation(itemAffected, fromIndex, GetMoveDelay(i));
		}
	}

	/// <summary>
	/// Goes to boost-animation rendering so the replaced items animate before the items are
	/// handled.
	/// </summary>
	protected override void EnterHandleItemsPhase()
	{
		phases.Enter(PhaseType.RenderBoostAnimation);
	}
}

}
