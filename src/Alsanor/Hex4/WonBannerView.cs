/*
 * Shows the win banner. It fades the panel in, starts a Spine cheer animation halfway through, and
 * raises onContinue half a second after that animation ends.
 */
namespace Alsanor.Hex4
{
    using System;
    using System.Collections;
    using shaco.Base;
    using UnityEngine;

    public class WonBannerView : WireableView, IWonBannerView
    {
        public Spine.Unity.SkeletonAnimation yeah_ske;
        public UIPanel viewPanel;

        /// <summary>
        /// Subscribers are kept in the private delegate dnh, which FlyBarnnerEnd invokes.
        /// </summary>
        public event Action onContinue
        {
            add
            {
                this.dnh = (Action) Delegate.Combine(this.dnh, value);
            }
            remove
            {
                this.dnh = (Action) Delegate.Remove(this.dnh, value);
            }
        }

        public override void Refresh()
        {
            this.viewPanel.alpha = 0f;
            base.StartCoroutine(this.ShowPanel());
        }

        IEnumerator ShowPanel()
        {
            // After a 0.4 second pause the alpha rises 0.025 per frame, so each of the two fade
            // stages takes about 20 frames.
            yield return new WaitForSeconds(0.4f);

            while (this.viewPanel.alpha < 0.5)
            {
                this.viewPanel.alpha += alphaStep;
                yield return new WaitForEndOfFrame();
            }

            this.yeah_ske.gameObject.SetActive(true);
            // The End handler is added once the panel is half visible; Remove and the handler
            // itself both take it off again, so repeated refreshes do not stack it.
            this.yeah_ske.state.End += OnHandleLastHarrah;

            while (this.viewPanel.alpha < 0.999)
            {
                this.viewPanel.alpha += alphaStep; 
                yield return new WaitForEndOfFrame();
            }

            this.viewPanel.alpha = 1f;
        }

        public override void Remove()
        {
            this.yeah_ske.gameObject.SetActive(false);

            this.yeah_ske.state.End -= OnHandleLastHarrah;
            this.viewPanel.alpha = 0f;
        }

        void OnHandleLastHarrah(Spine.AnimationState state, int trackIndex)
        {
            this.yeah_ske.gameObject.SetActive(false);
            this.yeah_ske.state.End -= OnHandleLastHarrah;

            base.StartCoroutine(DelayInvoke(this.FlyBarnnerEnd, 0.5f));
        }

        public void FlyBarnnerEnd()
        {
            // Expects at least one onContinue subscriber; with none, dnh is null and the call
            // throws.
            this.dnh.Invoke();
        }
        public string titleText { private get; set; }
        private Action dnh;
        private float alphaStep = 0.025f;
    }
}
