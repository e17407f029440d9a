/*
 * Connect panel that exposes its localization keys as overridable properties and takes its texts
 * through write-only properties that push them into NGUI labels.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class ConnectView : MediatableView, IConnectView
    {
        public UILabel titleLabel;

        public UILabel captionLabel;

        public virtual string titleLocalizationKey
        {
            get
            {
                return "ui_connect_title";
            }
        }

        public virtual string captionLocalizationKey
        {
            get
            {
                return "ui_connect_caption";
            }
        }

        public string titleText
        {
            set
            {
				// A missing title label is skipped, but the caption label has no such check.
				if (titleLabel != null)
				{
					titleLabel.text = value;
				}
            }
        }

        public string captionText
        {
            set
            {
                captionLabel.text = value;
            }
        }
    }
}
