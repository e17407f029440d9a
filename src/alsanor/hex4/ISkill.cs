/*
 * A skill's config: its texts and icon, its type, charge, selection and three parameters, boss
 * damage, two costs, a discount rate, and an activity with an IsDiscount flag.
 */
namespace Alsanor.Hex4
{
	public interface ISkill : IUpdateable
	{
		int id { get; }
		string name { get; set; }
		string detailKey { get; }
		string detail { get; set; }
		string icon { get; }
		string user_guide_key { get; }
		int skill_type { get; }
		int charge { get; }
		int selection { get; }
		int param_1 { get; }
		int param_2 { get; }
		string param_3 { get; }
		int bossDamage { get; }
		int cost_1 { get; }
		int cost_3 { get; }
		int discount_rate { get; }
		IActivity activity { get; set; }
		bool IsDiscount { get; }
	}
}
