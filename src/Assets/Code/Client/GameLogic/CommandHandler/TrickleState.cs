/*
 * The two states of trickling: looking for a blocker or for trickling.
 */
namespace Alsanor.Hex4
{
	public enum TrickleState
	{
		LookForBlocker,
		LookForTrickling
	}
}
