/*
 * Help popup. The text properties are only stored and reach the labels when Refresh runs, so they
 * must be set first, and the decline label is optional. ShowEnergyImage shows one of the two
 * friend images and hides the other.
 */
using UnityEngine;
using System;
using Alsanor.Hex4;

// ReSharper disable once CheckNamespace

namespace Alsanor.Hex4
{
	public class HelpView : WireableView, IHelpView
	{
		public UILabel titleLabel;
		public UILabel captionLabel;
		public UILabel declineLabel;
		public UIWidget friendImage;
		public UIWidget friendImageEnergy;
		
		public string titleText { private get; set; }
		public string captionText { private get; set; }
		public string declineText { private get; set; }

		public event Action onClose;


		public override void Refresh()
		{
			titleLabel.text = titleText;
			captionLabel.text = captionText;
			if (declineLabel != null)
			{
				declineLabel.text = declineText;
			}
		}

		public void OnClose ()
		{
			if (onClose != null)
			{
				onClose();
			}
		}

		public void  ShowEnergyImage(bool vis)
		{
			NGUITools.SetActive(friendImage.gameObject, !vis);
			NGUITools.SetActive(friendImageEnergy.gameObject, vis);
		}
	}
}
