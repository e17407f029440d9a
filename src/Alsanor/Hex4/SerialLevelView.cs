/*
 * Dialog for a series of levels. Refresh shows the cover texture, marks progress on a row of level
 * markers, and picks localized texts and buttons depending on whether the whole series has been
 * cleared. The start and cancel clicks raise their events after 0.2 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Alsanor.Hex4 {
	public class SerialLevelView : WireableView, ISerialLevelView {

		public UILabel lblDescription;
		public UITexture cover2D;

		public GameObject btnStart;
		public GameObject btnConfirm;
		public UILabel subTitleLabel;

		public List<GameObject> levelObjs = new List<GameObject>();

		public IList<ObjectiveProgress> progress {
			get;
			set;
		}
		
		public string descriptionText {
			get;
			set;
		}
		public Texture coverTex {
			get;
			set;
		}
		
		public int levelIndex {
			get;
			set;
		}

		public bool isAllClear {
			get;
			set;
		}

		public event Action onStart;
		public event Action onCancel;
		
		public void Refresh() {
			if (coverTex != null) {
				cover2D.mainTexture = coverTex;
			}
			
			// Markers before levelIndex show as done, the marker at levelIndex as the current
			// level, and later markers as pending. With levelIndex 2 and five markers, 0 and 1 are
			// done, 2 is current, and 3 and 4 are pending.
			for (int i = 0; i < levelObjs.Count; ++i) {

				if (i < levelIndex) {
					levelObjs[i].GetComponent<UISprite>().spriteName = "mini_level_bg_1";
				} else if (i == levelIndex) {
					levelObjs[i].GetComponent<UISprite>().spriteName = "serial_level_point";
				} else {
					levelObjs[i].GetComponent<UISprite>().spriteName = "mini_level_bg_2";
				}
			}

			// isAllClear selects the second set of text keys and shows the confirm button instead
			// of the start button.
			lblDescription.text = ModelInstance.Instance.localizationService.GetText (isAllClear?"Repeat_challenge_tip2":"Repeat_challenge_tip1");
			subTitleLabel.text = ModelInstance.Instance.localizationService.GetText(isAllClear?"Repeat_challenge_title2":"Repeat_challenge_title");

			btnStart.SetActive (!isAllClear);
			btnConfirm.SetActive (isAllClear);
		}

		public void OnStartClick() {
			// These handlers call no LockUI first, so repeated clicks each schedule their own
			// event.
			if (onStart != null) {
				StartCoroutine(DelayInvoke(onStart, 0.2f));
			}
		}
		
		public void OnCancel() {
			if (onCancel != null) {
				StartCoroutine(DelayInvoke(onCancel, 0.2f));			
			}
		}

		public void HideWhenLoading() {

		}

		public void ShowAfterLoading() {

		}

		public void UnlockUI() {

		}
	}
}
