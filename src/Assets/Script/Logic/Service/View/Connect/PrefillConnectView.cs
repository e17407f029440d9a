/*
 * Connect view variant that only changes the caption key to "ui_connect_prefill".
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class PrefillConnectView : ConnectView
    {
        public override string captionLocalizationKey
		{
			get
			{
				return "ui_connect_prefill";
			}
		}
	}
}
