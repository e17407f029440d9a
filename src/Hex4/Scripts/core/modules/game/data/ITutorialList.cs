/*
 * Finds the tutorial for a level by its name, refreshed as IUpdateable.
 */
namespace Alsanor.Hex4
{
	public interface ITutorialList : IUpdateable
	{
		ITutorial GetTutorial(string levelName);
	}
}
