using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Game container view for running without a screen. The visible-view members throw, so any
    /// caller that shows, hides or lists subviews fails at once.
    /// </summary>
    public class HeadlessGameView : HeadlessContextView, IGameContainerView, IMediatableView
    {
        #region GameView
        /// <summary>
        /// There are no subviews in headless mode, so reading this throws instead of returning an
        /// empty list.
        /// </summary>
        public IList<IManagedSubview> subviews { get { throw new System.NotSupportedException(); } }
        #endregion

        /// <summary>
        /// Each view builds its own HeadlessGameContext, bound to this instance.
        /// </summary>
        protected override IHeadlessHex4Context CreateContext()
        {
                                                return new HeadlessGameContext(this);
        }

        /// <summary>
        /// Showing has no meaning without a screen.
        /// </summary>
        public void Show()
        {
            throw new System.NotSupportedException();
        }

        public void Hide()
        {
            throw new System.NotSupportedException();
        }
    }
}
