// The host's part in the level editor's runs (`editor`): what Unity's editor offers its user besides clicks.
//   set PATH COMPONENT MEMBER VALUE   sets a field or property of the component (by its class name) on the object
//                                     at PATH, as the inspector does; MEMBER may go on through a list's element and
//                                     its field: __objectivesColors[0]._amount; "" sets the empty text
//   PARENT/#N in a path               the parent's child N (the instances of a list, which bear one name), anywhere in the path
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Hex4.Host
{
	public static class Editor
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static void Set(string[] words)
		{
			var go = Program.Find(words[1]);
			if (go == null) return;
			var component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == words[2]);
			if (component == null) { Console.WriteLine("no " + words[2] + " at " + words[1]); return; }
			object target = component;
			// "" is the empty text
			if (words[4] == "\"\"") words[4] = string.Empty;
			var parts = words[3].Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				string name = parts[i];
				int index = -1, bracket = name.IndexOf('[');
				if (bracket >= 0) { index = int.Parse(name.Substring(bracket + 1).TrimEnd(']')); name = name.Substring(0, bracket); }
				var field = target.GetType().GetField(name, Members);
				var property = field == null ? target.GetType().GetProperty(name, Members) : null;
				if (field == null && property == null) { Console.WriteLine("no member " + name + " in " + target.GetType().Name); return; }
				Type type = field != null ? field.FieldType : property.PropertyType;
				if (i == parts.Length - 1 && index < 0)
				{
					object value = type.IsEnum ? Enum.Parse(type, words[4]) : Convert.ChangeType(words[4], type);
					if (field != null) field.SetValue(target, value); else property.SetValue(target, value, null);
					Console.WriteLine("set " + words[3] + " = " + words[4]);
					return;
				}
				target = field != null ? field.GetValue(target) : property.GetValue(target, null);
				if (index >= 0 && i == parts.Length - 1)
				{
					var list = (IList)target;
					list[index] = Convert.ChangeType(words[4], list[index].GetType());
					Console.WriteLine("set " + words[3] + " = " + words[4]);
					return;
				}
				if (index >= 0) target = ((IList)target)[index];
			}
		}

		// "PARENT/#N/...": the child N of the object at PARENT, and on from there by names and #Ns; null for other paths
		public static GameObject FindChildAt(string path)
		{
			int hash = path.IndexOf("/#", StringComparison.Ordinal);
			if (hash < 0) return null;
			var go = GameObject.Find(path.Substring(0, hash));
			foreach (var part in path.Substring(hash + 1).Split('/'))
			{
				if (go == null) return null;
				int index;
				Transform next = !part.StartsWith("#") ? go.transform.Find(part)
					: int.TryParse(part.Substring(1), out index) && index < go.transform.childCount ? go.transform.GetChild(index) : null;
				go = next == null ? null : next.gameObject;
			}
			return go;
		}
	}
}
