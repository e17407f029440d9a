/*
 * On registration, gives the view the injected win and loss signals so the view can dispatch them
 * itself.
 */
using Alsanor.Strange.Mediators;

 
namespace Alsanor.Hex4
{
    public class DebugConnectorMediator : Mediator<IDebugConnectorView>
    {
        [Inject]
        public HandleWinSignal handleWin { get; set; }

        [Inject]
        public HandleLossSignal handleLoss { get; set; }

        public override void OnRegister()
        {
            view.lossSignal = handleLoss;
            view.winSignal = handleWin;
        }
    }
}
