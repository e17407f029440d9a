/*
 * Shows one friend row in a friend-picking list and tracks whether that friend can be asked again.
 * Init fills the name and the avatar sprite from a FriendData. The Selected property switches the
 * on/off objects and reports each change through onSelectOff, keyed by friendData.uid. The
 * RefreshCD coroutine compares the last send time plus an interval in hours with the clock: it
 * either enables request_btn and clears the selection, or disables the button and shows the
 * remaining time, checking again every 30 seconds.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Alsanor.Hex4 {

    public class MFSFriendView : MonoBehaviour {


    	public GameObject on;
    	public GameObject off;

        public event Action<string, bool> onSelected = delegate { };
        /// <summary>
        /// Set to null in OnDisable, so a list that subscribes must subscribe again after the row
        /// is disabled and re-enabled.
        /// </summary>
        public event Action<string, bool> onSelectOff;

    	public UI2DSprite fbHead;
    	public UISprite localHead;
        public UILabel nameLabel;


        public UILabel cd_time;
        public GameObject spot_on;
        public GameObject spot_off;
        public UIButton request_btn;


        public FriendData friendData { set; get; }
      
        public string id = string.Empty;

        void Awake()
        {
            ResetValues();
        }

        void OnDisable()
        {
            onSelectOff = null;
        }

        private bool _selected = false;
        /// <summary>
        /// The setter does nothing, not even store the value, unless request_btn.isEnabled. When it
        /// does apply, it invokes onSelectOff with friendData.uid, so Init must have run first.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if(request_btn.isEnabled)
                {
                    on.SetActive(value);
                    off.SetActive(!value);
                    _selected = value;
                    if (onSelectOff != null)
                        onSelectOff(friendData.uid, _selected);
                }
            }
        }

        public void Init(FriendData data)
        {
            friendData = data;
            nameLabel.text = data.name;
            // Prefers fb_id and falls back to uid when fb_id is null or empty.
            id = string.IsNullOrEmpty(data.fb_id) ? data.uid : data.fb_id;
            string resName = data.avatar.ToString();
            // When the atlas has no sprite named after the avatar number, the sprite "1" is used
            // instead; with no atlas the name is used unchecked.
            if(localHead.atlas != null)
            {
                var spriteData = localHead.atlas.GetSprite(resName);
                if(spriteData == null)
                {
                    resName = "1";
                }
            }

            localHead.spriteName = resName;
            
            // Only the local sprite is set here; the other picture is cleared so that an earlier
            // friend's image does not remain on a reused row.
            fbHead.sprite2D = null;
        }

        public void OnItemSelected()
        {
            DefaultButton.audioService.Play(AudioId.NeutralButtonReal, true);
            Selected = !Selected;
        }

        private void ResetValues()
        {
            id = string.Empty;
        }

        /// <summary>
        /// Next allowed time is lastSendTime plus send_interval hours. Example: last send 10:00
        /// with an interval of 4 gives 14:00. A check at 12:30 takes the waiting branch and shows
        /// "1:30"; a check at 14:05 takes the first branch.
        /// </summary>
        public IEnumerator RefreshCD(DateTime lastSendTime, int send_interval)
        {
            DateTime now = DateTime.Now;
            DateTime nextRefresTime = lastSendTime.AddHours(send_interval);
            TimeSpan timeSpan = now - nextRefresTime;
            //过了还要给
            if (timeSpan.TotalMinutes >= 0)
            {
                // Ready state: both spots are reset, the button is enabled and Selected = false
                // clears any selection, which also notifies onSelectOff.
                spot_on.gameObject.SetActive(false);
                spot_off.gameObject.SetActive(true);
                request_btn.enabled = true;
                cd_time.text = string.Empty;
                Selected = false;
            } else if (DateTimeUtil.IsNextDay(lastSendTime, DateTime.Now)) {
                //已经是第二天了
                spot_on.gameObject.SetActive(false);
                // This branch runs when the interval has not passed but DateTimeUtil.IsNextDay
                // reports a new day since lastSendTime; it sets the same ready state as the first
                // branch.
                spot_off.gameObject.SetActive(true);
                request_btn.enabled = true;
                cd_time.text = string.Empty;
                Selected = false;
            } else {
                //还没到时间
                spot_on.gameObject.SetActive(false);
                // Waiting state: the button is disabled, and from then on the Selected setter
                // ignores clicks.
                spot_off.gameObject.SetActive(false);
                request_btn.enabled = false;

                timeSpan = nextRefresTime - now;
                // timeSpan.Hours is only the hours part of the span, so a wait of 25 hours would
                // show "1:00"; minutes are padded to two digits.
                cd_time.text = timeSpan.Hours.ToString() + ":" + timeSpan.Minutes.ToString("00");
                // After 30 seconds a new coroutine is started and this one ends, so the check
                // repeats until a ready branch is reached.
                yield return new WaitForSeconds(30);
                StartCoroutine(RefreshCD(lastSendTime, send_interval));
            }            
            yield break;
        }
    }
}
