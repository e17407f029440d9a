// Stand-in for shaco's event manager extensions (the shaco framework is not served by any registry here).
using System;
using System.Collections.Generic;

namespace shaco.Base
{
	// shaco's event manager: listeners are added for an event type T by an owner object; invoking an event
	// (from any sender) calls every listener of its type, in the order added, with the sender and event.
	public static class EventManagerExtensionsClass
	{
		sealed class Listener
		{
			internal Type m_EventType;
			internal object m_Owner;
			internal Action<object, BaseEventArg> m_Callback;
			internal bool m_InvokeOnce;
		}

		static readonly List<Listener> s_Listeners = new List<Listener>();

		// invokeOnce: the listener is removed after its first call.
		public static void AddEvent<T>(this object owner, Action<object, BaseEventArg> callback, bool invokeOnce) where T : BaseEventArg
		{
			if (callback == null) return;
			s_Listeners.Add(new Listener { m_EventType = typeof(T), m_Owner = owner, m_Callback = callback, m_InvokeOnce = invokeOnce });
		}

		// Removes every listener that owner added.
		public static void RemoveAllEvent(this object owner)
		{
			s_Listeners.RemoveAll(l => ReferenceEquals(l.m_Owner, owner));
		}

		public static void InvokeEvent(this object sender, BaseEventArg arg)
		{
			if (arg == null) return;
			foreach (var listener in s_Listeners.ToArray())
			{
				if (listener.m_EventType != arg.GetType() || !s_Listeners.Contains(listener)) continue;
				if (listener.m_InvokeOnce) s_Listeners.Remove(listener);
				listener.m_Callback(sender, arg);
			}
		}
	}
}
