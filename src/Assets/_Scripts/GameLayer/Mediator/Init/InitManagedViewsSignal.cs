using strange.extensions.signal.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Signal whose IUIRootView[] payload matches the uiRootViews that InitManagedViews is injected
    /// with.
    /// </summary>
    public class InitManagedViewsSignal : Signal<IUIRootView[]>
    {

    }
}
