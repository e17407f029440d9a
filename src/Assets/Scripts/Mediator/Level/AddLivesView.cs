/*
 * View for the add-lives dialog. The caller sets the write-only text properties and
 * buyLivesEnabled, then calls Refresh to copy the texts into their labels, and listens to the
 * three events that the button handlers raise.
 */
using System;

namespace Alsanor.Hex4
{
	public class AddLivesView : WireableView, IAddLivesView
	{
		public UILabel titleLabel;
		public UILabel buyLivesTextLabel;
		public UILabel buyLivesButtonLabel;
		public UILabel refillLivesPriceLabel;
		public UILabel askFriendsTextLabel;
		public UILabel askFriendsButtonLabel;
		public UILabel nextLifeInTextLabel;
		public UILabel nextLifeTimeTextLabel;
		public UIButton buyLivesButton;

		public event Action onCancel;
		public event Action onBuyLives;
		public event Action onAskFriends;

		public string titleText { private get; set; }
		public string buyLivesText { private get; set; }
		public string buttonBuyLivesText { private get; set; }
		public string refillLivesPriceText { private get; set; }
		public string askFriendsText { private get; set; }
		public string buttonAskFriendsText { private get; set; }
		public string nextLifeInText { private get; set; }
		public string nextLifeTimeText { private get; set; }

		public bool buyLivesEnabled
		{
			set
			{
				buyLivesButton.isEnabled = value;
			}
		}

		/// <summary>
		/// Labels change only here, so text properties set after the last Refresh stay unseen until
		/// Refresh runs again.
		/// </summary>
		public override void Refresh()
		{
			titleLabel.text = titleText;
			buyLivesTextLabel.text = buyLivesText;
			buyLivesButtonLabel.text = buttonBuyLivesText;
			askFriendsTextLabel.text = askFriendsText;
			askFriendsButtonLabel.text = buttonAskFriendsText;
			nextLifeInTextLabel.text = nextLifeInText;
			nextLifeTimeTextLabel.text = nextLifeTimeText;
			refillLivesPriceLabel.text = refillLivesPriceText;
		}

		/// <summary>
		/// Each handler raises its event without a null check, so a listener must be attached
		/// before its button can be pressed.
		/// </summary>
		public void OnCancel()
		{
			onCancel();
		}

		public void OnBuyLives()
		{
			onBuyLives();
		}

		public void OnAskFriends()
		{
			onAskFriends();
		}
	}
}
