/*
 * A lock node on the world map. It shows or hides its lock objects according to the star code it
 * is given, and plays a short selection animation when clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class WorldMapLevelLockView : WorldMapLevelView_New
	{
		public const int Current_Locked = 7;
		public const int Current_Unlocked = 8;

		public int levelNum;
		
		public GameObject[] lockObj;

		public override LEVEL_TYPE nodeType 
		{
			get
			{
				return LEVEL_TYPE.LOCK;
			}
		}
		
		protected override void Start ()
		{
			base.Start();
		}
		
		
		public void SetLockVisible(bool isVisible)
		{
			int i = 0;
			// A null lockObj array is allowed and leaves nothing to toggle.
			for(i=0;lockObj!= null && i<lockObj.Length; i++)
			{
				lockObj[i].SetActive(isVisible);
			}
		}

		// the lock node's button: the map's view hears of the tap (WorldMapMediator.ClickHandleLockLevel)
		public void OnLevelLockClick()
		{
			GetComponentInParent<WorldMapView_New>().OnLevelLockClicked(levelNum);
		}

		public void PlayClickAnimation()
		{
			// Coroutines cannot start on an inactive object, and stopping the running ones lets a
			// repeated click restart the animation.
			if (gameObject.activeInHierarchy)
			{
				StopAllCoroutines();
				StartCoroutine(DelayDisableClickAnimation());
			}
		}

		IEnumerator DelayDisableClickAnimation()
		{				
			clickAnimation.enabled = true;
			
			yield return new WaitForEndOfFrame();
			clickAnimation.Play("node_selectedAnimation");
			
			yield return new WaitForSeconds(0.8f);
			clickAnimation.enabled = false;			
		}

		public override void SetStars(int newState) 
		{
			// Codes 7 and 8 show four stars, with the lock shown or hidden. 0 shows no stars and
			// the lock. Any other value, say 2, hides the lock and shows that many stars.
			switch(newState)
			{
			case Current_Unlocked:
				SetLockVisible(false);
				base.SetStars(4);
				break;
				
			case Current_Locked:
				SetLockVisible(true);
				base.SetStars(4);
				break;
				
			default:
			{
				if(newState == 0)
				{
					base.SetStars(newState);
					SetLockVisible(true);
				}
				else
				{
					SetLockVisible(false);
					base.SetStars(newState);
				}
			}
				break;
			}
		}
	}
}
