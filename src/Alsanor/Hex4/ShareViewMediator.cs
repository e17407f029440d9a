/*
 * Mediates the share view. It subscribes to cancel before the base WireUp and unsubscribes before
 * the base TearDown. It plays the menu appearance sound whenever RefreshView runs. On cancel it
 * plays a button sound and dispatches "!Cancel"; it handles no other view events.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;
using Alsanor.Hex4;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class ShareViewMediator : ManagedMediator<IShareView>
	{
		#region injections

		[Inject]
		public IUser user
		{
			get;

			set;
		}

		[Inject]
		public ICommonConfirm commonConfirmContext
		{
			get;

			set;
		}

		#endregion

		#region wireable methods

		protected override void WireUp()
		{

			view.onCancel += OnCancel;
			
			base.WireUp();
		}

		protected override void TearDown()
		{
			view.onCancel -= OnCancel;
			base.TearDown();
		}

		#endregion

		#region public methods

		#endregion

		#region private methods

		public override void RefreshView()
		{

			audioService.Play(AudioId.MenuAppearance, true);

		}

		void OnCancel()
		{

			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch("!Cancel");
		}
		

		
		#endregion

	}
}
