/*
 * Drives the widgets of one buff or item slot. It tracks an open or closed state, which shows or
 * hides the icon and count, and a select or unselect background, which swaps the highlight
 * sprites. The toggle methods flip the background through SetBGState. SetBuffInfo is the usual
 * entry point: null data closes the slot, and other data opens it and shows either an owned count
 * or a price with an optional discount. SetBGState ignores calls while the slot is closed, so a
 * slot must be opened before selection changes take effect.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
	public class BuffItemStateController : MonoBehaviour {
		
		public BoxCollider bc;
		public GameObject select_tip;
		public UISprite bg_select;
		public UISprite bg_unselect;
		public GameObject buff_label;
		public UILabel num_label;
		public GameObject buy;
		public UILabel cost;
		public UISprite noBuff;
		public UISprite icon;
		public UISprite priceIcon;
		public UILabel discountCost;
		public GameObject discountNode;
		public GameObject newMark;

		public bool isDiceItem;

		[HideInInspector] public bool isSelected {
			get{
				// Derived from the background state, so it reports true only after
				// SetBGState(Select) has run on an open slot.
				return currentBGState == BuffItemBGState.Select;
			}
		}

		#region state

		public enum BuffOpenState { Open=0, Close=1 }
		BuffOpenState currentOpenState = BuffOpenState.Close;

		public enum BuffItemBGState { Select, UnSelect}
		BuffItemBGState currentBGState = BuffItemBGState.UnSelect;

		//buff item state.
		public enum BuffItemState { Yes, No }
		BuffItemState currentItemState = BuffItemState.No;

		//buff toggle state.
		public enum BuffToggleState { Toggle, UnToggle }
		public BuffToggleState currentToggleState = BuffToggleState.UnToggle;

		#endregion

		public void SetOpenState(BuffOpenState open)
		{
			currentOpenState = open;
			switch (open) {
				case BuffOpenState.Open:
					noBuff.gameObject.SetActive(false);
					num_label.gameObject.SetActive(true);
					icon.gameObject.SetActive(true);
					// The buff label shows only when the slot is not highlighted, matching what
					// SetBGState does for each background.
					buff_label.gameObject.SetActive(!isSelected);
					break;
				case BuffOpenState.Close:
					// Closing resets the item state but leaves currentBGState as it was, so
					// isSelected keeps its previous value.
					currentItemState = BuffItemState.No;
					noBuff.gameObject.SetActive(true);
					num_label.gameObject.SetActive(false);
					icon.gameObject.SetActive(false);
					buff_label.gameObject.SetActive(false);
					bg_select.gameObject.SetActive(false);
                    select_tip.gameObject.SetActive(false);
                    bg_unselect.gameObject.SetActive(false);
					break;	
			}
		}

        public void SetBGState(BuffItemBGState bgState)
        {
            // A closed slot drops the request without recording it, so selecting a closed slot has
            // no effect even after it is reopened.
            if(currentOpenState == BuffOpenState.Close){
                return;
            }
            switch (bgState)
            {
                case BuffItemBGState.Select:
                    bg_select.gameObject.SetActive(true);
                    select_tip.gameObject.SetActive(true);
                    bg_unselect.gameObject.SetActive(false);
                    buff_label.SetActive(false);
                    currentBGState = bgState;
                    break;
                case BuffItemBGState.UnSelect:
                    bg_select.gameObject.SetActive(false);
                    select_tip.gameObject.SetActive(false);
                    bg_unselect.gameObject.SetActive(true);
                    // The early return above means the slot is always Open at this point, so the
                    // label is shown whenever the slot is unselected.
                    buff_label.SetActive(BuffOpenState.Open == currentOpenState);
                    currentBGState = bgState;
                    break;
                default:
                    break;
            }
        }

		public void SetBuffItemState(BuffItemState itemState)
		{
			switch (itemState) {
				case BuffItemState.Yes:
					currentItemState = itemState;
					break;
				case BuffItemState.No:
					currentItemState = itemState;
					break;
			}
		}

		public void SetBuffToggle(BuffToggleState toggleState)
		{
			switch (toggleState) {
				case BuffToggleState.Toggle:
					// The toggle state is stored even if SetBGState returns early on a closed
					// slot, so the toggle and the background can disagree for closed slots.
					currentToggleState = toggleState;
					SetBGState(BuffItemBGState.Select);
					break;
				case BuffToggleState.UnToggle:
					currentToggleState = toggleState;
					SetBGState(BuffItemBGState.UnSelect);
					break;
			}
		}

		public void SetBuffToggle()
		{
			// Any state other than Toggle counts as untoggled, so the first call on a fresh slot
			// selects it.
			if (currentToggleState == BuffToggleState.Toggle) {
				SetBuffToggle (BuffToggleState.UnToggle);
			} else {
				SetBuffToggle (BuffToggleState.Toggle);
			}
		}

        [HideInInspector] public Custem_Level_Item itemData;

        public void SetBuffInfo(Custem_Level_Item buffData, bool isNew=false)
        {
			// The discount widgets are hidden first, so a reused slot does not keep the discount
			// display from its previous data; both references are optional.
			if (discountCost != null) {
				discountCost.gameObject.SetActive(false);
			}

			if(discountNode != null){
				discountNode.SetActive(false);
			}


            itemData = buffData;
            if (buffData == null)
            {
                SetOpenState(BuffOpenState.Close);
				if (newMark != null) {
					newMark.SetActive (false);
				}
            }
            else{
                SetOpenState(BuffOpenState.Open);
                // A positive count means the item is owned: the buy button is hidden and num 3
                // shows as "x3" with no price.
                if (buffData.num > 0)
                {
                    icon.spriteName = buffData.item_icon;
                    currentItemState = BuffItemState.Yes;
                    buy.gameObject.SetActive(false);
                    num_label.text = "x"+buffData.num.ToString();
                    cost.text = string.Empty;
                }
                else
                {
					// costtype 1 picks one currency sprite and every other value picks the other.
					if (buffData.costtype == 1) {
						priceIcon.spriteName = "hud_d_icon";
					} else {
						priceIcon.spriteName = "hud_c_icon";
					}
                    currentItemState = BuffItemState.No;
                    icon.spriteName = buffData.item_icon;
                    this.num_label.text = string.Empty;
                    buy.gameObject.SetActive(true);
                    // A cost of 0 is shown as the text "Free" instead of the number.
                    if(buffData.item_cost == 0)
                    {
                        cost.text = "Free";
                    }
                    else
                    {
                        cost.text = buffData.item_cost.ToString();
                    }

					if (null != discountCost) {
						// The discount badge appears only for discounted, non-free items; a rate
						// of 20 shows "20%OFF". The text is still set for free items but stays
						// hidden.
						this.discountCost.gameObject.SetActive (buffData.IsDiscount && buffData.item_cost != 0);
						if (buffData.IsDiscount) {
							this.discountCost.text = buffData.item_cost_discount_rate + "%OFF";
						}
					}


					if (null != discountNode) {
						this.discountNode.SetActive (buffData.IsDiscount && buffData.item_cost != 0);
					}

                }


				// The new mark is set only for filled slots; empty slots always hide it above.
				if (newMark != null) {
					newMark.SetActive (isNew);
				}

            }
        }

	}
}
