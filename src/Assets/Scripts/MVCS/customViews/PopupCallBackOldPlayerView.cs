/*
 * Popup that shows a texture loaded by name from "Materials/event/" and raises onClose after a
 * short delay when closed.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class PopupCallBackOldPlayerView : WireableView, IPopupCallBackOldPlayerView
	{
		public UITexture callbackTexture;
		public event Action onClose;
		public void CloseClicked()
		{
			// With no subscriber, the close click does nothing.
			if (onClose != null)
			{
				StartCoroutine(DelayInvoke(onClose, 0.2f));
			}
		}

		public void SetLangPic(string pic)
		{
			callbackTexture.mainTexture = shaco.ResourcesEx.LoadResourcesOrLocal<Texture>("Materials/event/"+pic);
		}
	}
}
