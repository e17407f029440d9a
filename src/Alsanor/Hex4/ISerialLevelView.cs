/*
 * A view with cover texture, level index and all-clear flag that raises start and cancel; Refresh
 * is called after setting them.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface ISerialLevelView : IWireableView
	{
		Texture coverTex { get; set; }
		int levelIndex { get; set; }
		bool isAllClear { get; set; }
		event Action onStart;
		event Action onCancel;
		void Refresh();
	}
}
