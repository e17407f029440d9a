/*
 * The my page share dialog's events: cancel, or share to LINE, Twitter or Facebook.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IMypageShareView : IWireableView
	{
		event Action onCancel;
		event Action onLine;
		event Action onTwitter;
		event Action onFacebook;
	}
}
