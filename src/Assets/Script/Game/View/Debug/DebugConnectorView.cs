/*
 * Declares a win signal with no payload, a loss signal that carries a LossReasonId, and a view
 * that only holds the two signals its mediator assigns.
 */
using Alsanor.Strange.Mediators;
using strange.extensions.signal.impl;

 
namespace Alsanor.Hex4
{
    public interface IDebugConnectorView : IMediatableView
    {
        HandleWinSignal winSignal { get; set; }
        HandleLossSignal lossSignal { get; set; }
    }

    public class HandleWinSignal : Signal
    {
    }

    public class HandleLossSignal : Signal<LossReasonId>
    {
    }

    public class DebugConnectorView : MediatableView, IDebugConnectorView
    {
        private DebugConnectorMediator _mediator;

        public HandleWinSignal winSignal { get; set; }

        public HandleLossSignal lossSignal { get; set; }
    }
}
