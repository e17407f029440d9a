/*
 * A special event's victory screen: a cover texture, Refresh and a quit event.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IEventSpecialVictoryView : IWireableView
	{
		event Action onQuit;
		Texture coverTex { get; set; }
		void Refresh();
	}
}
