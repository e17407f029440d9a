/*
 * Sets a world-map corner's animator state. The parent WorldMapView_New refreshes it on Start and
 * on each later enable. SetState picks idle or open on its first call. Later calls can activate
 * the corner, with a delayed callback, only when progress reaches the threshold from below.
 */
using System;
using shaco.Base;
using UnityEngine;
namespace Alsanor.Hex4
{
	public class WorldMapCorner : MonoBehaviour 
	{
		public const int CORNER_STATE_IDLE = 0;
		public const int CORNER_STATE_ACTIVATE = 1;
		public const int CORNER_STATE_OPEN = 2;
		public const int CORNER_STATE_CLICK = 3;

		public Animator cornerAnimator;		
		public bool isCallbackInvoke;

		public int open_threshold;
		private int lastLevelNum = 0;
		private WorldMapView_New worldMapView;
		private bool isInit = true;
		
		// Use this for initialization
		void Start () 
		{	
			worldMapView = GetComponentInParent<WorldMapView_New>();
			worldMapView.OnRefreshMapCorner(this);
		}
		
		private void OnEnable()
		{
			// OnEnable runs before Start, so the view is set only on re-enables, which then
			// refresh again.
			if (worldMapView != null)
			{
				worldMapView.OnRefreshMapCorner(this);	
			}
		}
		
		public void onClick()
		{
			int state = cornerAnimator.GetInteger("state");
			if(state == CORNER_STATE_OPEN || state == CORNER_STATE_ACTIVATE)
			{
				DefaultButton.audioService.Play(AudioId.GachaStart);
				worldMapView.CornerAnimClick(open_threshold);
			}
			else
			{
				DefaultButton.audioService.Play(AudioId.GachaStart);
				cornerAnimator.SetInteger("state",CORNER_STATE_CLICK);
				// DelayReset is invoked by name after half a second and sets the state to -1.
				this.Invoke("DelayReset",0.5f);
			}
		}

		void DelayReset()
		{
			cornerAnimator.SetInteger("state",-1);
		}

		public void SetState(int levelNum, Action<int> callback)
		{
			if (isInit)
			{
				isInit = false;
				// The first call never activates, so a corner already reached on load shows open
				// without replaying its animation.
				if(levelNum >= open_threshold)
				{
					cornerAnimator.SetInteger("state",CORNER_STATE_OPEN);
				}
				else
				{
					cornerAnimator.SetInteger("state",CORNER_STATE_IDLE);
				}	
			}
			else
			{
				if(levelNum == open_threshold)
				{
					// Activation needs the previous level to be below the threshold: with
					// threshold 24, going from 23 to 24 activates, while 24 to 24 just shows open.
					if (lastLevelNum >= levelNum)
					{
						cornerAnimator.SetInteger("state", CORNER_STATE_OPEN);	
					}
					else
					{
						cornerAnimator.SetInteger("state",CORNER_STATE_ACTIVATE);
						if (callback != null && isCallbackInvoke)
						{						
							Loom.QueueOnMainThread(()=>{
								callback(levelNum);
							},2f);
						}							
					}				
				}
				else if(levelNum > open_threshold)
				{
					cornerAnimator.SetInteger("state",CORNER_STATE_OPEN);
				}
				else
				{
					cornerAnimator.SetInteger("state",CORNER_STATE_IDLE);
				}
			}
			
			lastLevelNum = levelNum;
		}
	}
}
