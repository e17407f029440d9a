/*
 * Register pairs a view interface with a mediator type; Retrieve lists types for a view type.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Strange.Mediators
{
	public interface IMediatorMapping
	{
		void Register<TViewInterface, TMediator>()
			where TViewInterface : IMediatableView
			where TMediator : IMediator;

		IList<Type> Retrieve(Type viewType);
	}
}
