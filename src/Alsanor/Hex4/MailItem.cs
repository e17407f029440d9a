using UnityEngine;
namespace Alsanor.Hex4
{
    using System;
    /// <summary>
    /// Displays one mail row. Init copies the ids and time from MailData, shows the button set for
    /// the mail type, then shows either the reward icon (an atlas sprite, or a texture loaded by
    /// name) or the sender's picture (a cached image, or else a local avatar sprite), and fills the
    /// date, name and description labels. Clear resets the stored fields so the row can be reused.
    /// CountDown lowers time by one per call and hands the row to target.TiemOut once it reaches
    /// zero.
    /// </summary>
    public class MailItem : MonoBehaviour
    {

        public GameObject receiveHeartBtn;
        public GameObject sendHeartBtn;
        public UILabel time_label;

        public UILabel name_label;

        public UILabel desc_label;

        public MailView target;

        public UI2DSprite fb_picture;

        public UISprite localPicture;

        public UISprite rewardPic;

        public UITexture rewardTexture;

        //Reward Node
        public GameObject rewardNode;

        //Friend Node
        public GameObject friendAddBtn;

        [HideInInspector]
        public string mid;
        [HideInInspector]
        public string uid;
        [HideInInspector]
        public int time;
        [HideInInspector]
        public MailData mailData;

        public void Clear()
        {
            this.mailData = null;
            this.time = 0;
            this.uid = string.Empty;
            this.mid = string.Empty;
        }


        /// <summary>
        /// All four nodes are hidden first so a reused row keeps no state from its last type; an
        /// unrecognised type leaves every node hidden.
        /// </summary>
        void SetBtnState(string type)
        {
            //Reset Node
            receiveHeartBtn.SetActive(false);
            sendHeartBtn.SetActive(false);
            rewardNode.SetActive(false);
            friendAddBtn.SetActive(false);

            if (type == "ask_heart")
            {
                sendHeartBtn.SetActive(true);
            }
            else if (type == "heart")
            {
                receiveHeartBtn.SetActive(true);
            }
            else if(type == "reward")
            {
                rewardNode.SetActive(true);
            }else if(type == "friend") {
                friendAddBtn.SetActive(true);
            }
        }
        
        public void Init(MailData data, IImageCachingService imageCache, IUser user)
        {
            mailData = data;
            mid = data.mid;
            time = data.time;
            uid = data.sender;
            SetBtnState(data.type);

            UnityEngine.Sprite fbSprite;

            if (data.reward != null)
            {
                //是Reward的邮件
                fb_picture.sprite2D = null;
                // A reward mail hides both sender pictures and shows only the reward.
                localPicture.spriteName = string.Empty;
                rewardPic.spriteName = data.reward.icon;
                  // If the reward atlas has the icon, the sprite is used and any texture is
                  // cleared. Otherwise the sprite name is cleared and a texture is loaded from
                  // "mail_texture/<icon>", so only one of the two shows.
                  if (HasSprite(data.reward.icon))
                  {
                      //It has the sprite
                      rewardTexture.mainTexture = null;
                  }
                  else
                  {
                      rewardPic.spriteName = string.Empty;
                      rewardTexture.mainTexture = shaco.ResourcesEx.LoadResourcesOrLocal<Texture>("mail_texture/" + data.reward.icon);
                  }
            }
            else
            {
                rewardTexture.mainTexture = null;
                rewardPic.spriteName = string.Empty;
                // The cache key is "fb" followed by the sender id.
                fbSprite = imageCache.GetImage("fb" + data.sender);

                if (fbSprite != null)
                {
                    fb_picture.sprite2D =fbSprite;
                    localPicture.spriteName = string.Empty;
                }
                else
                {
                    fb_picture.sprite2D = null;

                    // With no cached image and an empty avatar, localPicture keeps whatever sprite
                    // name it had before.
                    if(!string.IsNullOrEmpty(data.avatar))
                        localPicture.spriteName = data.avatar ;
                }

            }
            int time_left = time;

            // time is read as Unix seconds and shown through DateTimeUtil.GetDateString.
            DateTime dt = DateTimeUtil.DateTimeFromUnixTimestampSeconds(time_left);
            time_label.text = DateTimeUtil.GetDateString(dt);
            name_label.text = data.showName;
            desc_label.text = data.desc;
        }

        /// <summary>
        /// Reads rewardPic.atlas without a null check, so an atlas must be assigned.
        /// </summary>
        private bool HasSprite(string spriteName)
        {
            var atlas = rewardPic.atlas;
            var spriteData = atlas.GetSprite(spriteName);
            bool hasItMan = (spriteData != null);
            return hasItMan;
        }

        /// <summary>
        /// Example: time 1 becomes 0, which cancels the invokes and calls TiemOut; time already 0
        /// or less at entry does the same without decrementing. CancelInvoke stops every Invoke
        /// scheduled on this component.
        /// </summary>
        void CountDown()
        {
            if (time <= 0)
            {
                CancelInvoke();
                target.TiemOut(this);
            }
            else
            {
                time = time - 1;
                if (time<= 0)
                {
                    CancelInvoke();
                    target.TiemOut(this);
                }
            }
        }
        
    }
}
