// Stand-in for NGUI's EventDelegate (NGUI is not served by any registry here).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A call to make when something happens (a button's onClick, a toggle's onChange, a tween's
// onFinished): a C# callback, or a method of a MonoBehaviour by name, as a prefab file sets it
// ("onClick = [1]", "onClick[0].target = Panel:SomeView", "onClick[0].methodName = OnOk").
// A callback on a MonoBehaviour is kept as that target and method name too, as NGUI keeps it, so
// Instantiate carries it to the copy.
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// One argument of a method called by name.
	[Serializable]
	public class Parameter
	{
		internal object m_Value;

		public Parameter()
		{
		}

		public Parameter(object val)
		{
			m_Value = val;
		}
	}

	internal MonoBehaviour m_Target;
	internal string m_MethodName;
	internal Parameter[] m_Parameters;

	[NonSerialized] Callback m_Callback;
	[NonSerialized] MethodInfo m_Method;
	[NonSerialized] bool m_Cached;

	EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		m_Callback = call;
		m_Target = call.Target as MonoBehaviour;
		if (m_Target != null) m_MethodName = call.Method.Name;
		m_Cached = true;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_Target = target;
		m_MethodName = methodName;
	}

	// The arguments of the method named, one per parameter it takes (set them before it is called).
	public Parameter[] parameters
	{
		get
		{
			Cache();
			return m_Parameters;
		}
	}

	// Finds the method named on the target (any visibility, also on its base classes).
	void Cache()
	{
		if (m_Cached) return;
		m_Cached = true;
		m_Method = null;
		if (UnityEngine.Object.IsNull(m_Target) || string.IsNullOrEmpty(m_MethodName)) return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (var type = m_Target.GetType(); type != null && m_Method == null; type = type.BaseType)
			foreach (var method in type.GetMethods(flags))
				if (method.Name == m_MethodName && !method.IsGenericMethodDefinition)
				{
					m_Method = method;
					break;
				}
		if (m_Method == null)
		{
			Debug.LogError("Could not find method '" + m_MethodName + "' on " + m_Target.GetType(), m_Target);
			return;
		}
		int count = m_Method.GetParameters().Length;
		if (m_Parameters == null || m_Parameters.Length != count)
		{
			var old = m_Parameters;
			m_Parameters = new Parameter[count];
			for (int i = 0; i < count; i++) m_Parameters[i] = old != null && i < old.Length && old[i] != null ? old[i] : new Parameter();
		}
	}

	// Makes the call; false when there is nothing to call (a destroyed target, no such method).
	internal bool Execute()
	{
		if (m_Callback != null)
		{
			if (!ReferenceEquals(m_Target, null) && UnityEngine.Object.IsNull(m_Target)) return false;
			m_Callback();
			return true;
		}
		if (UnityEngine.Object.IsNull(m_Target)) return false;
		Cache();
		if (m_Method == null) return false;
		object[] args = null;
		if (m_Parameters != null && m_Parameters.Length > 0)
		{
			args = new object[m_Parameters.Length];
			for (int i = 0; i < args.Length; i++) args[i] = m_Parameters[i] != null ? m_Parameters[i].m_Value : null;
		}
		m_Method.Invoke(m_Target, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	bool Matches(Callback callback)
	{
		if (callback == null) return false;
		if (m_Callback != null && m_Callback.Equals(callback)) return true;
		var target = callback.Target as MonoBehaviour;
		return target != null && ReferenceEquals(target, m_Target) && m_MethodName == callback.Method.Name;
	}

	// Calls each in order; an exception is logged and the next is called.
	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var del in list.ToArray())
		{
			if (del == null) continue;
			try
			{
				del.Execute();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	// Adds the callback unless the list has it already; returns its delegate.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			Debug.LogWarning("Attempting to add a callback to a list that's null");
			return null;
		}
		foreach (var del in list)
			if (del != null && del.Matches(callback)) return del;
		var added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	// Takes the callback out of the list; false when it was not there.
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].Matches(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		return false;
	}
}
