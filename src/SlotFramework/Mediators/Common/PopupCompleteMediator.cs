/*
 * Runs a completion popup that works through a queue of picture prefixes in
 * uiState.popupComplete.prefixPic. Each refresh takes and removes the first prefix and passes the
 * remainder to the view. OnRemove reopens the popup while entries remain, so the queue is consumed
 * one popup at a time.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Alsanor.Hex4
{
	public class PopupCompleteMediator : ManagedMediator<IPopupCompleteView>
	{
        #region 注入接口
        [Inject]
        public IUser user { get; set; }
        [Inject]
		public ILocalizationService localizationService { get; set; }
        [Inject]
		public IUIState uiState { get; set; }
        #endregion

		protected override void WireUp()
		{
			this.view.onClose += OnCloseButtonClicked;
			base.WireUp();
		}

		protected override void TearDown()
		{
			this.view.onClose -= OnCloseButtonClicked;
			base.TearDown();
		}

        public override void OnRemove()
        {
            base.OnRemove();
            if (this.uiState.popupComplete.prefixPic.Count > 0)
            {
                this.managedViewEvent.Dispatch("!ShowPopupComplete");
            }
        }

        public override void RefreshView()
        {
            string suffix = string.Empty;
            // The language key is the prefix plus the current language; an empty queue uses pop3_.
            // For example, the queue [a_, b_] shows a_ plus the language and leaves [b_] for the
            // next popup.
            if (this.uiState.popupComplete.prefixPic.Count > 0)
            {
                suffix = uiState.popupComplete.prefixPic[0];
                uiState.popupComplete.prefixPic.RemoveAt(0);
                this.view.SetUiState(uiState.popupComplete.prefixPic);
            }
            else
            {
                suffix = "pop3_";
            }
            this.view.SetLang(suffix + LocalFontContainer.Instance.language);
            base.RefreshView();
        }

		void OnCloseButtonClicked()
		{
            if (uiFlow.screenStack == "EventWorldMap|BottomAppHUD|AppHUD|PopupComplete|ScoreRank")
            {
                this.managedViewEvent.Dispatch(_screenId + "!Cancel");
            }
            this.managedViewEvent.Dispatch(_screenId + "!Cancel");
		}
	}
}
