/*
 * Reports when the player continues past the boost-unlocked window.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IBoostUnlockedView : IWireableView
	{
		event Action onContinue;
	}
}
