/*
 * Tallies toward level objectives by color, item type and companion skill, with adders (whole or
 * float amounts for types) and getters, including totals over several colors or all skills, plus
 * the OMC getters and CountOneMoveClear.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IObjectives
	{
		IDictionary<ColorId, int> colors { get; }
		IDictionary<ItemTypeId, int> types { get; }
		void AddSkill(CompanionTypeId skillType, int num = 1);
		void AddType(ItemTypeId type, int num = 1);
		void AddTypeFloat(ItemTypeId type, float num = 0f);
		int GetTypeCount(ItemTypeId type);
		void AddColor(ColorId color, int num = 1);
		int GetColorCount(ColorId color);
		int GetColorCount(IList<ColorId> colors);
		int GetSkillCount(CompanionTypeId skillType);
		int GetTotalSkillCount();
		int GetOMCTypeCount(ItemTypeId type);
		int GetOMCColorCount(ColorId color);
		void CountOneMoveClear();
	}
}
