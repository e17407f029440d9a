/*
 * The mediator sets titleText, bubbleText and buttonText, which reach the labels only in Refresh;
 * defeatTip and SetEventCoin write to their widgets at once.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	// The defeat screen (DefeatMediator): the level's title, the bubble, the tip, retry and quit, and the event
	// currency won in an event level.
	public class DefeatView : WireableView, IDefeatView
	{
		public UILabel title;
		public UILabel bubble;
		public UILabel button;
		public UILabel tip;
		public GameObject eventCoin;
		public UILabel eventCoinCount;
		public UISprite eventCoinIcon;

		public event System.Action onRetry;
		public event System.Action onQuit;

		public string titleText { private get; set; }
		public string bubbleText { private get; set; }
		public string buttonText { private get; set; }
		public int avatar_index { private get; set; }

		public string defeatTip
		{
			set { tip.text = value; }
		}

		/// <summary>
		/// Copies the stored texts to the labels, so call it after setting them, or the old texts
		/// stay.
		/// </summary>
		public override void Refresh()
		{
			title.text = titleText;
			bubble.text = bubbleText;
			button.text = buttonText;
		}

		public void OnEsc()
		{
			OnQuit();
		}

		/// <summary>
		/// Count and icon are written even when show is false, so the hidden widget keeps the last
		/// values.
		/// </summary>
		public void SetEventCoin(bool show, int count, string icon)
		{
			eventCoin.SetActive(show);
			eventCoinCount.text = count.ToString();
			eventCoinIcon.spriteName = icon;
		}

		/// <summary>
		/// Firing is skipped while no handler is subscribed; OnEsc takes the same path as quit.
		/// </summary>
		public void OnRetry()
		{
			if (onRetry != null)
			{
				onRetry();
			}
		}

		public void OnQuit()
		{
			if (onQuit != null)
			{
				onQuit();
			}
		}
	}
}
