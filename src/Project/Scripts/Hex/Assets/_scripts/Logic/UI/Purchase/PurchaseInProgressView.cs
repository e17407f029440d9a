/*
 * Shows a purchase-in-progress message: Refresh copies infoText into the label, so infoText must
 * be set before Refresh.
 */
using UnityEngine;
using shaco.Base;

namespace Alsanor.Hex4
{
	public class PurchaseInProgressView : WireableView, IPurchaseInProgressView
	{
        public UILabel infoLabel;

        public string infoText
        {
            private get;
            set;
        }

        public override void Refresh()
        {
            infoLabel.text = infoText;
        }
    }
}
