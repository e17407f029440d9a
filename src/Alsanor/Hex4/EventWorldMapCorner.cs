/*
 * Sets an event-area corner's animator from the player's progress through the event levels. On
 * Start it finds the parent EventWorldMapView and works out the level after the last starred one.
 * SetState then chooses idle, open or activate. On activation it queues a callback that plays the
 * view's corner animation, posts a local mail and saves. Taps hand the threshold to the view or
 * play a short click state.
 */
using System;
using System.Collections.Generic;
using shaco.Base;
using UnityEngine;
namespace Alsanor.Hex4
{
	public class EventWorldMapCorner : MonoBehaviour 
	{
		public const int CORNER_STATE_IDLE = 0;
		public const int CORNER_STATE_ACTIVATE = 1;
		public const int CORNER_STATE_OPEN = 2;
		public const int CORNER_STATE_CLICK = 3;

		public Animator cornerAnimator;  
		
		public bool isCallbackInvoke;

		public int open_threshold;
		private int lastLevelNum = 0;
		private EventWorldMapView worldMapView;
		
		void Start() {
			worldMapView = GetComponentInParent<EventWorldMapView>();
			OnRefreshCorner ();
		}

		void OnRefreshCorner()
		{
			int currentNum = 0;
			// The loop keeps overwriting currentNum, so it ends as the offset plus one of the
			// highest starred level; with a start of 100 and stars on 100 to 102, currentNum is 3
			// and maxLevel 103.
			for (int i = LevelType.EVENT_AREAR_START_LEVEL; i <= LevelType.EVENT_AREAR_MAX_LEVEL; i++) 
			{
				int star = ModelInstance.Instance.user.GetStars (i);
				if (star > 0) 
				{
					currentNum = (i - LevelType.EVENT_AREAR_START_LEVEL)+1;
				}
			}

			int maxLevel = LevelType.EVENT_AREAR_START_LEVEL + currentNum;
			SetState(maxLevel, 
				(int index)=>{
					worldMapView.ShowCornerAnim(index, 
						()=>
						{
							NGUIMask.CurrentInstance.LockUI(0.8f);
							IDictionary<int, IUnlockConfig> unlockConfigList = ModelInstance.Instance.unlockConfigList.unlockCornerDic;
							// Only a corner whose unlock config is keyed by maxLevel records the
							// level and opens the treasure; the loop returns at the first match.
							foreach (KeyValuePair<int, IUnlockConfig> iter in unlockConfigList) 
							{
								if (iter.Key == maxLevel) 
								{
									ModelInstance.Instance.uIState.eventCornerLevel = maxLevel;
									ModelInstance.Instance.managedViewEvent.Dispatch("!ShowCornerTreasure");
									return;
										
								}
							}
						}
					);
					
					ModelInstance.Instance.user.AddLocalMail("corner_" + index, -1);
					ModelInstance.Instance.saveUser.Dispatch(true);
					ModelInstance.Instance.updateMail.Dispatch();
				});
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
				// Invoke finds the method by name, so renaming DelayReset stops the reset to state
				// -1.
				this.Invoke("DelayReset",0.5f);
			}
		}

		void DelayReset()
		{
			cornerAnimator.SetInteger("state",-1);
		}

		public void SetState(int levelNum, Action<int> callback)
		{			
			if(levelNum == open_threshold)
			{
				// Activation needs the threshold to be the level the map is auto-advancing to,
				// with a fresh unlock; otherwise the corner just shows open.
				if(levelNum == ModelInstance.Instance.uIState.worldMap.autoNextLevel &&
					ModelInstance.Instance.uIState.worldMap.unlockNewLevel)
				{
					cornerAnimator.SetInteger("state",CORNER_STATE_ACTIVATE);
					if (callback != null && isCallbackInvoke)
					{						
						// The callback runs on the main thread two seconds later, and only when
						// isCallbackInvoke is set.
						Loom.QueueOnMainThread(()=>{
							callback(levelNum);
						},2f);
					}
				}
				else
				{
					cornerAnimator.SetInteger("state",CORNER_STATE_OPEN);
				}
			}
			else if(levelNum > open_threshold)
				cornerAnimator.SetInteger("state",CORNER_STATE_OPEN);
			else
				cornerAnimator.SetInteger("state",CORNER_STATE_IDLE);
			
			lastLevelNum = levelNum;
		}
	}
}
