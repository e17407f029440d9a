/*
 * An orientated mediator that adds no members of its own.
 */
namespace Alsanor.Hex4
{
	public interface IManageMediator : IOrientatedMediator
	{
	}
}
