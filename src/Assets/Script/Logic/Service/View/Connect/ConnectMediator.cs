/*
 * Fills an IConnectView when it registers: the title comes from the fixed key "ui_connect_title"
 * and the caption from whatever key the view supplies, so subclasses can change only the caption.
 */
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class ConnectMediator : Mediator<IConnectView>
    {

        private FacebookState _fbState;

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public IFacebookService facebookService { get; set; }

        public override void OnRegister()
        {
            view.titleText = localizationService.GetText("ui_connect_title");
            view.captionText = localizationService.GetText(view.captionLocalizationKey);
        }
    }
}
