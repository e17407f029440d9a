using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	// A view shown inside a game container view (IGameContainerView).
	public interface IManagedSubview : IMediatableView
	{
	}
}
