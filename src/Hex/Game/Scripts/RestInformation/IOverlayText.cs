/*
 * Sets the HUD message over the board: its kind and its text.
 */
namespace Alsanor.Hex4
{
	public interface IOverlayText
	{
		void Set(HintMessageType newType, string newText);
	}
}
