/*
 * Victory view for a special event. A controller sets its properties, calls Refresh, and listens
 * on onQuit, which the quit button raises through DelayInvoke with a 0.2 argument. Refresh only
 * swaps the cover texture.
 */
using System;
using shaco;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class EventSpecialVictoryView : WireableView, IObjectivesView, IEventSpecialVictoryView
	{
		public CurveLabel title;
		public UILabel subTitle;

		public UILabel lblDescription;

		public UITexture cover2D;

		private event Action quitHandler;
		public event Action onQuit
		{
			add {
				quitHandler += value;
			}
			remove {
				quitHandler -= value;
			}
		}
		public IList<ObjectiveProgress> progress { private get; set; }

		public string titleText { get; set; }
		public string subTitleText { get; set; }
		public string descriptionText { get; set; }
		public Texture coverTex { get; set; }

		public void Refresh()
		{
			// A null coverTex leaves whatever texture the widget already shows.
			if(coverTex != null)
			{
				cover2D.mainTexture = coverTex;
			}
		}

		public void OnQuit()
		{
			if (quitHandler != null) {
				StartCoroutine (DelayInvoke (quitHandler, 0.2f));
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
