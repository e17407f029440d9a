/*
 * Handles the share popup on the my page screen. WireUp subscribes the four view buttons and
 * TearDown removes the same handlers. Each share button posts the localized "mypage_share_text"
 * through its own social route, records the chosen network in shareType, plays the button sound
 * and dispatches "!Cancel" so the popup closes. The cancel button does the same but posts nothing
 * and sets shareType back to None.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MypageShareMediator:ManagedMediator<IMypageShareView>
    {
        public MypageShareMediator ()
        {
        }

        [Inject]
        public IUser user{ get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitayaService{ get; set;}
        /// <summary>
        /// Network of the last button pressed; it starts as None and cancel resets it to None.
        /// </summary>
        private Pitaya.Services.SocialType shareType = Pitaya.Services.SocialType.None;


        protected override void WireUp ()
        {
            view.onCancel += OnCancel;
            view.onFacebook += OnFacebook;
            view.onLine += OnLine;
            view.onTwitter += OnTwitter;
        }

        /// <summary>
        /// Must remove exactly the handlers WireUp added, or a reused view would keep calling into
        /// this mediator after it is torn down.
        /// </summary>
        protected override void TearDown ()
        {
            view.onCancel -= OnCancel;
            view.onFacebook -= OnFacebook;
            view.onLine -= OnLine;
            view.onTwitter -= OnTwitter;
        }

        protected override void OnShow ()
        {
            // The appearance sound is started before base.OnShow runs.
            audioService.Play (AudioId.MenuAppearance, true);
            base.OnShow ();

        }

        protected override void OnHide ()
        {
            base.OnHide ();
        }

        private void OnFacebook ()
        {
            shareType = Pitaya.Services.SocialType.Facebook;
            // Facebook and LINE go through SWorker.SocialWorker with an empty second argument and
            // a null third, while Twitter uses SocialConnector.Share with two empty strings.
            SWorker.SocialWorker.PostFacebook (localizationService.GetText ("mypage_share_text"), string.Empty, null);
            audioService.Play (AudioId.NeutralButton, true);
            // The popup is closed right after the post call returns, without waiting on any result
            // from it.
            managedViewEvent.Dispatch ("!Cancel");
        }

        private void OnTwitter ()
        {
            shareType = Pitaya.Services.SocialType.Twitter;
            SocialConnector.Share (localizationService.GetText ("mypage_share_text"), string.Empty, string.Empty);
            audioService.Play (AudioId.NeutralButton, true);
            managedViewEvent.Dispatch ("!Cancel");
        }

        private void OnLine ()
        {
            shareType = Pitaya.Services.SocialType.Line;
            SWorker.SocialWorker.PostLine (localizationService.GetText ("mypage_share_text"), string.Empty, null);
            audioService.Play (AudioId.NeutralButton, true);
            managedViewEvent.Dispatch ("!Cancel");
        }

        private void OnCancel ()
        {
            shareType = Pitaya.Services.SocialType.None;
            audioService.Play (AudioId.NeutralButton, true);
            managedViewEvent.Dispatch ("!Cancel");

        }
    }
}
