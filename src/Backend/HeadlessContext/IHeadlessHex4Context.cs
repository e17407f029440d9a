/*
 * Adds access to the context's command binder on top of IHex4Context; HeadlessContextView holds
 * its context through this type.
 */
namespace Alsanor.Hex4
{
	public interface IHeadlessHex4Context : IHex4Context
	{
		strange.extensions.command.api.ICommandBinder commandBinder { get; }
	}
}
