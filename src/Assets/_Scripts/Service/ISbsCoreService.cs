/*
 * Reports AuthState and accepts two signals through set-only properties.
 */
namespace Alsanor.Hex4
{
	public interface ISbsCoreService
	{
		AuthState state { get; }
		SyncUserSignal syncUser { set; }
		FBLoginOKSignal fbLoginOKSignal { set; }
	}
}
