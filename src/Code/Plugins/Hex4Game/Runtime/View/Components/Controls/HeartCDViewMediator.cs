/*
 * WireUp subscribes to the heart-cooldown view's cancel and friend events and TearDown removes
 * them. Showing plays the menu sound, and each button plays a click sound and dispatches "!Cancel"
 * or "!ShowHeartFriend".
 */
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class HeartCDViewMediator : ManagedMediator<IHeartCDView>
	{
		
		[Inject]
		public IUser	user{ get; set; }
	
		protected override void WireUp ()
		{
			view.onCancel += OnCancel;
			view.onFriend += OnFriend;
		}
		
		protected override void TearDown ()
		{
			view.onCancel -= OnCancel;
			view.onFriend -= OnFriend;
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


		void OnCancel ()
		{
			audioService.Play(AudioId.NeutralButton,true);
			managedViewEvent.Dispatch ("!Cancel");
		}

		void OnFriend ()
		{
			audioService.Play(AudioId.NeutralButton,true);
			managedViewEvent.Dispatch ("!ShowHeartFriend");
		}
	}
}
