/*
 * Shows a start screen with one randomly chosen node, or the default node when maxLevel is below
 * 3. It reveals or hides the screen by growing or shrinking the mask panel's clip rect in fixed
 * steps per physics tick. StartAnim and OnDelete each stop running coroutines first, so a fade in
 * and a fade out never overlap. Completion is reported through onFadeInDone and onFadeOutDone.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4 {
	public class StartView : WireableView, IStartView {

		public GameObject[] nodes;
		public UIPanel maskPanel;
		public GameObject defaultNode;
		private int step = 100;
		private int stepOut = 110;
		private int targetSize = 1;
		private int currSize = 1;

		public System.Action onFadeInDone 		{ get; set; }
    	public System.Action onFadeOutDone 	{ get; set; }

		public void Start() {
			ForIPhoneX();
			maskPanel.SetRect(0f, 0f, 1f, 1f);
		}

		/// <summary>
		/// Scales the view to 0.88 on screens at least twice as tall as they are wide; e.g.
		/// 2436x1125 gives a ratio of about 2.17, so it is scaled.
		/// </summary>
		void ForIPhoneX()
		{
			if ((float)Screen.height / (float)Screen.width >= 2f)
			{
				float num = 0.88f;
				transform.localScale = new Vector3(num, num);
			}
		}

		public void StartAnim(int maxLevel) {
			maskPanel.SetRect(0f, 0f, 1f, 1f);
			if(maxLevel < 3) {
				ShowDefaultNode();
			} else {
				RandomShow();
			}
			StopAllCoroutines();
			StartCoroutine(FadeIn());
		}

		void ShowDefaultNode() {
			for(int i = 0; i < nodes.Length; i++) {
				nodes[i].SetActive(false);
			}
			defaultNode.SetActive(true);
		}

		/// <summary>
		/// Fades out only while the object is active in the hierarchy, because a coroutine cannot
		/// start on an inactive one; in that case onFadeOutDone is not called.
		/// </summary>
		public void OnDelete() {
			StopAllCoroutines();
			if(gameObject.activeInHierarchy) {
				StartCoroutine(FadeOut());
			}
		}

		/// <summary>
		/// Grows the rect from 1 toward 4000 by 100 per fixed update, with Min keeping the last
		/// step from passing the target. That takes 40 steps: after 39 steps the size is 3901, and
		/// the 40th lands on 4000.
		/// </summary>
		private IEnumerator FadeIn() {
			targetSize = 4000;
			currSize = 1;
			while(targetSize > currSize) {
				currSize = Mathf.Min(targetSize, currSize + step);
				maskPanel.SetRect(0f, 0f, currSize, currSize);
				yield return new WaitForFixedUpdate();
			}

	        if(onFadeInDone != null)
	        {
	            onFadeInDone();
	        }
		}

		/// <summary>
		/// After 0.6 s, shrinks the rect from 4000 toward 1 by 110 per fixed update, with Max
		/// clamping the last step. That takes 37 steps: after 36 steps the size is 40, and the 37th
		/// reaches 1.
		/// </summary>
		private IEnumerator FadeOut() {
			yield return new WaitForSeconds(0.6f);

			targetSize = 1;
			currSize = 4000;
			while(targetSize < currSize) {
				currSize = Mathf.Max(targetSize, currSize - stepOut);
				maskPanel.SetRect(0f, 0f, currSize, currSize);
				yield return new WaitForFixedUpdate();
			}

	        if(onFadeOutDone != null)
	        {
	            onFadeOutDone();
	        }
		}

		void RandomShow() {
			if(nodes == null || nodes.Length == 0) return;
			var randomIndex = Random.Range(0, nodes.Length);
			for(int i = 0; i < nodes.Length; i++) {
				nodes[i].SetActive(i == randomIndex);
			}
		}
	}
}
