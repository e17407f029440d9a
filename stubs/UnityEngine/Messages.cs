// Stand-in for Unity's script message lookup (Unity engine not available here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Finds a message method (Awake, Update, a SendMessage or Invoke target...) by name on a
	// MonoBehaviour's runtime type: an instance method of any visibility, the most derived one,
	// with no parameter or (for a sent value) one. Cached per type.
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// withValue: prefer a method with one parameter, else take one with none.
		internal static MethodInfo Find(Type type, string name, bool withValue)
		{
			Dictionary<string, MethodInfo> methods;
			if (!s_Cache.TryGetValue(type, out methods)) s_Cache[type] = methods = new Dictionary<string, MethodInfo>();
			string key = withValue ? name + "/1" : name;
			MethodInfo method;
			if (methods.TryGetValue(key, out method)) return method;
			method = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (var m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int count = m.GetParameters().Length;
					if (count == 0 && none == null) none = m;
					else if (count == 1 && one == null) one = m;
				}
				method = withValue ? one ?? none : none;
			}
			methods[key] = method;
			return method;
		}

		// Calls it; an exception is logged (Debug.LogException) and the caller goes on.
		internal static object Call(MonoBehaviour target, MethodInfo method, object value)
		{
			try
			{
				var args = method.GetParameters().Length == 1 ? new[] { value } : null;
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
				return null;
			}
		}
	}
}
