using System;
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
    // A screen that shows one of its wireable views by the screen's orientation; its mediator wires up
    // to the current one.
    public interface IOrientatedView : IMediatableView
    {
        event Action wireUp;
        IWireableView currentView { get; }
        void SetOrientation(ScreenOrientation orientation);
    }
}
