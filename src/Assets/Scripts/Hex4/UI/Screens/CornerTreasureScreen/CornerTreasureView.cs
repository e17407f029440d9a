using System;
using UnityEngine;
using shaco;

namespace Alsanor.Hex4
{
    // The treasure of a world map corner (and the welcome page): its title, text and picture
    // (unlock_config), a link to its page, and the close button.
    public class CornerTreasureView : WireableView, ICornerTreasureView
    {
        public UILabel titleLabel;
        public UILabel descLabel;
        public UITexture picTexture;

        public event Action onClose = delegate { };

        private string _jumpURL = string.Empty;

        public string jumpURL
        {
            set { _jumpURL = value; }
        }

        public void SetInfo(string desc, string title, string pic)
        {
            descLabel.text = desc;
            titleLabel.text = title;
            picTexture.mainTexture = ResourcesEx.LoadResourcesOrLocal<Texture>("unlock/" + pic);
        }

        public void OnJump()
        {
            if (!string.IsNullOrEmpty(_jumpURL))
            {
                Application.OpenURL(_jumpURL);
            }
        }

        public void OnClose()
        {
            if (!LockUI())
            {
                return;
            }
            onClose();
        }
    }
}
