/*
 * A special event level's start screen: subtitle, description and cover texture, Refresh, and
 * start and cancel events.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IEventSpecialLevelView : IWireableView
	{
		event Action onStart;
		event Action onCancel;
		string subTitleText { get; set; }
		string descriptionText { get; set; }
		Texture coverTex { get; set; }
		void Refresh();
	}
}
