/*
 * Subscribes to the heart-request view's events in WireUp and removes them in TearDown. Showing
 * plays the menu sound, and send plays a click sound, then dispatches "!SeadHeartRequest".
 */
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class HeartRequestViewMediator : ManagedMediator<IHeartRequestView>
	{
		
		[Inject]
		public IUser	user{ get; set; }
	
		protected override void WireUp ()
		{
			view.onSend += OnSend;
			view.onSelectAll += OnSelectAll;
		}
		
		protected override void TearDown ()
		{
			view.onSend -= OnSend;
			view.onSelectAll -= OnSelectAll;
		}
		
		protected override void OnShow ()
		{
			audioService.Play( AudioId.MenuAppearance, true  );
				
			base.OnShow ();
		}
		
		protected override void OnHide ()
		{
				
			base.OnHide ();
		}


		void OnSend ()
		{
			audioService.Play(AudioId.NeutralButton,true);
			managedViewEvent.Dispatch ("!SeadHeartRequest");
		}

		void OnSelectAll ()
		{
		}
	}
}
