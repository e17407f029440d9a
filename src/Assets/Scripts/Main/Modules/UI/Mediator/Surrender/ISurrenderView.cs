/*
 * The surrender popup: its four texts, and retry and quit events.
 */
namespace Alsanor.Hex4
{
	public interface ISurrenderView : IWireableView
	{
		event System.Action onRetry;
		event System.Action onQuit;
		string titleText { set; }
		string bubbleText { set; }
		string mainText { set; }
		string buttonText { set; }
	}
}
