/*
 * Drives a climber piece: it chooses which child climber object is visible by colour, plays legacy
 * Animation clips on it, and turns on smoke objects when it dissolves. OnEvent sends several ids
 * into shared cases: Bullet_Dissolve and Pipe_Out go to Dissolve, and Pipe_In goes to Appear.
 * UpdateColor has to come before any animation event, since PlayAnimation does nothing while
 * currentClimber is null. Climb plays a direction clip once and switches to the looping idle 1.4 s
 * later.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	public class ClimberView : ComponentEventReceiverBase
	{
        private const string DISSOLVE_ANIMATION = "Dissolve";
        private const string IDLE_ANIMATION = "Idle";
        private const string APPEAR_ANIMATION = "Spawn";

        public GameObject[] climbers;
        public GameObject[] dissolveSmoke;
        
        private GameObject currentClimber;
        private readonly Vector3 SKELETON_NULL_POSITION = new Vector3(0, -0.14f, 0);

		/// <summary>
		/// Order ties a colour index to a skin name, and through SetSkin to the same index in
		/// climbers.
		/// </summary>
		private string[] _skinNames = new[]
        {
            "Climber_LightBlue",
            "Climber_Pink",
            "Climber_Yellow",
            "Climber_Red",
            "Climber_Blue", 
            "Climber_Green"
        }; 

		/// <summary>
		/// A Climb direction other than these three throws at the lookup.
		/// </summary>
		private Dictionary<int, string> _animationForDirection = new Dictionary<int, string>
        {
            { BoardNeighbors.NORTH,      "up" },
            { BoardNeighbors.NORTH_WEST, "left" },
            { BoardNeighbors.NORTH_EAST, "right" }
        };

        public float spawnAnimationLength = 0.5f;

		private void Awake ()
		{
		}

		private  void SetSkin (string color)
		{
            currentClimber = null;
			int index = 0;
			string anim = null;
			// Linear search; a name that is not found falls back to index 0.
			for (;index < _skinNames.Length; index ++)
			{
				anim = _skinNames[index];
				if (anim.Equals (color))
				{
					break;
				}
			}

			if (index >= _skinNames.Length)
            {
				index = 0;
            }

            // If climbers has fewer entries than the index, all are hidden and currentClimber
            // stays null.
            for (int i = 0; i < climbers.Length; i++ )
            {
                if(index == i)
                {
                    climbers[i].SetActive(true);
                    currentClimber = climbers[index];
                }else {
                    climbers[i].SetActive(false);
                }
            }
		}

		private Sprite GetSprite (string color, string name)
		{
			return shaco.ResourcesEx.LoadResourcesOrLocal(color+"_" + name, typeof(Sprite)) as Sprite;
		}

		public override float OnEvent (ItemEvents.Event itemEvent)
		{
	    	float duration = 0;
	    
	    	switch (itemEvent.id)
	    	{
			case ItemEventId.Bullet_Dissolve:
				goto case ItemEventId.Dissolve;

	    	case ItemEventId.Bullet_Hit:
	    	case ItemEventId.Spider_Move:
	    	case ItemEventId.Pipe_Move:
                break;
			case ItemEventId.Pipe_Out:
				goto case ItemEventId.Dissolve;
			case ItemEventId.Pipe_In:
				goto case ItemEventId.Appear;

			case ItemEventId.Idle:
				break;

            case ItemEventId.UpdateColor:
                var color = (int) itemEvent.options["color"];
                // An out-of-range colour is ignored and the previous skin is kept.
                if (color >= 0 && color < _skinNames.Length)
                {
					SetSkin (_skinNames [color]);
					SetTmpSprite (_skinNames [color]);
                }
                break;

	    	case ItemEventId.Climb:
	    		var direction = (int) itemEvent.options["direction"];
				var animationString = _animationForDirection[direction];
                PlayAnimation(animationString, false);
                // The idle follow-up starts only while active, since inactive objects cannot run
                // coroutines.
                if (gameObject.activeInHierarchy)
                    StartCoroutine(DelayPlayIdle(1.4f));

	    		// Returns the event delay rather than the clip length.
	    		duration = itemEvent.delay;
	    		break;
	    
	    	case ItemEventId.Dissolve:
				// Called by name, so the string must match the DelayedDissolve method.
				Invoke ("DelayedDissolve", itemEvent.delay);
                // Smoke turns on at once, before the delayed clip.
                for (int i = 0; i < dissolveSmoke.Length; i++)
                {
                    dissolveSmoke[i].SetActive(true);
                }
	    		duration = 1.0f;
	    		break;
	    
	    	case ItemEventId.Initial:
				this.transform.localPosition = Vector3.zero;
				this.transform.localScale = Vector3.one;

                for (int i = 0; i < dissolveSmoke.Length; i++)
                {
                    dissolveSmoke[i].SetActive(false);
                }


                // includeInactive is true, so hidden climbers are reset as well.
                Animation[] anims = GetComponentsInChildren<Animation>(true);
                    for (int i = 0; anims != null && i < anims.Length; i ++)
                    {
                        anims[i].transform.localPosition = Vector3.zero;
                        anims[i].transform.localScale = Vector3.one;
                        anims[i].transform.localRotation = Quaternion.identity;
                    }
                

				PlayAnimation (IDLE_ANIMATION, true);
	    		duration = 0.0f;
	    		break;
	    
	    	case ItemEventId.Appear:
                PlayAnimation(IDLE_ANIMATION, true);
	    		duration = 1.0f;
	    		break;
	    	}

	    	return duration;
		}

        private void PlayAnimation(string anistr, bool loop)
        {
            if (currentClimber != null)
            {
				Animation anim = currentClimber.GetComponent<Animation>();
				// Every name passed here must exist as a clip on the active climber's Animation.
				anim [anistr].speed = 1;
				anim [anistr].time = 0;
                if (loop)
	            {
                    anim.wrapMode = WrapMode.Loop;
	            }
                else
                {
                    // ClampForever holds the last frame, so "delete" stays at its end pose.
                    anim.wrapMode = WrapMode.ClampForever;
	            }
				anim.Play(anistr);
            }
        }

        private IEnumerator DelayPlayIdle(float delay)
        {
            yield return new WaitForSeconds(delay);
            PlayAnimation(IDLE_ANIMATION, true);
        }

	    private void DelayedDissolve ()
	    {
			PlayAnimation ("delete", false);
	    }

        private void SetTmpSprite(string name)
        {
        }
	}
}
