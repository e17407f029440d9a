/*
 * Shows the out-of-moves offer: a title, objective icons, a price with an optional discount, and a
 * Spine "continue" animation. It turns button presses into the onBuyMoves, onContinue and
 * onResumeGame events. Refresh creates the animation and must run before Restart, which replays
 * it, and Remove destroys it. Buy and continue lock the UI first and raise their event after a 0.2
 * second delay, so the lock covers the wait.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
	public class ExtraMovesView : WireableView, IExtraMovesView {
		public UILabel titleLabel;
		public UILabel priceLabel;
		public UILabel priceDisLabel;
		public UILabel originLabel;
		public UILabel discountLabel;
		public ObjectiveCollectionView objectiveIconContainer;
        public GameObject discountNode;
		public float boostIconOffset = 0;
		public event Action onBuyMoves;
		public event Action onContinue;
        public event Action onResumeGame;
		public string objectiveLabelFormat { private get; set; }

		public string titleText { get; set; }

		Spine.Unity.SkeletonAnimation continueAni = null;
		public Transform animContainer;

		/// <summary>
		/// Destroys the animation made by Refresh and clears the field, so PlayFailAnimation and a
		/// later Refresh do not see a stale instance.
		/// </summary>
		public override void Remove(){
			if (continueAni != null) {
				Destroy (continueAni.gameObject);
				continueAni = null;
			}
		}
		public void OnEsc() {
			OnContinue ();
		}
		public override void Refresh(){
			titleLabel.text = titleText;
			GameObject go = PrefabAssetPath.GetInstance ("Prefabs/UI/Spine_Prefab/continue",animContainer);
			go.SetActive (true);
			continueAni = go.GetComponent<Spine.Unity.SkeletonAnimation> ();
			// The animation is held at time scale 0 on "down" until PlayFailAnimation releases it
			// one second later. That method is called by its name as a string, so renaming it
			// breaks the Invoke.
			continueAni.timeScale = 0;
			continueAni.state.SetAnimation (0, "down", false);
			Invoke ("PlayFailAnimation", 1f);
		}
		void PlayFailAnimation()
		{
			if (continueAni != null) {
				continueAni.timeScale = 1.0f;
				// Queues the repeating "loop" on the same track after "down", with a 1.4 second
				// delay.
				continueAni.state.AddAnimation (0, "loop", true, 1.4f);
			}
		}
		public void Init(IList<ObjectiveProgress> progress) {
			objectiveIconContainer.InitIcons(progress, false);
		}

		private void SetStars(UIWidget stars, float offset) {
			var starPos = stars.transform.localPosition;
			starPos.x = offset;
			stars.transform.localPosition = starPos;
		}

		public void SetPriceAndMoves(int price, int moves, bool isDiscount, string originPriceStr, string discountStr) {

			// A price of 0 shows "Free" and leaves the second price, original price and discount
			// labels as earlier calls left them.
			if (price == 0) {
				priceLabel.text = "Free";
			} else {
				priceLabel.text = price.ToString();
				priceDisLabel.text = price.ToString();
				originLabel.text = originPriceStr;
				discountLabel.text = discountStr;
			}
			discountNode.SetActive (isDiscount);
		}

		public void OnBuyMoves() {
			if (onBuyMoves != null) {
				NGUIMask.CurrentInstance.LockUI (1f);
				StartCoroutine (DelayInvoke(onBuyMoves, 0.2f));
			}
		}

		public void OnContinue() {
			// A coroutine cannot start on an inactive object, so a hidden view ignores the call.
			if (onContinue != null && gameObject.activeInHierarchy) {
				NGUIMask.CurrentInstance.LockUI (2f);
				StartCoroutine (DelayInvoke (onContinue, 0.2f));
			}
		}

        public void Restart()
        {
            // The 2.5 second lock covers the 0.5 second wait here plus the 1.5 second wait in
            // DelayResumeGame, 2 seconds in all before onResumeGame fires.
            NGUIMask.CurrentInstance.LockUI (2.5f);
            Invoke ("DelayRestart", 0.5f);
        }

        private void DelayRestart()
        {
            // Uses the animation created by Refresh, so Refresh has to have run first.
            continueAni.state.SetAnimation(0, "retry", false);
            StartCoroutine(DelayResumeGame());
        }

        private IEnumerator DelayResumeGame()
        {
            yield return new WaitForSeconds(1.5f);
            onResumeGame();
        }

		void OnDestroy() {
			ResourcesReloadManager.RemoveAllGafMovies (this.gameObject);
		}
	}
}
