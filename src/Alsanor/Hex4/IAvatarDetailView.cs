/*
 * The avatar detail view; RefreshBtns turns its pre and next buttons on or off.
 */
namespace Alsanor.Hex4
{
	public interface IAvatarDetailView : IWireableView
	{
		void RefreshBtns(bool pre, bool next);
	}
}
