/*
 * Passive view for the item shop screen. UI bindings call OnCancel and OnSelectItem, and each one
 * re-raises the matching event to its subscribers, which are the handlers ItemShopViewMediator
 * adds in WireUp. The view holds no state besides the two subscriber lists.
 */
using UnityEngine;
using Alsanor.Hex4;
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class ItemShopView : WireableView, IItemShopView
    {
        #region animator names


        #endregion

        #region inspector fields

        #region ui components


        #endregion

        #endregion

        #region callbacks

        Action _onCancel;
        public event Action onCancel
        {
            add { _onCancel += value; }
            remove { _onCancel -= value; }
        }


        Action _onSelectItem;
        public event Action onSelectItem
        {
            add { _onSelectItem += value; }
            remove { _onSelectItem -= value; }
        }

        #endregion

        #region properties


        #endregion

        #region animator


        #endregion

        #region wireable methods

        #endregion

        #region public methods

        public void OnCancel()
        {
            // Invokes the subscriber list directly, so a handler must be subscribed before the UI
            // can call this; while the list is empty the delegate is null.
            _onCancel();
        }

        public void OnSelectItem()
        {
            _onSelectItem();
        }

        #endregion

        #region private methods

        #endregion
    }
}
