/*
 * Keeps at most one mediator per type, and a second Add for the same type replaces the first.
 * GetMediator returns null when nothing is stored. Remove calls the mediator's OnRemove but leaves
 * its dictionary entry in place.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Strange.Mediators
{
	public class MediatorCache : IMediatorCache
	{
		private Dictionary<Type, IMediator> _mediators = new Dictionary<Type, IMediator> ();
	
		public MediatorCache ()
		{
		}
		
		public void Add(Type type, IMediator mediator)
		{
			_mediators [type] = mediator;
		}
		
		public IMediator GetMediator(Type type)
		{
			if (_mediators.ContainsKey(type)) {
				return _mediators [type];
			}
			return null;
		}
		
		public void Remove(IMediator mediator)
		{
			if (mediator != null) {
				mediator.OnRemove ();
			}
		}

	}
}
