/*
 * Item detail popup. Set fills name and story, loads the icon into the owned or shadow texture,
 * and picks the frame, gacha button and skill panel from ownership, item type and canGacha. It
 * then hands the state to the animator one frame later. OnClose and OnEnable hide the gacha button
 * again, and SetSkill and SetScoreUp fill the skill and score panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Alsanor.Hex4
{
    public class AvatarTip : MonoBehaviour
    {

        public UILabel itemName;
        public UILabel itemDesc;
        public UILabel itemStory;
        public GameObject gotItem;
        public UISprite notGotItem;
        public Animator tipAnimator;
        public GameObject gachaBtn;
        public Vector3[] gachaPos;

		public Transform scoreUp;
		public Transform skillNode;
		public UILabel SLabel;
		public UILabel TLabel;
		public UILabel CLabel;
		public UILabel skillDesc;
		public UISprite skillIcon;
      
        public UITexture itemTexture;
        public UITexture itemTextureShadow;

		private float baseY;


		void Start()
		{
			baseY = itemStory.transform.localPosition.y;
		}

        void OnEnable()
        {
          this.gachaBtn.SetActive(false);
        }

		public void SetSkill(string desc , string icon , bool disable)
		{
			skillDesc.text = desc;
			skillIcon.spriteName = icon;
			// A disabled skill dims its icon to half grey and turns the description light grey; an
			// enabled skill keeps the icon at full colour with a red description.
			float gray = disable ? 0.5f : 1.0f;
			skillIcon.color = new Color(gray,gray,gray);
			 skillDesc.color = !disable ? new Color((255.0f/255.0f), (77.0f/255.0f), (78.0f/255.0f)) : new Color((197.0f/255.0f), (197.0f/255.0f), (197.0f/255.0f));

		}

        public void SetScoreUp(IList<int> scoreUp)
        {
            // Needs at least three values, read in T, S, C order; a shorter list leaves all three
            // labels as they were.
            if (scoreUp.Count < 3) return;
            TLabel.text = "+" + scoreUp[0];
            SLabel.text = "+" + scoreUp[1];
            CLabel.text = "+" + scoreUp[2];
        }

        public void Set( string name , string  desc , string story , string icon , bool isGot ,int state , int type , bool canGacha)
        {
            itemName.text = name;
            itemDesc.text = string.Empty;
            itemStory.text = story;

            if(isGot)
            {
                NGUITools.LoadNGUITexture("AvatarScreenItems/"+icon,itemTexture);
                itemTexture.gameObject.SetActive(true);
                itemTextureShadow.gameObject.SetActive(false);

            }
            else
            {
                NGUITools.LoadNGUITexture("AvatarScreenItems/"+icon,itemTextureShadow);
                itemTexture.gameObject.SetActive(false);
                itemTextureShadow.gameObject.SetActive(true);


            }
            gachaBtn.SetActive(false);
			// The score panel is always hidden here, and the skill panel follows the item type
			// alone, whether the item is owned or not.
			scoreUp.gameObject.SetActive(false);
			skillNode.gameObject.SetActive(type == AvatarItemUnit.TYPE_MINI);
            // Story width resets to 760 on every call and narrows to 550 only when the gacha
            // button is shown beside it.
            itemStory.width = 760;
            if(isGot)    
            {
                // Owned items get the gotItem frame for TYPE_ITEM and the pink frame otherwise;
                // unowned items always get the grey frame.
                if(type == AvatarItemUnit.TYPE_ITEM)
                {
                gotItem.SetActive(true);
                notGotItem.gameObject.SetActive(false);
				}
				else
				{
					gotItem.SetActive(false);
                	notGotItem.gameObject.SetActive(true);
                    notGotItem.spriteName = "frame_pink";
				}
            }
            else
            {
                
                gotItem.SetActive(false);
                notGotItem.gameObject.SetActive(true);
                notGotItem.spriteName = "frame_gray";
                if(type == AvatarItemUnit.TYPE_ITEM && canGacha)
                {
                    itemStory.width = 550;
                    this.gachaBtn.SetActive(true);
                }
				if(type == AvatarItemUnit.TYPE_ITEM)
				{
					scoreUp .gameObject.SetActive(false);
				}
            }

         Resize();

      StartCoroutine(DelayShow(state));
        }

        void Resize()
        {
        }



        IEnumerator DelayShow(int state)
        {
     
            // The animator state is set only after the current frame has finished rendering.
            yield return new WaitForEndOfFrame(); 
            tipAnimator.SetInteger("state",state);
        }

        public void OnClose()
        {
            this.gachaBtn.SetActive(false);
            tipAnimator.SetInteger("state",0);
        }
    }
}
