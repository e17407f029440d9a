/*
 * Holds a selected boost type and its info, takes board indices as input (handle, add, remove,
 * query selection), tells when input is complete, accepts the action and resets; onSelectionChange
 * announces selection changes.
 */
using System;
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public interface IBoost
	{
		event Action onSelectionChange;
		IDictionary<BoostType, BoostInfo> info { set; }
		IEnumerator<int> selectedIndices { get; }
		Entity item { get; set; }
		BoostType type { get; }
		void Activate(BoostType type);
		void HandleInput(int index);
		void AddInput(int index);
		void RemoveInput(int index);
		void AcceptAction();
		int GetSelectionAt(int index);
		bool IsSelected(int index);
		bool isInputComplete { get; }
		void Reset();
		BoostInfo currentInfo { get; }
	}
}
