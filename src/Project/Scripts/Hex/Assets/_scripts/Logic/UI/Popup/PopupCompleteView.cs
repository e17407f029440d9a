/*
 * Shows a completion popup whose picture can be swapped through a queue of picture name prefixes
 * before it closes. SetUiState hands over the queue. While entries remain, each close click hides
 * the popup, loads the next picture and shows it again, and only a click with an empty queue
 * raises onClose. Pictures load from Materials/event/, with the current language appended to the
 * prefix.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using shaco;
using shaco.Base;

namespace Alsanor.Hex4
{
	public class PopupCompleteView : WireableView, IPopupCompleteView
	{
        private const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
        private const string ANIMATION_STATE_TRIGGER_SHOW = "Show";


        public event Action onClose;

        public UITexture completeTexture;

        private List<string> uistate = new List<string>();

        public void SetUiState(List<string> state)
        {
            // The list is kept by reference, so when RefreshTexture removes entries it also
            // empties the caller's list.
            uistate = state;
        }

        /// <summary>
        /// Closes the clicked.
        /// </summary>
        public void CloseClicked()
        {
            // When LockUI returns false the click is dropped entirely.
            if (!LockUI(0.5f))
            {
                return;
            }
            if (uistate.Count > 0)
            {
                SwitchTo();
                return;
            }
            if (onClose != null)
            {
                StartCoroutine(DelayInvoke(onClose, 0.2f));
            }
        }

        public void SwitchTo()
        {
            StartCoroutine(SwitchWindow());
        }

        private System.Collections.IEnumerator SwitchWindow()
        {
            TriggerAnimation(ANIMATION_STATE_TRIGGER_HIDE);
            // The texture changes only after the 0.3 second wait, so the swap happens while the
            // hide animation covers the popup.
            yield return new WaitForSeconds(0.3f);
            RefreshTexture();

            TriggerAnimation(ANIMATION_STATE_TRIGGER_SHOW);
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        private void TriggerAnimation(string trigger)
        {
            // Searches this object and its parents; if no Animator is found, no animation runs.
            Animator anim = gameObject.GetComponentInParent<Animator>();
            if (anim == null)
            {
                return;
            }
            // Both triggers are cleared first so that a pending one cannot fire after the one just
            // set.
            anim.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
            anim.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
            anim.SetTrigger(trigger);

        }

        public void SetLang(string pic)
        {
            completeTexture.mainTexture = ResourcesEx.LoadResourcesOrLocal<Texture>("Materials/event/" + pic);
        }

        public void RefreshTexture()
        {
            string pic = string.Empty;
            if (uistate.Count > 0)
            {
                pic = uistate[0];
                uistate.RemoveAt(0);
            }
            else
            {
                // With an empty queue the default prefix is used; for example, prefix "a_" with
                // language "xx" loads "Materials/event/a_xx".
                pic = "pop3_";
            }
            SetLang(pic + LocalFontContainer.Instance.language);
        }

        public override void Refresh()
        {
            TriggerAnimation(ANIMATION_STATE_TRIGGER_SHOW);
        }
    }
}
