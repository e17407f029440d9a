/*
 * Unity-side panel for the companion prefill feature, driven by a mediator through
 * ICompanionPrefillView. It exposes callbacks the mediator sets (onShow, onAskFriend), a list of
 * helper slots it resets and fills with friend photos, and two content roots whose visibility
 * follows login state and level availability. Enabling the component fires onShow, so the mediator
 * refreshes it each time it appears.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Hex4
{
    public class CompanionPrefillView : MediatableView, ICompanionPrefillView
    {
        public GameObject _lockedInContent;
        public GameObject _notAvailableContent;
        public UILabel _notAvailableContentText;
        public UILabel _availableContentText;
        public UISprite _fakeFriend;

        public List<GameObject> _helpers;

        MediatableView _subView;

        public System.Action onShow { get; set; }
        public System.Action onAskFriend { get; set; }
        public float prefillPercentage {get;set;}
        public bool FacebookStatusChanged(FacebookState state)
        {
            var result = false;
            return result;
        }

        public void ResetHelpers(){
            // Starts at 1 so each slot shows a running share: with prefillPercentage 0.1 the slots
            // read 10%, 20%, 30% and so on. Colliders are turned back on and photos cleared here
            // so AddHelper can mark slots as taken again.
            int i = 1;
            foreach(GameObject go in _helpers){
                go.GetComponent<Collider>().enabled = true;
                go.GetComponentInChildren<UI2DSprite>().sprite2D = null;
                var label = go.GetComponentInChildren<UILabel>();
                label.text = prefillPercentage * i * 100.0f + "%";
                i++;
            }
        }

        public void AddHelper(int index, Sprite photo)
        {
            // Indices past the slot list are ignored, so helpers beyond the available slots are
            // dropped; a filled slot loses its collider so it can no longer be tapped.
            if(index < _helpers.Count){
                _helpers[index].GetComponentInChildren<UI2DSprite>().sprite2D = photo;
                _helpers[index].GetComponent<Collider>().enabled = false;
            }
        }

        public void Refresh()
        {
            if (_subView != null)
            {
                // Moves the sub-view under this panel and centres it at the panel's origin.
                _subView.gameObject.transform.parent = transform;
                _subView.transform.localPosition = Vector3.zero;
            }
        }

        public void AddFriends(){
            // The null check covers the time before a mediator has set the handler.
            if(onAskFriend != null){
                onAskFriend();
            }
        }

        void OnEnable()
        {
            if (onShow != null)
                onShow();
        }

        public void RefreshContentVisbility(bool isLoggedIn, bool prechargeAvailableForThisLevel)
        {
            // When logged out both roots are hidden; when logged in exactly one of them is shown.
            if(isLoggedIn){
                NGUITools.SetActive(_notAvailableContent,!prechargeAvailableForThisLevel);
                NGUITools.SetActive(lockedInContent,prechargeAvailableForThisLevel);
            }
            else{
                NGUITools.SetActive(_notAvailableContent,false);
                NGUITools.SetActive(lockedInContent,false);
            }
        }
        public IMediatableView subView {
            get {return _subView;}
        }

        public GameObject lockedInContent
        {
            get { return _lockedInContent; }
        }

        public string notAvailableText{
            set { _notAvailableContentText.text = value;}
        }

        public string availableText{
            set { _availableContentText.text = value;}
        }

        public UISprite fakeFriend{
            get { return _fakeFriend;}
        }
    }
}
