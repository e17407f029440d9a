/*
 * Finds the forbidden positions entry for an animation id and background id.
 */
namespace Alsanor.Hex4
{
	public interface IMP_Position_ForbiddenDic : IUpdateable
	{
		IMP_Position_Forbidden GetForbiddenPosition(int anim_id, int bg_id);
	}
}
