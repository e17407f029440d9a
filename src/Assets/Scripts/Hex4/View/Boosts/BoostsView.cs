using System;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	// The boost bar under the board (BoostsMediator): a button for each of the level's boosts (levels_custom's
	// stage_item, in order) and the button that accepts a boost's targets.
	public class BoostsView : MediatableView, IBoostsView
	{
		public Transform boost1;
		public Transform boost2;
		public Transform boost3;
		public UIButton acceptButton;

		public event Action<int, int, int> activateBoost = delegate { };

		public bool visible
		{
			set { NGUITools.SetActive(gameObject, value); }
		}

		public void ActivateAcceptButton(bool active)
		{
			acceptButton.isEnabled = active;
		}

		public void OnBoost1()
		{
			Activate(boost1, 1);
		}

		public void OnBoost2()
		{
			Activate(boost2, 2);
		}

		public void OnBoost3()
		{
			Activate(boost3, 3);
		}

		void Activate(Transform button, int index)
		{
			Vector3 pos = button.position;
			activateBoost((int)pos.x, (int)pos.y, index);
		}
	}
}
