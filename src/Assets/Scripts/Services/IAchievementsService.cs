/*
 * Unlocks one achievement, named by its string id.
 */
namespace Alsanor.Hex4
{
	public interface IAchievementsService
	{
		void Unlock(string id);
	}
}
