/*
 * Shows a mini-level tab: one sprite is tinted by open state, and a full sprite replaces it while
 * the tab is toggled, but only for tabs that are open and not cleared.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class MiniLevelTab : MonoBehaviour
	{
		public int avatarType;

		public UISprite half;

		public GameObject full;

		public GameObject clear;

		//-1为没有开启，0为开启但是没有完成，1为通关.
		public const int STATE_OFF = -1;
		public const int STATE_ON = 0;
		public const int STATE_CLEAR = 1;
		[HideInInspector] public int openState = STATE_OFF;
		//1为选中状态，2为非选中状态.
		public const int STATE_SELECTED = 1;
		public const int STATE_UNSELECTED = 2;
		[HideInInspector] public int selectState = STATE_OFF;

		/// <summary>
		/// Off tints the half sprite grey at half brightness, on leaves it plain white, and clear
		/// makes it white at half alpha and shows the clear marker. Every case hides the full
		/// sprite.
		/// </summary>
		public void SetState(int on_off)
		{
			openState = on_off;
            
			switch (openState)
			{
			case STATE_ON:
				this.half.gameObject.SetActive(true);
				this.half.color = new Color(1, 1, 1);
				this.full.SetActive(false);
				this.clear.SetActive(false);
				break;
			case STATE_OFF:
				this.half.gameObject.SetActive(true);
				this.half.color = new Color(0.5f, 0.5f, 0.5f);
				this.full.SetActive(false);
				this.clear.SetActive(false);
				break;
			case STATE_CLEAR:
				this.half.gameObject.SetActive(true);
				this.half.color = new Color(1, 1, 1, 0.5f);
				this.full.SetActive(false);
				this.clear.SetActive(true);
				break;
			}

		}
        
		public void SetToggle(bool value){
			// Toggling works only on tabs in STATE_ON; off and cleared tabs ignore it and keep
			// their half sprite.
			if(this.openState == STATE_ON){
				this.full.SetActive(value);
				this.half.gameObject.SetActive(!value);
			}
		}
        
		public void SetData(string spriteName, int stars, int miniIDParm){
		}
         
	}

}
