/*
 * Banner view for level objectives. It shows objective icons from a progress list, shows the bonus
 * item by rarity, and turns button presses and its own removal into events for the mediator.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Alsanor.Hex4
{
    public class ObjectivesBannerView : WireableView, IObjectivesView, IObjectivesBannerView
    {
        public ObjectiveCollectionView objectiveIconsRoot;
        public UISprite bonusIcon;
        public UISprite bonusBG;
        public UISprite bonusRare;
        public UILabel bonusLabel;

        public event Action onContinue;
        public event Action onHidden;
        public event Action onClick;
        public string objectivesDescriptionText {private get; set;}
        public IList<ObjectiveProgress> progress {private get; set;}

        #region UI Functions
        public override void Refresh()
        {
            objectiveIconsRoot.InitIcons(progress, false);
        }

        public void OnContinue()
        {
            // No null check: a mediator must have subscribed before the button is pressed, or the
            // call throws.
            onContinue();
        }

        public void HandleClick()
        {
            onClick();
        }

        public override void Remove()
        {
            // Removal is reported only through onHidden; the mediator starts the game from that
            // event.
            onHidden();
        }

		public void SetBonusItem(string iconName, string itemName, int rare)
		{
			// Rarity 0 switches off the label's parent object and leaves the sprites as they were.
			if(rare == 0)
			{
				bonusLabel.transform.parent.gameObject.SetActive(false);
				return;
			}
			else
			{
				bonusLabel.transform.parent.gameObject.SetActive(true);
			}
			bonusIcon.spriteName = iconName;
			bonusLabel.text = itemName;
			// Rarity picks the sprite names, e.g. rare 3 gives "rare_3" and "rare_3B".
			bonusRare.spriteName = "rare_"+rare;
			bonusBG.spriteName = "rare_"+rare+"B";
			// The icon group sits half the label width plus 15 to the right; width uses integer
			// division, so a width of 101 gives x = 50 + 15 = 65.
			bonusIcon.transform.parent.localPosition = new Vector3(bonusLabel.width/2 + 15, 0);
		}

        #endregion
    }
}
