/*
 * Keeps two NGUI toggles behaving as an exclusive tab pair: the left tab shows the prefill content
 * and the right tab shows the Facebook container. OnEnable copies the title texts into both the
 * active and inactive labels, subscribes to the toggles and syncs the content; OnDisable
 * unsubscribes. The title properties therefore must be set before the object is enabled. The
 * public methods let callers force a tab or hide both tabs.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class StartScreenTabs : MonoBehaviour
    {
        public UIToggle leftToggle;
        public UIToggle rightToggle;
        public UILabel prechargeLabelActive;
        public UILabel prechargeLabelInactive;
        public UILabel highscoreLabelActive;
        public UILabel highscoreLabelInactive;
        public UIWidget tabBackground;

        public FacebookContainerView fbContainer;
        public CompanionPrefillView prefillContent;

        public string prechargeTitleText { private get; set; }
        public string highscoreTitleText { private get; set; }

        void OnDisable()
        {
            EventDelegate.Remove(leftToggle.onChange, OnLeftToggle);
            EventDelegate.Remove(rightToggle.onChange, OnRightToggle);
        }

        void OnEnable()
        {
            prechargeLabelInactive.text = prechargeLabelActive.text = prechargeTitleText;
            highscoreLabelInactive.text = highscoreLabelActive.text = highscoreTitleText;

            EventDelegate.Add(leftToggle.onChange, OnLeftToggle);
            EventDelegate.Add(rightToggle.onChange, OnRightToggle);

            OnToggleChanged();
        }

        /// <summary>
        /// Only leftToggle's value decides the content, so if both toggles are off the Facebook
        /// container is shown.
        /// </summary>
        void OnToggleChanged()
        {
            if (leftToggle.value)
            {
                NGUITools.SetActive(fbContainer.gameObject, false);
                NGUITools.SetActive(prefillContent.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(fbContainer.gameObject, true);
                NGUITools.SetActive(prefillContent.gameObject, false);
            }

        }

        /// <summary>
        /// When the left tab turns on, its collider is disabled so it cannot be clicked off again,
        /// and the right tab is re-enabled and cleared. OnRightToggle mirrors this.
        /// </summary>
        void OnLeftToggle()
        {
            if (leftToggle.value)
            {
                leftToggle.GetComponent<Collider>().enabled = false;
                rightToggle.GetComponent<Collider>().enabled = true;
                rightToggle.value = false;
            }
            OnToggleChanged();
        }

        void OnRightToggle()
        {
            if (rightToggle.value)
            {
                rightToggle.GetComponent<Collider>().enabled = false;
                leftToggle.GetComponent<Collider>().enabled = true;
                leftToggle.value = false;
            }
            OnToggleChanged();
        }

        /// <summary>
        /// Shows or hides both tabs and resizes the background to match: 538 with tabs, 630
        /// without.
        /// </summary>
        public void SetRechargeTabVisibility(bool visible)
        {
            NGUITools.SetActive(leftToggle.gameObject, visible);
            NGUITools.SetActive(rightToggle.gameObject, visible);
            if(visible) {
            	tabBackground.height = 538;
            } else {
            	tabBackground.height = 630;
            }
        }

        /// <summary>
        /// Sets both values, then calls the handler directly so the colliders and content are
        /// updated as well.
        /// </summary>
        public void SetHighscoreTabActive()
        {
            rightToggle.value = true;
            leftToggle.value = false;
            OnRightToggle();
        }

        public void SetRechargeTabActive()
        {
            rightToggle.value = false;
            leftToggle.value = true;
            OnLeftToggle();
        }
    }
}
