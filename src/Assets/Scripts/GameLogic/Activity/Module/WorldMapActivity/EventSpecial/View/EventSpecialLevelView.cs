/*
 * Dialog view for a special event level. A controller fills the text, cover and progress
 * properties, calls Refresh to push them onto the NGUI widgets, and subscribes to onStart and
 * onCancel. The button callbacks then raise those events through DelayInvoke instead of calling
 * them directly. The loading and unlock hooks have empty bodies.
 */
using System;
using System.Collections;
using shaco;
using Alsanor.Hex4;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class EventSpecialLevelView : WireableView, IObjectivesView, IEventSpecialLevelView
	{
		public CurveLabel title;
		public UILabel subTitle;

		public UILabel lblDescription;
		public UILabel lblBtn;

		public UITexture cover2D;

		/// <summary>
		/// Subscribers sit in private events behind add/remove accessors, so only this class can
		/// raise them.
		/// </summary>
		private event Action startHandler;
		public event Action onStart
		{
			add {
				startHandler += value;
			}
			remove {
				startHandler -= value;
			}
		}
		private event Action cancelHandler;
		public event Action onCancel
		{
			add {
				cancelHandler += value;
			}
			remove {
				cancelHandler -= value;
			}
		}
		public IList<ObjectiveProgress> progress { private get; set; }

		public string titleText { get; set; }
		public string subTitleText { get; set; }
		public string descriptionText { get; set; }
		public string btnText { get; set; }
		public Texture coverTex { get; set; }

		public void Refresh()
		{
			lblDescription.text = descriptionText;
			subTitle.text = subTitleText;
			if(coverTex != null)
			{
				cover2D.mainTexture = coverTex;
			}
		}

		public void OnStartClick()
		{
			// No coroutine is started when nobody subscribed; otherwise the handler list goes to
			// DelayInvoke with 0.2 as its delay argument.
			if (startHandler != null) {
				StartCoroutine (DelayInvoke (startHandler, 0.2f));
			}
		}

		public void OnCancel()
		{
			if (cancelHandler != null) {
				StartCoroutine (DelayInvoke (cancelHandler, 0.2f));
			}
		}

		public void HideWhenLoading()
		{
		}

		public void ShowAfterLoading()
		{
		}

		public void UnlockUI()
		{
		}
	}
}
