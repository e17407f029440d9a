/*
 * Links the notice view to the managed-view flow: cancel plays a button sound and dispatches a
 * cancel event, and a notice event dispatches the map-drag signal with true. Handlers are attached
 * in WireUp and detached in TearDown.
 */
using Alsanor.Foundation.Json;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class NoticeMediator : ManagedMediator<INoticeView>
	{
		[Inject]
		public IUser user { get; set; }

		[Inject]
		public ForceWorldMapDragSignal forceWorldMapDragSignal{ get; set; }

		protected override void WireUp() {
			view.onCancel +=OnCancel;
			view.onNotice +=OnNotice;
		}

		protected override void TearDown() {
			view.onCancel -= OnCancel;
			view.onNotice -= OnNotice;
		}

		protected override void OnEsc ()
		{
			base.OnEsc ();
			view.OnEsc ();
		}

		protected override void OnShow ()
		{
			audioService.Play(AudioId.MenuAppearance, true);
			base.OnShow ();
		}

		protected override void OnHide ()
		{
			base.OnHide ();
		}
				
		private void OnCancel()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch("!Cancel");
		}
		void OnNotice()
		{
			forceWorldMapDragSignal.Dispatch (true,"Notice");
		}
	}
}
