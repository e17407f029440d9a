/*
 * Raises onInviteCode with the entered code string, or raises onCancel.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IInviteCodeView : IWireableView
	{
		event Action onCancel;
		event Action<string> onInviteCode;
	}
}
