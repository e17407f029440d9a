/*
 * Shows one mini-character progress marker by switching between three child objects and an
 * optional standby animation, according to an integer state from the four constants below.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class MiniCharItem : MonoBehaviour
	{
		//-1为没有，0为正在获得，1为已经获取，2为已经选中.
		public const int STATE_NO = -1;
		public const int STATE_GETTING = 0;
		public const int STATE_GOT = 1;
		public const int STATE_SELECT = 2;
		/// <summary>
		/// Holds whatever value was last passed to SetState, including values outside the four
		/// constants.
		/// </summary>
		public int state = STATE_NO;
		public GameObject clear;
		public GameObject fight;
		public GameObject no;
		public Animation buttonStandByAni;

		[HideInInspector]
		public int minID = -1;
		
		public void SetState(int value){
			// The value is stored before the switch, so an unknown value is kept in state but
			// leaves every child object unchanged.
			state = value;
			switch (value)
			{
			case STATE_NO:
				this.clear.SetActive(false);
				this.fight.SetActive(false);
				this.no.SetActive(true);
                if(buttonStandByAni != null){
					buttonStandByAni.enabled = false;
				}
				break;
			case STATE_GETTING:
				this.clear.SetActive(false);
				this.fight.SetActive(true);
				this.no.SetActive(false);
                if(buttonStandByAni != null){
					buttonStandByAni.enabled = true;
				}
				break;
			case STATE_GOT:
				this.clear.SetActive(true);
				this.fight.SetActive(false);
				this.no.SetActive(false);
                if(buttonStandByAni != null){
					buttonStandByAni.enabled = false;
				}
				break;
			// Selected looks the same as getting, but the standby animation is left as it was
			// instead of being set.
			case STATE_SELECT:
				this.clear.SetActive(false);
				this.fight.SetActive(true);
				this.no.SetActive(false);
				break;
			}
		}
	}
}
