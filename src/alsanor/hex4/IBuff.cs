/*
 * The contract of a buff config entry. Buff reads it from JSON, and buff_type decides what param_1
 * to param_3 mean.
 */
namespace Alsanor.Hex4
{
	public interface IBuff : IUpdateable
	{
		int id { get; }
		string buff_name { get; set; }
		string buff_desc { get; set; }
		string icon { get; }
		int buff_type { get; }
		int param_1 { get; }
		int param_2 { get; }
		string param_3 { get; }
		int score_up { get; }
		int skill_up { get; }
		int speed_up { get; }
		int discount_rate { get; }
		string tracking_name { get; }
	}
}
