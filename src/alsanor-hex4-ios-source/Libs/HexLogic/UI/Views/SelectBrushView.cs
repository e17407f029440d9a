/*
 * Builds one clickable brush entry per AddBrush call from a prefab inside a container, and passes
 * clicks and close requests to the mediator through its two events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4 {
	class SelectBrushView : WireableView, ISelectBrushView {
        public GameObject brushPrefab;
        public GameObject brushContainer;
        public event Action onClose;
        public event Action<int> onSelect;

        public void AddBrush(int index, string spriteId) {
            var tmp = (GameObject)GameObject.Instantiate(brushPrefab);
            tmp.transform.SetParent(brushContainer.transform);
            var rectTransform = tmp.GetComponent<RectTransform>();
            tmp.SetActive(true);
            var editorBrush = tmp.GetComponent<EditorBrush>();
            editorBrush.index = index;
            editorBrush.spriteId = spriteId;
            rectTransform.localScale = Vector3.one;
            // This adds the handlers that onSelect holds at this moment. A handler subscribed to
            // onSelect later does not reach brushes that were already created.
            editorBrush.onClick += onSelect;
		}

		public void OnClose() {
			onClose();
		}
	}
}
