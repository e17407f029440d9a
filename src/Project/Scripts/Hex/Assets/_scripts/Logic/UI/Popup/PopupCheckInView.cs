/*
 * Drives the check-in reward popup: a controller fills one frame per configured reward, marks the
 * days already claimed, starts the animation on the newest one, and writes the campaign date
 * range. The close button stays hidden from Awake until SetCloseEnable is called, and a click then
 * raises onClose after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using shaco.Base;
namespace Alsanor.Hex4
{
	public class PopupCheckInView : WireableView, IPopupCheckInView
	{	
        public CheckInFrame[] frameList;
        public GameObject closeGO;
        public UILabel timeLimit;

        public event Action onClose;

        void Awake() {
            closeGO.SetActive(false);
        }

        void Start () {

		}
        
        /// <summary>
        /// Closes the clicked.
        /// </summary>
        public void CloseClicked ()
        {
			if (onClose != null) {
				// Runs only when someone has subscribed, and the event goes to the inherited
				// DelayInvoke coroutine with 0.2 instead of being raised directly.
				StartCoroutine(DelayInvoke(onClose, 0.2f));
			}

        }

        public void SetTimeLimit(DateTime start_time, DateTime over_time) {
            // Month and day are not zero-padded, so single-digit values print as one digit.
            timeLimit.text = string.Format("{0}-{1}", start_time.ToString("yyyy/M/d"), over_time.ToString("yyyy/M/d"));
        }

        public void SetAwardConfig(IList<ILoginConfig> list, IRewardDic dic, int checkInCount) {
            if(list == null) {
                return;
            }
            // Assumes frameList has at least list.Count frames and that dic is set; any extra
            // frames are left as they were.
            for(int i = 0; i < list.Count; i++) {
                var reward = dic.GetItemByID(list[i].rewardID);

                frameList[i].iconSprite.spriteName = reward.icon;
                frameList[i].numLabel.text = "X" + reward.num.ToString();
                // With checkInCount 3, frames 0 to 2 show the claimed overlay and all later frames
                // hide it.
                if (i < checkInCount) {
                    frameList[i].frontSprite.gameObject.SetActive(true);
                    frameList[i].clearAnimSprite.gameObject.SetActive(true);
                } else {
                    frameList[i].frontSprite.gameObject.SetActive(false);
                    frameList[i].clearAnimSprite.gameObject.SetActive(false);
                }
            }
        }
        public void SetCurrentClear(int checkInCount) {
            try {
                // With checkInCount 3 this starts the animator on frame 2. A count of 0, a count
                // past the array, or a frame without an Animator throws, and the catch turns that
                // into a no-op.
                frameList[checkInCount - 1].GetComponent<Animator>().enabled = true;
            } catch (Exception){
                
            }
        }
        public void SetCloseEnable() {
            closeGO.SetActive(true);
        }
    }
}
