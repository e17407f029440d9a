/*
 * Shows a purchase-in-progress notice until PurchaseFinishedSignal fires. After a 0.5 delay,
 * queued on the main thread, it dispatches this screen's PurchaseOver event and runs the
 * buy-currency completion handler once.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class PurchaseInProgressMediator: ManagedMediator<IPurchaseInProgressView>
	{
		[Inject] public PurchaseFinishedSignal purchaseFinished{set;get;}
		[Inject] public IBuyCurrencyEnvironment buyCurrencyEnvironment{set;get;}

		public PurchaseInProgressMediator(){
		
		}

		protected override void WireUp ()
		{
			purchaseFinished.AddListener(OnPurchaseFinished);
		}

		protected override void TearDown ()
		{
			purchaseFinished.RemoveListener(OnPurchaseFinished);
		}

		public override void RefreshView ()
		{
			view.infoText = localizationService.GetText("ui_purchase_in_progress_info");
			view.Refresh();
		}

		void OnPurchaseFinished (string productId)
		{
			var delay = 0.5f;
			var target = "PurchaseOver";

			Loom.QueueOnMainThread(() => {
				managedViewEvent.Dispatch(_screenId + "!" + target);
				// The handler is called with true and then cleared, so a later finished purchase
				// cannot run it again; AddLivesMediator installs one, and BoostPurchaseMediator
				// clears it before buying currency.
				if(buyCurrencyEnvironment.completeHandler != null){
					buyCurrencyEnvironment.completeHandler(true);
					buyCurrencyEnvironment.completeHandler = null;
				}
			}, delay);
		}
	}
}
