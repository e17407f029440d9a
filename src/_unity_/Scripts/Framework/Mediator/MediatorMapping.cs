/*
 * Maps a view interface type to the mediator types registered for it, in registration order.
 * Register accepts only interface types, throwing NotSupportedException otherwise, and allows the
 * same mediator type to be added more than once. Retrieve returns a read-only wrapper over the
 * stored list, or over a shared empty list for unregistered types, so nothing outside can add to
 * it.
 */
using System;
using System.Collections.Generic;

using Alsanor.Utils;

namespace Alsanor.Strange.Mediators
{
	public class MediatorMapping : IMediatorMapping
	{
		private List<Type> _emptyList = new List<Type>();
		private IDictionary<Type, List<Type>> _viewMediatorsMap = new Dictionary<Type, List<Type>>();

		public MediatorMapping()
		{}

		public void Register<TViewInterface, TMediator> ()
		where TViewInterface : IMediatableView
		where TMediator : IMediator
		{
			Type viewInterfaceType = typeof(TViewInterface);
			if (!viewInterfaceType.IsInterface) {
				throw new NotSupportedException ("TViewInterface must be an interface");
			}
			
			Type mediatorType = typeof(TMediator);
			// EnsureValue is given the List<Type> type for the value, and the returned list is the
			// one the mediator type is added to.
			var mediators = _viewMediatorsMap.EnsureValue(viewInterfaceType, typeof(List<Type>));
			mediators.Add(mediatorType);
		}
		
		public IList<Type> Retrieve(Type viewType) 
		{
			List<Type> mediators = _viewMediatorsMap.ContainsKey (viewType) ? _viewMediatorsMap[viewType] : _emptyList;
			// AsReadOnly wraps the list instead of copying it, so mediators registered later also
			// appear in a wrapper already returned.
			return mediators.AsReadOnly ();
		}
	}
}
