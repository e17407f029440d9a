/*
 * Purchase-in-progress view; beyond IWireableView it only takes an info text.
 */
namespace Alsanor.Hex4
{
	public interface IPurchaseInProgressView : IWireableView
	{
		string infoText { set; }
	}
}
