using System;
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
    // The root of a screen: it holds the screen's wireable view (the game runs in portrait only), is what
    // the mediator is given, and tells the mediator (wireUp) when the view to work with is set. Its
    // mediator is the one of the wireable view's interface.
    public class OrientatedView : MediatableView, IOrientatedView
    {
        public WireableView portraitView;

        public event Action wireUp;

        public IWireableView currentView { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            portraitView.orientatedView = this;
        }

        public void SetOrientation(ScreenOrientation orientation)
        {
            if (currentView == (IWireableView)portraitView)
            {
                return;
            }
            portraitView.orientatedView = this;
            currentView = portraitView;
            if (wireUp != null)
            {
                wireUp();
            }
        }

        public override void Remove()
        {
            if (currentView != null)
            {
                currentView.Remove();
            }
            base.Remove();
        }

        public override Type GetViewType()
        {
            return portraitView.GetViewType();
        }
    }
}
