/*
 * Keeps mediators by type; Mediator.CleanUp takes its own entry out through Remove.
 */
using System;

namespace Alsanor.Strange.Mediators
{
	public interface IMediatorCache
	{
		void Add(Type type, IMediator mediator);
		IMediator GetMediator(Type type);
		void Remove(IMediator mediator);
	}
}
