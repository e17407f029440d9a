/*
 * Contract with GetGMCommand to call and onCheckNewCommands to subscribe to.
 */
using System;

namespace Alsanor.Hex4
{
	public interface ICommandBucketService
	{
		event Action onCheckNewCommands;
		void GetGMCommand();
	}
}
