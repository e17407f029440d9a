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
        private Pitaya.Services.SocialType shareType = Pitaya.Services.SocialType.None;


        public override void OnRegister ()
        {
            view.onCancel += OnCancel;
            view.onFacebook += OnFacebook;
            view.onLine += OnLine;
            view.onTwitter += OnTwitter;
        }

        public override void OnRemove ()
        {
            view.onCancel -= OnCancel;
            view.onFacebook -= OnFacebook;
            view.onLine -= OnLine;
            view.onTwitter -= OnTwitter;
        }

        protected override void OnShow ()
        {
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
            audioService.Play (AudioId.NeutralButton, true);
            managedViewEvent.Dispatch ("!Cancel");
        }

        private void OnTwitter ()
        {
            shareType = Pitaya.Services.SocialType.Twitter;
            audioService.Play (AudioId.NeutralButton, true);
            managedViewEvent.Dispatch ("!Cancel");
        }

        private void OnLine ()
        {
            shareType = Pitaya.Services.SocialType.Line;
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
