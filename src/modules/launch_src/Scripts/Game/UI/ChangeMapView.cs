/*
 * Covers the screen during a map change. StartAnim picks which illustration node to show, grows
 * the mask panel from a 1×1 rect to 4000×4000 in fixed-update steps, and then raises onFadeInDone.
 * OnDelete waits, shrinks the mask back and raises onFadeOutDone. Both fades share currSize and
 * targetSize, so StartAnim and OnDelete each stop any running coroutine before starting their own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using shaco.Base;

namespace Alsanor.Hex4
{
	public class ChangeMapView : WireableView, IChangeMapView
    {
        public Action onFadeInDone { get; set; }
        public Action onFadeOutDone { get; set; }

        public GameObject[] nodes;
        public UIPanel maskPanel;

		public GameObject defaultNode;

		public GameObject PanelActivityNode;
		public UITexture LoadingBackground;

        private int step = 100;
        private int stepOut = 110;
        private int targetSize = 1;
        private int currSize = 1;

		public void Start()
        {
			ForIPhoneX ();
            maskPanel.SetRect(0, 0, 1, 1);
        }

		private void ForIPhoneX(){
			// Integer division means only screens at least twice as tall as wide are scaled:
			// 2436/1125 gives 2, while 1920/1080 gives 1.
			if (Screen.height / Screen.width >= 2) {
				transform.localScale = new Vector3 (0.88f, 0.88f);
			}
		}
        public void StartAnim(int maxLevel,bool eventNodeVisible,int eventMapID)
        {
			GameObject eventMapNode = null;
			// Every activity child is hidden, and the one whose name parses to the service's event
			// map id is remembered so it can be shown again below.
			for (int i = PanelActivityNode.transform.childCount - 1; i >= 0 ; i--) {
				Transform iTransform = PanelActivityNode.transform.GetChild (i);

				int iNodeMapID = ExtensionString.ToInt (iTransform.name);
				if (iNodeMapID == ModelInstance.Instance.acitivtyConfigService.eventMapId) {

					eventMapNode = iTransform.gameObject;
				}

				iTransform.gameObject.SetActive (false);
			}

            maskPanel.SetRect(0, 0, 1, 1);
			// Below level 3 the default node always shows. Otherwise the event node shows when
			// requested, falling back to the default if no child matched, or else a random entry
			// from nodes.
			if (maxLevel < 3) {

				ShowDefaultNode ();
			} else {
				if (eventNodeVisible) {
					for (int i = 0; i < nodes.Length; i++) {
						nodes[i].SetActive(false);
					}
					if(eventMapNode != null){
						eventMapNode.SetActive (true);
					}else{

						ShowDefaultNode ();
					}
				} else {

					RandomShow ();
				}
			}

            base.StopAllCoroutines();
            base.StartCoroutine(FadeIn());
        }

		void ShowDefaultNode()
		{
			for (int i = 0; i < nodes.Length; i++) {
				nodes[i].SetActive(false);
			}
			defaultNode.SetActive (true);
		}

        public void OnDelete()
        {
            base.StopAllCoroutines();
            // Unity cannot start a coroutine on an inactive object, so an inactive view skips the
            // fade and onFadeOutDone is not raised.
            if (this.gameObject.activeInHierarchy)
            {
                base.StartCoroutine(FadeOut());
            }

		}

		public void updateLoadingBackgound()
		{
			String str = "Backgrounds/Loading/loading_event_" + ModelInstance.Instance.acitivtyConfigService.eventMapId;
			LoadingBackground.mainTexture = shaco.ResourcesEx.LoadResourcesOrLocal<Texture2D>(str);

			for (int i = 0; i < nodes.Length; i++) {
				nodes[i].SetActive(false);
			}
		}
			
        IEnumerator FadeIn()
        {
            targetSize = 4000;
            currSize = 1;

			// Stepping by 100 from 1 gives 1, 101, … 3901, then a clamp to 4000, so the fade takes
			// 40 fixed updates.
			while (targetSize > currSize) {
                currSize = Mathf.Min(targetSize, currSize + step);
                maskPanel.SetRect(0, 0, currSize, currSize);
                yield return new WaitForFixedUpdate();
            }

            if (onFadeInDone != null)
                onFadeInDone();
        }

		

        IEnumerator FadeOut()
        {

            yield return new WaitForSeconds(0.6f);
            targetSize = 1;
            currSize = 4000;
            // After the 0.6 s pause, stepping by 110 from 4000 reaches 40 after 36 steps and
            // clamps to 1 on the 37th.
            while (targetSize < currSize)
            {
                currSize = Mathf.Max(targetSize, currSize - stepOut);
                maskPanel.SetRect(0, 0, currSize, currSize);
                yield return new WaitForFixedUpdate();				
            }
			if (onFadeOutDone != null)
                onFadeOutDone();
        }

        private void SetNodeIndex(int index)
        {
            if (nodes == null || nodes.Length == 0) { return; }

            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i].SetActive(i == index);
            }
        }

        private void RandomShow()
        {
            if (nodes == null || nodes.Length == 0) { return; }

            // The upper bound is exclusive, so index runs from 0 to Length-1 and exactly one node
            // stays active.
            int index = UnityEngine.Random.Range(0, nodes.Length);
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i].SetActive(i == index);
            }
        }
    }
}
