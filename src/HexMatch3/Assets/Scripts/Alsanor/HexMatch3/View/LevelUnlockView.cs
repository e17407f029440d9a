/*
 * Runs the level-unlock popup, which has a start panel plus FP, coin and "out of" panels. Each
 * button handler first blocks UI input for 0.4 s through NGUIMask. Unlock and confirm buttons
 * raise events for a listener to handle. Panel changes run through the SwitchWindow coroutine,
 * which hides one node and shows another. Closing hides the current node and raises onCancel 0.3 s
 * later, after the hide animation has had time to play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	public class LevelUnlockView : WireableView, ILevelUnlockView
	{
		private const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
		private const string ANIMATION_STATE_TRIGGER_SHOW = "Show";
		public UILabel costFPLabel;
		public UILabel costCoinLabel;
		/// <summary>
		/// The totalFP setter writes the same text to every label in this array, so each panel that
		/// shows the total stays in step.
		/// </summary>
		public UILabel[] totalFPLabel;
		public UILabel confirmFPLabel;
		public UILabel confirmCoinLabel;
		public GameObject startNode;
		public GameObject fpNode;
		public GameObject coinNode;
		public GameObject outOfNode;
		public UILabel outOfTitle;
		public UILabel outOfDesc;

		#region ILevelUnlockView implementation

		//事件
		public event Action onCancel;
		public event Action unlockWithFP;
		public event Action unlockWithCoin;
		public event Action confirUnlockWithCoin;
		public event Action confirUnlockWithFP;

		//属性
		public string totalFP
		{
			set
			{
				for (int i = 0; i < totalFPLabel.Length; i++)
				{
					totalFPLabel[i].text = value;
				}
			}
		}

		public string costCoin
		{
			set
			{
				costCoinLabel.text = value;
			}
		}

		public string costFP
		{
			set
			{
				costFPLabel.text = value;
			}
		}

		public string confirmFP
		{
			set
			{
				confirmFPLabel.text = value;
			}
		}

		public string confirmCoin
		{
			set
			{
				confirmCoinLabel.text = value;
			}
		}

		#endregion

		//界面刷新
		public override void Refresh()
		{
			fpNode.SetActive(false);
			coinNode.SetActive(false);
			outOfNode.SetActive(false);
			// Refresh resets the popup so that only the start panel is shown, whichever panel was
			// open before.
			TriggerAnimation(startNode, ANIMATION_STATE_TRIGGER_SHOW);
		}

		//界面关闭回调
		public void OnCancel()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			TriggerAnimation(startNode, ANIMATION_STATE_TRIGGER_HIDE);
			// onCancel is raised after 0.3 s, which falls inside the 0.4 s input lock, so no click
			// can land between the hide and the callback.
			StartCoroutine(DelayInvoke(onCancel, 0.3f));
		}

		//解锁按键回调
		public void UnlockWithFriendPoint()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			// This only raises the event; the listener decides what comes next, such as SwitchToFP
			// or ShowOutOf.
			unlockWithFP();
		}

		public void UnlockWithCoin()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			unlockWithCoin();
		}

		//二次确认
		public void ConfirmUnlockWithFriendPoint()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			confirUnlockWithFP();
		}

		public void ConfirUnlockWithCoin()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			confirUnlockWithCoin();
		}

		//窗口动画
		IEnumerator SwitchWindow(GameObject oldNode, GameObject newNode, Action showAction)
		{
			TriggerAnimation(oldNode, ANIMATION_STATE_TRIGGER_HIDE);
			// The hide takes 0.2 s, then the show, then 0.1 s more before showAction; the 0.3 s
			// total stays within the 0.4 s lock the callers set.
			yield return new WaitForSeconds(0.2f);
			TriggerAnimation(newNode, ANIMATION_STATE_TRIGGER_SHOW);
			yield return new WaitForSeconds(0.1f);
			if (showAction != null)
				showAction();
		}

		void TriggerAnimation(GameObject obj, string trigger)
		{
			Animator anim = obj.GetComponent<Animator>();
			// Without an Animator, the trigger name just switches the node on or off; any other
			// string leaves the node unchanged.
			if (anim == null)
			{
				if (trigger == ANIMATION_STATE_TRIGGER_HIDE)
				{
					obj.SetActive(false);
				}
				else if (trigger == ANIMATION_STATE_TRIGGER_SHOW)
				{
					obj.SetActive(true);
				}
				return;
			}
			// The node is activated first so its Animator can run; both triggers are cleared so a
			// leftover trigger cannot fire after the new one.
			obj.SetActive(true);
			anim.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
			anim.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
			anim.SetTrigger(trigger);
		}

		public void SwitchToFP()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			StartCoroutine(SwitchWindow(startNode, fpNode, null));
		}

		public void SwitchToCoin()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			StartCoroutine(SwitchWindow(startNode, coinNode, null));
		}

		public void SwitchToOut()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			StartCoroutine(SwitchWindow(startNode, outOfNode, null));
		}

		public void BackFromFP()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			StartCoroutine(SwitchWindow(fpNode, startNode, null));
		}

		public void BackFromCoin()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			StartCoroutine(SwitchWindow(coinNode, startNode, null));
		}

		public void CloseOutOf()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			StartCoroutine(SwitchWindow(outOfNode, startNode, null));
		}

		public void CloseFP()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			// The FP panel is hidden here, not startNode, because startNode was already hidden
			// when this panel opened.
			TriggerAnimation(fpNode, ANIMATION_STATE_TRIGGER_HIDE);
			StartCoroutine(DelayInvoke(onCancel, 0.3f));
		}

		public void CloseCoin()
		{
			NGUIMask.CurrentInstance.LockUI(0.4f);
			TriggerAnimation(coinNode, ANIMATION_STATE_TRIGGER_HIDE);
			StartCoroutine(DelayInvoke(onCancel, 0.3f));
		}

		public void ShowOutOf(string title, string desc)
		{
			// The texts are set before switching, so they are in place when the panel's show
			// animation begins.
			outOfDesc.text = desc;
			outOfTitle.text = title;
			SwitchToOut();
		}
	}
}
