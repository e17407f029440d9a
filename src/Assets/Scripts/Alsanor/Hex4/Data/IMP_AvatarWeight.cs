/*
 * One avatar's weights on a my page background, as MP_AvatarWeight reads them from JSON.
 */
namespace Alsanor.Hex4
{
	public interface IMP_AvatarWeight : IUpdateable
	{
		int avatar_id { get; }
		int bg_id { get; }
		int appear_weight { get; }
		int init_percent { get; }
		int init_animation { get; }
	}
}
