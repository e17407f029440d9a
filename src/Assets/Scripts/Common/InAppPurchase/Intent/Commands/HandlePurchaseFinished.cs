/*
 * Credits premium currency for a finished store purchase of the injected product id. It picks the
 * normal package, or the discount package while the activity discount is on. A first-purchase-only
 * package instead clears the user's first-discount flag. When a package is found it applies the
 * amount through the user's currency handling synced to Pitaya, saves, refreshes the UI and the
 * add-currency list. It logs completion in every case.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Pitaya.Services;

namespace Alsanor.Hex4
{
    public class PurchaseFinishedSignal : strange.extensions.signal.impl.Signal<string>
    {}

    public class HandlePurchaseFinished : Command
    {
        [Inject]
        public IConfigService configService { get; set; }
        
        [Inject]
        public string productId { get; set; }

        [Inject]
        public IPricing pricing { get; set; }
        
        [Inject]
        public IUser user { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public IPitayaService pitaya { get; set; }

        [Inject]
        public UpdateAppUISignal updateAppUI { get; set; }

        [Inject]
        public IActivityConfig activity { get; set; }

        [Inject]
        public RefreshAddCurrencyListSignal refreshAddCurrencyListSignal { get; set; }

        public override void Execute()
        {
            CurrencyPackage packageInfo = pricing.GetPackage(productId);
            
            // A first-purchase-only package takes priority. In that case the discount lookup is
            // skipped even while the discount activity is on.
            if (packageInfo != null && packageInfo.onlyFirst)
            {
                user.isFirstCurrencyDiscount = false;
            }
            else if(activity.discountCurrency)
            {
                // This replaces the normal package, so the discount package decides the amount; if
                // none exists for the id, packageInfo becomes null here.
                packageInfo = pricing.GetDiscountPackage(productId);
            }
            // The credit steps run only when the assertion holds, so a product id with no package
            // is logged but credits nothing.
            if (Log.Assert(packageInfo != null, "Could not find currency package for id = " + productId))
            {
                //Send the signal to refresh the currency list
                //This will only update the currencylist's content
                pitaya.syncEcnomicLaw(user.HandleCurrency(packageInfo.amountGained, true), "BuyRuby",null);
                saveUser.Dispatch(false);
                updateAppUI.Dispatch();
                refreshAddCurrencyListSignal.Dispatch();
            }

            Log.Info("PURCHASE COMPLETE " + productId);
        }
    }
}
