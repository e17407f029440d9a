/*
 * Swaps a background and its mask by hitpoints, and plays a door frame animation when the
 * hitpoints change. OnEvent arms the animation after the delay by setting Frame to 0 or more.
 * Update then steps Frame at 42 frames per second and hides the doors after the last step. In edit
 * mode, OnRenderObject calls Update, which keeps the effect going outside play. Background sprites
 * change 0.1 s after each call.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
    [ExecuteInEditMode]
    public class BackgroundFieldEffectView : ComponentEventReceiverBase
    {
        public Sprite[] Frames;
        public SpriteRenderer LeftDoor, RightDoor;
        public Sprite[] targetFields, targetFieldMasks;
        public SpriteRenderer backgroundRenderer, backgroundMaskRenderer;

        /// <summary>
        /// Indexed by old hitpoints minus one, so old hitpoints must be 1 to 5.
        /// </summary>
        private Color32[] targetColors = new Color32[]
            {
                new Color32(252, 255, 205, 255),
                new Color32(211, 234, 77, 255),
                new Color32(27, 167, 66, 255),
                new Color32(0, 129, 132, 255),
                new Color32(0, 73, 90, 255)               
            };
  
        public float Frame = -1f; // Time since beginning of sparkle.

        void Update()
        {
            if (Frame < 0)
                return;

            var frameIndex = Mathf.FloorToInt(Frame);
            // The last frame is never shown: with 10 frames, indices 0 to 8 display and reaching 9
            // ends the effect.
            if (frameIndex >= Frames.Length - 1)
            {
                Frame = -1;
                LeftDoor.gameObject.SetActive(false);
                RightDoor.gameObject.SetActive(false);
                return;
            }

            // Assigns only when the frame changes.
            if (Frames[frameIndex] != RightDoor.sprite)
            {
                LeftDoor.sprite = RightDoor.sprite = Frames[frameIndex];
            }

            // Time.deltaTime is 0 during prefab rendering.
            Frame += 42f * Time.deltaTime;
        }

        void OnRenderObject()
        {
            if (Application.isPlaying == false)
            {
                Update();
            }
        }

		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			if (itemEvent.id == ItemEventId.HitpointsChanged)
			{
				var oldHitpoints = (int) itemEvent.options["hitpointsStart"];
				var newHitpoints = (int) itemEvent.options["hitpoints"];
				
				// Equal values set the background only, hide the doors and start no animation.
				if(oldHitpoints == newHitpoints)
				{
					StartCoroutine(SetTargetField(newHitpoints));

                    LeftDoor.gameObject.SetActive(false);
                    RightDoor.gameObject.SetActive(false); 
				}
				else
				{
                    LeftDoor.color = RightDoor.color = targetColors[oldHitpoints - 1]; 
		    		StartCoroutine(StartAnimationDelayed(newHitpoints, itemEvent.delay));
				}
			}
		
			return 0;
        }

		private IEnumerator StartAnimationDelayed(int index, float delay)
		{
			yield return new WaitForSeconds(delay);

            LeftDoor.gameObject.SetActive(true);
            RightDoor.gameObject.SetActive(true);  

            StartCoroutine(SetTargetField(index));

            LeftDoor.sprite = RightDoor.sprite = Frames[0];

            // Any value below 0 means idle; 0.01 starts the effect and floors to frame 0.
            Frame = 0.01f;
		}

		private IEnumerator SetTargetField(int hitpoints)
		{
			yield return new WaitForSeconds(0.1f);
		
			// Indexed by hitpoints directly, unlike targetColors, which is offset by one.
			backgroundRenderer.sprite = targetFields[hitpoints];
            backgroundMaskRenderer.sprite = targetFieldMasks[hitpoints];
		}
    }
}
