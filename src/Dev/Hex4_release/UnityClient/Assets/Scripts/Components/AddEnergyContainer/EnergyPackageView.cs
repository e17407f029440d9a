/*
 * Shows one energy package (amount text, icon, price) and reports a purchase by raising
 * onBuyEnergy with the index given to UpdateEnergyPackage.
 */
using System;
using UnityEngine;
namespace Alsanor.Hex4
{
    public class EnergyPackageView : MonoBehaviour
    {
        public Action<int> onBuyEnergy;
        public UILabel amountLabel;   
        public UISprite icon;  
        public UILabel priceLabel;      
        private int _index; 

        public void UpdateEnergyPackage(int index,EnergyPackage package, ILocalizationService localizationService){
            _index = index;
            // A positive infiniteTime selects the infinite-energy text key. Both keys get
            // amountGained as their only format argument.
            if (package.infiniteTime > 0) {
			    amountLabel.text = localizationService.GetText ("ui_infinite_energy_prefix", new object[]
			        {
				        package.amountGained
			        });
		    } else {
			    amountLabel.text = localizationService.GetText ("ui_energy_prefix", new object[]
			        {
				        package.amountGained
			        });
		    	
		    }
		
            icon.spriteName = package.iconId;
            priceLabel.text = package.price.ToString ();
        }
        /// <summary>
        /// onBuyEnergy is invoked without a null check, so it must be assigned before the button is
        /// pressed.
        /// </summary>
        public void OnBuyEnergy(){
            onBuyEnergy.Invoke(_index);
        }

        
    }

}
