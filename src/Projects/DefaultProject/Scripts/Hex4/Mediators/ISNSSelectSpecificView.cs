using System;

namespace Alsanor.Hex4
{
	public interface ISNSSelectSpecificView : IWireableView
	{
		/// <summary>
		/// onCancel carries nothing; only onSNSSelect passes a string.
		/// </summary>
		event Action onCancel;
		// the SNS chosen to share on (SNSSelectSpecificView.SHARE_*)
		event Action<string> onSNSSelect;
	}
}
