/*
 * A Unity view that builds one package entry per BoostVO from a prefab under a container and
 * stacks them vertically. It re-raises each package's purchase and ask-for-help events as its own
 * events. InitBoostPackages clears the old entries, instantiates and fills new ones, then calls
 * Arrange to lay them out from the top down. Lookups by boost type scan _packageViews, which holds
 * the entries in creation order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class BoostShopView : WireableView, IBoostShopView
    {
        public event Action<BoostType> onPurchase;
        public event Action<BoostType> onAskForHelp;
        public event Action onClose;

        public GameObject boostPackagePrefab;
        public GameObject boostsContainer;
        public UILabel titleLabel;

        /// <summary>
        /// The distance below the container panel's top edge at which the first package is placed.
        /// </summary>
        public int contentOffset;

        public string title { set { titleLabel.text = value; } }

        private List<BoostPackageView> _packageViews = new List<BoostPackageView>();

        public void OnClose()
        {
            onClose();
        }

        public void InitBoostPackages(IList<BoostVO> boosts, string askForHelpText)
        {
            // Clearing first makes a repeated call replace the entries rather than append to them.
            Cleanup();
            foreach (BoostVO boost in boosts)
            {
                GameObject packageObject = UnityEngine.Object.Instantiate(boostPackagePrefab);
                BoostPackageView packageView = packageObject.GetComponent<BoostPackageView>();
                packageView.parent = this;
                packageView.transform.parent = boostsContainer.transform;
                // After reparenting, scale and rotation are reset so each instance sits in the
                // container's local space.
                packageView.transform.localScale = new Vector3(1f, 1f, 1f);
                packageView.transform.localRotation = Quaternion.identity;
                packageView.boostType = boost.type;
                packageView.titel = boost.name;
                packageView.description = boost.description;
                packageView.info = boost.info;
                packageView.buyButton = boost.buyButtonText;
                packageView.price = boost.price.ToString();
                packageView.infoIconIndex = boost.iconIndex;
                // Each package forwards to this view's private handlers, which raise this view's
                // public events.
                packageView.onPurchase += OnPurchase;
                packageView.onAskForHelp += OnAskForHelp;

                _packageViews.Add(packageView);
            }
            Arrange();
        }

        private void Cleanup()
        {
            foreach (Transform child in boostsContainer.transform)
            {
                // Unity's Destroy is deferred to the end of the frame. Layout is unaffected
                // because Arrange walks _packageViews, not the transform's children.
                Destroy(child.gameObject);
            }
            _packageViews.Clear();
        }

        public void Arrange()
        {
            // Example: with a panel height of 600 and contentOffset 20, the first package sits at
            // y=280. If its height is 100, the next one sits at 180.
            Vector3 currentPos = new Vector3(0f, boostsContainer.GetComponent<UIPanel>().height / 2 - contentOffset);
            for (int i = 0; i < _packageViews.Count; i++)
            {
                BoostPackageView packageView = _packageViews[i];
                packageView.transform.localPosition = currentPos;

                // Each step moves down by that package's own height, so packages of different
                // heights stack without gaps or overlap.
                currentPos -= new Vector3(0f, packageView.height);
            }
        }

        public void UpatePackageView(BoostType type, string amountText, string infoText)
        {
            // Nothing happens when no package of this type exists.
            var view = GetPackageView(type);
            if (view != null)
            {
                view.amount = amountText;
                view.info = infoText;
            }
        }

        public BoostPackageView GetPackageView(BoostType type)
        {
            // The first match wins, so a later package with a duplicate type is never returned.
            for (int i = 0; i < _packageViews.Count; i++)
            {
                var boostPackageView = _packageViews[i];
                if (boostPackageView.boostType == type)
                {
                    return boostPackageView;
                }
            }
            return null;
        }

        private void OnPurchase(BoostType type)
        {
            onPurchase(type);
        }

        private void OnAskForHelp(BoostType type)
        {
            onAskForHelp(type);
        }
    }
}
