/*
 * Fills one leaderboard row from a FriendData record: name, stars, rank label or a crown for ranks
 * 1 to 3, avatar sprite, banner texture, and which buttons appear. The local player's row shows
 * the receive-heart state, Facebook mark and banner settings button. Other rows show a delete
 * button or a Facebook mark depending on login and fb_id. PlayFriendPointAni and RefreshCD handle
 * the send-heart button and its countdown, which RefreshCD updates every 30 seconds until the
 * cooldown is over.
 */
using UnityEngine;
using System;
using System.Collections;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class RankItemView : Alsanor.Strange.Mediators.MediatableView, IRankItemView
    {
        public UILabel UserName;
        public UILabel StarNum;
        public UILabel Rank;
        public UISprite pictureFrame;
        public UISprite crown1;
        public UISprite crown2;
        public UISprite crown3;
        public UISprite yes_receive;
        public UISprite not_receive;
        public UISprite fb_sprite;
        public UI2DSprite	picture;
        public UISprite		localPicture;
		public UITexture	bannerSprite;
        public GameObject receive_heart_btn;
        public GameObject send_heart_btn;
        public UILabel send_heart_cd;
        public GameObject delete_btn;
        public GameObject selfSprite;
        public GameObject	BannerSettingButton;

        [HideInInspector]
        public FriendData data { get; set; }
        [HideInInspector]
        public IUser user { get; set; }
        public Animation friendPointAni;
        
        private bool isLoginFacebook ;

        public void Init(FriendData data, IImageCachingService imageCache, IUser user, bool isLoginFacebook, string send_cd_time, int send_interval)
        {
            
            this.data = data;
            this.user = user;
            // The row's GameObject is named after its rank, e.g. "3".
            this.name = data.rank.ToString();
            this.isLoginFacebook = isLoginFacebook;
            UserName.text = data.name;
            StarNum.text = data.stars.ToString();
            Rank.text = data.rank.ToString ();
            // The numeric rank shows only above 3; ranks 1 to 3 show their crown instead.
            Rank.transform.parent.gameObject.SetActive (data.rank > 3);
            if(data.rank == 1)
            {
                crown1.gameObject.SetActive(true);
            }
            else
            {
                crown1.gameObject.SetActive(false);
            }
            if(data.rank == 2)
            {
                crown2.gameObject.SetActive(true);
            }
            else
            {
                crown2.gameObject.SetActive(false);
            }
            if(data.rank == 3)
            {
                crown3.gameObject.SetActive(true);
            }
            else
            {
                crown3.gameObject.SetActive(false);
            }
            if(data.is_local)
            {
                receive_heart_btn.gameObject.SetActive(true);
                // Only the value 1 shows the received sprite; every other value shows the
                // not-received one.
                yes_receive.gameObject.SetActive(this.user.recieve_heart == 1);
                not_receive.gameObject.SetActive(!(this.user.recieve_heart == 1));
                delete_btn.gameObject.SetActive(false);
                if(string.IsNullOrEmpty(data.fb_id))
                {
                    fb_sprite.gameObject.SetActive(false);
                }
                else
                {
                    fb_sprite.gameObject.SetActive(true);
                }
                selfSprite.SetActive(true);
				BannerSettingButton.SetActive(true);
            }
            else
            {
                receive_heart_btn.gameObject.SetActive(false);
                // When not logged in to Facebook, every other row gets a delete button. When
                // logged in, only rows without an fb_id get it, and Facebook friends show the mark
                // instead.
                if(this.isLoginFacebook)
                {
                    if(string.IsNullOrEmpty(data.fb_id))
                    {
                        delete_btn.gameObject.SetActive(true);
                        fb_sprite.gameObject.SetActive(false);
                    }
                    else
                    {
                        delete_btn.gameObject.SetActive(false);
                        fb_sprite.gameObject.SetActive(true);
                    }
                }
                else
                {
                    delete_btn.gameObject.SetActive(true);
                    fb_sprite.gameObject.SetActive(false);
                }
                selfSprite.SetActive(false);
				BannerSettingButton.SetActive(false);
            }
            string avatarName = data.avatar.ToString();
            // An avatar id missing from the atlas falls back to sprite "1"; without an atlas the
            // id is used as it is.
            if (localPicture.atlas != null) {
                UISpriteData spriteData = localPicture.atlas.GetSprite(avatarName);
                if (spriteData == null) {
                    avatarName = "1";
                }
            }
            localPicture.spriteName = avatarName;

            picture.sprite2D = null;

			// A null banner loads banner "0" from RankBanner/.
			var bannerName = data.banner != null?data.banner.ToString():"0";
			bannerSprite.mainTexture = shaco.ResourcesEx.LoadResourcesOrLocal<Texture2D>("RankBanner/" + bannerName);
        }
        public void PlayFriendPointAni(int send_interval)
        {
            send_heart_btn.gameObject.SetActive(false);
            friendPointAni.Play();
            StartCoroutine(DelayShowCD(send_interval));
        }
        /// <summary>
        /// Starts the countdown from a send one minute in the past, so with a 4 hour interval the
        /// label first reads about 3:59.
        /// </summary>
        IEnumerator DelayShowCD(int send_interval)
        {
            yield return new WaitForSeconds(0.4f);
            var now = DateTime.Now.AddMinutes(-1);
            StartCoroutine(RefreshCD(now, send_interval));
        }
        /// <summary>
        /// send_interval is in hours. The label shows the Hours and Minutes parts of the time left,
        /// so 1 h 5 min reads "1:05". While the cooldown runs, each pass starts a new pass after 30
        /// seconds, so the send button returns within 30 seconds of the end. The local row never
        /// shows the button or the countdown.
        /// </summary>
        public IEnumerator RefreshCD(DateTime lastSendTime, int send_interval)
        {
            if(this.data.is_local)
            {
                send_heart_btn.gameObject.SetActive(false);
                send_heart_cd.gameObject.SetActive(false);
            }
            else
            {
                DateTime now = DateTime.Now;
                DateTime nextRefresTime = lastSendTime.AddHours(send_interval);
                TimeSpan timeSpan = now.Subtract(nextRefresTime);
                if(timeSpan.TotalMinutes >= 0)
                {
                    send_heart_btn.gameObject.SetActive(true);
                    send_heart_cd.gameObject.SetActive(false);
                }
                else
                {
                    send_heart_btn.gameObject.SetActive(false);
                    send_heart_cd.gameObject.SetActive(true);
                    timeSpan = nextRefresTime.Subtract(now);
                    send_heart_cd.text = timeSpan.Hours + ":" + timeSpan.Minutes.ToString("00");
                    yield return new WaitForSeconds(30f);
                    StartCoroutine(RefreshCD(lastSendTime, send_interval));
                }   
            }
            yield break;
        }

    }
}
