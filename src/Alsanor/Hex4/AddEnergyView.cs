/*
 * Builds and drives the add-energy panel. UpdateEnergyPackages rebuilds the NGUI grid with one
 * item per energy package, a trailing extra item and the ad object. Player actions become the
 * onClose, onAskFriends and onBuyEnergy events. Each handler returns early when LockUI(0.4f)
 * returns false and otherwise hands its event to DelayInvoke with a 0.2 s delay. While the view is
 * enabled it listens to AdService.Instance.onFinishVedio and relays it as onVedioAdFinish.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Strange.Mediators;
using System.Collections;
using System;

namespace Alsanor.Hex4
{
	public partial class AddEnergyView : WireableView, IAddEnergyView, IMediatableView
	{
        public event Action onClose;
        public event Action<int> onBuyEnergy;
        public event Action onAskFriends;
        public event Action onVedioAdFinish;
        public event Action onShowVedioAd;
        public GameObject energyPackagePrefab;
        public GameObject energyPackagePrefabFD;
        public GameObject gameObjectAd;
        public UIGrid grid;
        /// <summary>
        /// isInited and lastIsDiscount make UpdateEnergyPackages a no-op after the first build
        /// unless the discount flag changes. A new package list passed with the same flag is
        /// ignored.
        /// </summary>
        private bool isInited;

        private bool lastIsDiscount;

        private string _titleText = string.Empty;

        public string titleText {
            set { 
                _titleText = value;
            }
        }

        /// <summary>
        /// Item views from the latest rebuild, in package order, so entry i shows packages[i].
        /// </summary>
        private List<AddEnergyListItemView> energyPackageViews = new List<AddEnergyListItemView>();
        private void Awake()
        {
            // The prefab is deactivated so that only its clones show up; each clone is activated
            // explicitly when created.
            energyPackagePrefab.SetActive (false);
            for (int i = 0; i < energyPackageViews.Count; i++) {
                energyPackageViews [i].gameObject.SetActive (true);
            }
        }
        // Use this for initialization
        void Start()
        {
            grid.Reposition();
        }    

       
        public void UpdateEnergyPackages(IList<EnergyPackage> packages, IList<EnergyPackage> discountPackages, int facebookRequestEnergyAmout, int energyAutoRefillAmount, ILocalizationService localization, bool isDiscount)
        {
            // Skips the rebuild when nothing relevant changed; see isInited and lastIsDiscount.
            if (isInited && lastIsDiscount == isDiscount) {
                return;
            }
            lastIsDiscount = isDiscount;
            // The ad object is moved out of the grid before DestroyChildren so it survives the
            // wipe. It is re-parented after the packages are added.
            gameObjectAd.transform.SetParent(grid.transform.parent);
            NGUITools.DestroyChildren (grid.transform);
            isInited = true;
            Vector3 firstEnergyPosition = Vector3.zero;
            // Each item sits 292 units below the previous one; item 2 lands at (0, -584).
            Vector3 nextMoveVector = new Vector3 (0, -292);
        
            energyPackageViews.Clear ();
            int count = packages.Count;
            // All items are created before any is filled. Each item's onBuyEnergy is routed to
            // OnBuyEnergy, which receives that item's index.
            for (int i = 0; i < count; i++) {
                AddEnergyListItemView energyPackageView = NGUITools.AddChild (grid.gameObject, energyPackagePrefab).GetComponent<AddEnergyListItemView> ();
                energyPackageView.gameObject.SetActive (true);
                energyPackageView.transform.localPosition = firstEnergyPosition + nextMoveVector * i;
                energyPackageView.onBuyEnergy += OnBuyEnergy;
                // The child's name is its index as text.
                energyPackageView.name = i + string.Empty;
                energyPackageViews.Add (energyPackageView);
            }

            for (int i = 0; i < count; i++) {
                AddEnergyListItemView energyPackageView = energyPackageViews [i];
                // discountPackages is read with the same index, so it needs at least as many
                // entries as packages.
                energyPackageView.UpdateEnergyPackage (i, packages [i], discountPackages[i],localization, isDiscount);
            }
            // The extra prefab is named with count before cloning, so with three packages it is
            // "3", one past the last package index.
            energyPackagePrefabFD.name = count + string.Empty;
            NGUITools.AddChild (grid.gameObject, energyPackagePrefabFD);
            gameObjectAd.transform.SetParent(grid.transform);
            grid.Reposition ();   
        }

        public void OnClose()
        {
            if (!LockUI (0.4f)) {
                return;
            }
            // The close event fires 0.2 s after the press.
            StartCoroutine (DelayInvoke (onClose, 0.2f));

        }

        public void OnAskFriends()
        {
            if (!LockUI (0.4f)) {
                return;
            }
            StartCoroutine (DelayInvoke (onAskFriends, 0.2f));
        }
  
        /// <summary>
        /// onBuyEnergy is invoked without a null check inside the delayed call, so it needs a
        /// subscriber when the delay ends.
        /// </summary>
        public void OnBuyEnergy(int index)
        {
            if (!LockUI (0.4f)) {
                return;
            }
            StartCoroutine (DelayInvoke (delegate {
                onBuyEnergy.Invoke(index);
            }, 0.2f));
        }
        

                
        /// <summary>
        /// The AdService handler stays attached only while the view is enabled. If
        /// AdService.Instance is null at enable time, no finish notification arrives during that
        /// activation.
        /// </summary>
        void OnEnable(){
            if(AdService.Instance != null){
                AdService.Instance.onFinishVedio += HandleVedioAdFinish;
            }
        }

        void OnDisable(){
            if(AdService.Instance != null){
                AdService.Instance.onFinishVedio -= HandleVedioAdFinish;
            }
        }

        /// <summary>
        /// Relays the service's finish event to this view's own listeners.
        /// </summary>
        void HandleVedioAdFinish(){
            if(onVedioAdFinish != null){
                onVedioAdFinish();
            }
        }
      
    }

}
