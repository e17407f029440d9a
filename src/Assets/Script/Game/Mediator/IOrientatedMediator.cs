/*
 * Adds no members to IMediator; it only gives these mediators their own type.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IOrientatedMediator : IMediator
	{
	}
}
