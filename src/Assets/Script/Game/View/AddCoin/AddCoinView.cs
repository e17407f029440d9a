/*
 * Coin shop panel. It builds one AddCoinListItemView per package from a prefab, stacks the rows
 * vertically and forwards their buy clicks. Close and buy clicks first take a UI lock and are then
 * passed to the DelayInvoke coroutine with a 0.2 delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Alsanor.Hex4
{
    public class AddCoinView : WireableView, IAddCoinView
    {
        private string _addMore;
        private string _addNoMore;
        public GameObject CoinPackagePrefab;
        public List<AddCoinListItemView> CoinPackageViews = new List<AddCoinListItemView>();
        public GameObject packagesContainer;

        public string addMore
        {
            set
            {
                _addMore = value;
            }
        }
        public string addNoMore
        {
            set
            {
                _addNoMore = value;
            }
        }

        public event System.Action onClose;
        public event System.Action<int> onBuyCoin;
        private bool isInited = false;

        private void Awake()
        {
            CoinPackagePrefab.SetActive(false);
            for (int i = 0; i < CoinPackageViews.Count; i++)
            {
                CoinPackageViews[i].gameObject.SetActive(true);
            }
        }

        public void UpdateCoinPackages(IList<CoinPackage> packages, IList<CoinPackage> discountPackages, ILocalizationService localization,bool isDiscount)
        {
            // Only the first call builds and fills the rows; later calls return at once, even with
            // new packages.
            if (isInited)
            {
                return;
            }
            isInited = true;
            Vector3 startlocalPosition = new Vector3(0, 40);
            Vector3 boundsSize = new Vector3(0,  -240 );
            // Clearing the list means the creation loop always starts at 0 and makes one row per
            // package.
            CoinPackageViews.Clear();
            int count = packages.Count;
            for (int i = CoinPackageViews.Count; i < count; i++)
            {
                // Rows are 240 units apart starting at y = 40: row 0 at 40, row 1 at -200, row 2
                // at -440.
                GameObject item = NGUITools.AddChild(packagesContainer, CoinPackagePrefab);
                AddCoinListItemView package = item.GetComponent<AddCoinListItemView>();
                package.gameObject.SetActive(true);
                package.transform.localPosition = startlocalPosition + boundsSize * i;
                package.onBuyCoin += OnBuyCoin;

                package.addMore = _addMore;
                package.addNoMore = _addNoMore;

                // Each row copies addMore and addNoMore just above, so those must be set before
                // this call.
                CoinPackageViews.Add(package);
            }

            for (int i = 0; i < count; i++)
            {
                // discountPackages must have at least as many entries as packages.
                var package = CoinPackageViews[i];
                package.UpdateCoinPackage(i, packages[i], discountPackages[i], localization,isDiscount);
            }
        }

        public void OnClose()
        {
            // If LockUI returns false, the click is ignored.
            if (!this.LockUI(0.4f))
                return;
           
            StartCoroutine(DelayInvoke(this.onClose, 0.2f));
        }

        public void OnBuyCoin(int index)
        {
			// Takes a longer 1.5 lock than closing does, then passes the row index on.
			if (!this.LockUI(1.5f)){
				return;
			}
             
            StartCoroutine(DelayInvoke(()=>{
            	this.onBuyCoin(index);
            }, 0.2f));
        }
    }
}
