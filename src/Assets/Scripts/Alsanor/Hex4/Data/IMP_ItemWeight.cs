/*
 * An avatar item's animation and the two avatars it weighs toward, with their weights, as
 * MP_ItemWeight reads them.
 */
namespace Alsanor.Hex4
{
	public interface IMP_ItemWeight : IUpdateable
	{
		int item_id { get; }
		int animation_id { get; }
		int avatar_1 { get; }
		int avatar_weight_1 { get; }
		int avatar_2 { get; }
		int avatar_weight_2 { get; }
	}
}
