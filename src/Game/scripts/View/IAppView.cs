/*
 * The contract AppContextView fulfils: its two child views, plus AppStarted, which deletes the
 * safe_startup file.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IAppView : IMediatableView
	{
		IMediatableView backgroundView { get; }
		IMediatableView uiAnimation_ugui { get; }
		void AppStarted();
	}
}
