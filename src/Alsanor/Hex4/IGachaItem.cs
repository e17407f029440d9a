/*
 * A gacha entry of a theme with item id, percent, first flag and settable end percent.
 */
namespace Alsanor.Hex4
{
	public interface IGachaItem : IUpdateable
	{
		int theme_id { get; }
		int item_id { get; }
		int percent { get; }
		bool isFirst { get; }
		int endPercent { get; set; }
	}
}
