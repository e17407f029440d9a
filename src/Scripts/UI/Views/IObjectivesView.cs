/*
 * An empty marker interface for the objectives view, with no members of its own.
 */
namespace Alsanor.Hex4
{
	public interface IObjectivesView
	{
	}
}
