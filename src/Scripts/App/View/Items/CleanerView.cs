/*
 * Keeps one entry of cleaners active according to the rotation direction. On Activated, it fires
 * the "Play" trigger on that entry's Animator two frames later and reports 1 s.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	public class CleanerView : ComponentEventReceiverBase
	{
		public  GameObject[] cleaners;

		private  GameObject curCleaner;

		private void Awake ()
		{
		}

		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			float duration = 0;
		
			switch (itemEvent.id)
			{
			case ItemEventId.Rotate:
				var direction = (int) itemEvent.options["direction"];
                // direction indexes cleaners directly and must be within its length.
                curCleaner = cleaners[direction];
                for(int i = 0; i < cleaners.Length; i++)
                {
                    if(i == direction)
                    {
                        curCleaner = cleaners[i];
                        curCleaner.SetActive(true);
                    } else {
                        cleaners[i].SetActive(false);
                    }
                }
				duration = 0;
				break;
            case ItemEventId.Activated:
                duration = 1.0f;
                StartCoroutine(PlayAnimation());
                break;
			}
		
			return duration;
		}

        private IEnumerator PlayAnimation()
        {
            yield return null;
            yield return null;

            // Before any Rotate there is no cleaner, so nothing plays although 1 s is still
            // returned.
            if (curCleaner != null)
            {
                Animator animator = curCleaner.GetComponent<Animator>();
                // Clears any unconsumed trigger before setting it again.
                animator.ResetTrigger("Play");
                animator.SetTrigger("Play");
            }
        }
	}
}
