/*
 * An empty interface; implementing it adds no members to a type.
 */
namespace Alsanor.Hex4
{
	public interface IEtc
	{
	}
}
