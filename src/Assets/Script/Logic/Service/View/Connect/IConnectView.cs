/*
 * Connect screen: title and caption text are set from outside, and captionLocalizationKey gives
 * the caption's key.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IConnectView : IMediatableView
	{
		string captionLocalizationKey { get; }
		string titleText { set; }
		string captionText { set; }
	}
}
