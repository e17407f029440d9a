/*
 * One leaderboard row. Init fills position, name, score and picture, and shows the life or energy
 * send icon that matches the send type, at half alpha when sending is unavailable. A click while
 * sending is available marks it unavailable, dims the icon and raises onClick with the row's
 * Facebook id.
 */
using System;
using Alsanor.Hex4;
using UnityEngine;
using Alsanor.NumberUtils;

namespace Alsanor.Hex4
{
	internal class HighscoreItemView : MonoBehaviour
	{
		private string _facebookId;
		private bool _sendAvailable;
		private UISprite _sendSprite;
		public UILabel nameLabel;
		public UILabel scoreLabel;
		public UILabel positionLabel;
		public UI2DSprite uiSprite;
		public UISprite lifeSendSprite;
		public UISprite energySendSprite;

		public event Action<string> onClick;

		public void Init (HighscoreItemData itemData, string thousandsSeparator)
		{
			// set data
			positionLabel.text = (itemData.index + 1).ToString ();
			nameLabel.text = itemData.name;
			scoreLabel.text = NumberHelpers.FormatWithThousandsSeparator(itemData.score, thousandsSeparator);
			uiSprite.sprite2D = itemData.sprite;
			_facebookId = itemData.facebookId;
			_sendAvailable = itemData.sendAvailable;
			
			NGUITools.SetActive(lifeSendSprite.gameObject, itemData.sendType == HighscoreItemData.FacebookSendType.Life);
			NGUITools.SetActive(energySendSprite.gameObject, itemData.sendType == HighscoreItemData.FacebookSendType.Energy);
			_sendSprite = null;
			switch (itemData.sendType)
			{
				case HighscoreItemData.FacebookSendType.Life:
					_sendSprite = lifeSendSprite;
					break;
				case HighscoreItemData.FacebookSendType.Energy:
					_sendSprite = energySendSprite;
					break;
			}
			
			if (_sendSprite != null)
			{
				var color = Color.white;
				if (!itemData.sendAvailable)
				{
					color.a = 0.5f;
				}
				_sendSprite.color = color;
			}
		}
		
		/// <summary>
		/// Clearing _sendAvailable before raising the event means later clicks on this row send
		/// nothing until Init runs again.
		/// </summary>
		private void OnClick ()
		{
			if (onClick != null && _sendAvailable)
			{
				_sendAvailable = false;
				if (_sendSprite != null)
				{
					_sendSprite.color = new Color(1,1,1,0.5f);
				}
				onClick(_facebookId);
			}
		}
	}
}
