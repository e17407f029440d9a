/*
 * A view a mediator binds to, with an id, lifecycle calls, and mediate and cleanUp events.
 */
using System;

namespace Alsanor.Strange.Mediators
{
	public interface IMediatableView
	{
		event Action<IMediatableView> mediate;
		event Action cleanUp;
		string viewId { get; set; }
		void Init();
		void Mediate(IMediatableView view);
		void Remove();
		Type GetViewType();
	}
}
