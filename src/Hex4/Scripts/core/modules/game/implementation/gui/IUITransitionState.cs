/*
 * Reports whether UI transitions are active at the moment, read only.
 */
namespace Alsanor.Hex4
{
	public interface IUITransitionState
	{
		bool transitionsActive { get; }
	}
}
