/*
 * The network status view: it shows wait, error, kick-out or maintenance states, hides them all,
 * and raises retry and restart events.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface INetScoutView : IMediatableView
	{
		event System.Action onRetry;
		event System.Action onRestart;
		void ShowWait();
		void ShowNetError(string errorText);
		void ShowKickOut();
		void ShowMaintain();
		void HideAll();
	}
}
