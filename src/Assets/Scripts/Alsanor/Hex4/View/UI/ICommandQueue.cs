/*
 * Two command queues, each run one step at a time, and only the TE queue takes new Action calls
 * here.
 */
using System;

namespace Alsanor.Hex4
{
	public interface ICommandQueue
	{
		bool HasNext();
		void ExecuteNext();
		void AddTE(Action commandCall);
		bool HasNextTE();
		void ExecuteNextTE();
	}
}
