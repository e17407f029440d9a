/*
 * Defines the lives-added screen's view contract and its NGUI implementation. The mediator writes
 * three strings through write-only properties, and Refresh copies them into the inspector-assigned
 * labels. The Continue button's click handler raises onContinue for the mediator.
 */
using System;
using UnityEngine;


namespace Alsanor.Hex4
{
	/// <summary>
	/// Interface for ILivesAddedView
	/// </summary>
	public interface ILivesAddedView : IWireableView
	{
		string titleText { set; }
		string purchaseSuccessfulText { set; }
		string buttonContinueText { set; }
		event Action onContinue;
	}
	
	/// <summary>
	/// Displays a LivesAddedScreen
	/// </summary>
	public class LivesAddedView : WireableView, ILivesAddedView
	{
		#region Unity inspector variables
		
		public UILabel titleLabel;
		
		public UILabel textLabel;

		public UILabel buttonLabel;

		#endregion
		
		#region ILivesAddedView implementation
		
		public event Action onContinue;
		
		/// <summary>
		/// The getters are private, so only Refresh reads these values; new values appear on screen
		/// only after the next Refresh.
		/// </summary>
		public string titleText { private get; set; }
		
		public string purchaseSuccessfulText { private get; set; }

		public string buttonContinueText { private get; set; }

		#endregion
		
		#region WireableView

		public override void Refresh()
		{
			titleLabel.text = titleText;
			textLabel.text = purchaseSuccessfulText;
			buttonLabel.text = buttonContinueText;
		}

		#endregion
		
		#region Click events

		public void OnContinue()
		{
			onContinue();
		}
		
		#endregion
	}
}
