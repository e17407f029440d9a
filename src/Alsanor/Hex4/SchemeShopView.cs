/*
 * View for the scheme shop screen, where the only interaction is cancel. The UI calls OnCancel,
 * which raises onCancel to its subscribers, such as SchemeShopViewMediator.
 */
using UnityEngine;
using Alsanor.Hex4;
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class SchemeShopView : WireableView, ISchemeShopView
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
            // Needs at least one subscriber; until a handler is added, _onCancel is null.
            _onCancel();
        }

        #endregion

        #region private methods

        #endregion
    }
}
