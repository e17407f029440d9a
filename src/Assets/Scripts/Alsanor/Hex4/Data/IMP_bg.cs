/*
 * A my page background: its id, icon name and stack animation id.
 */
namespace Alsanor.Hex4
{
	public interface IMP_bg : IUpdateable
	{
		int bg_id { get; }
		string icon_name { get; }
		int stack_ani_id { get; }
	}
}
