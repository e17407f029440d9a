// Stand-in for Unity's prefab loading (Unity engine not available here); not a Unity API: Resources uses it.
//
// A prefab is a plain text file Resources/<path>.prefab, built by Resources.Load("<path>"). Format (also
// in PREFABS.md beside this file):
//
//   # a comment                          blank lines and lines starting with # are skipped
//   + Alsanor.Hex4.PauseView             a component on the root object (named after the file)
//       caption = Paused                 a value for one of its fields (nested under the + line)
//       closeButton = Panel/Close        a reference to an object of the prefab (or its component)
//   active = false                       a setting of the root object itself
//   Panel                                a child object: its own lines nested under it, the same way
//       + UIPanel
//       Close
//           + UIButton
//
// Nesting is by indentation (tabs or spaces, a tab counting 4): a line belongs to the nearest line above
// it that is less indented.
// Under an object:
//   + Type          adds a component: a full type name, or a bare class name that only one loaded type
//                   has; "+ RectTransform" makes the object's Transform a RectTransform;
//   key = value     sets the object: active, tag, layer, position, rotation (Euler degrees), scale (local);
//   any other line  a child object of that name.
// Under a component:
//   field = value, field[i] = value, field += value (appends to an array or list),
//   a.b = value     (a field of a [Serializable] class or struct field).
// Values:
//   text            as it stands; in double quotes to keep spaces at the ends or to write \n \t \" \\;
//   numbers, bools  1.5, true; enums: names (A, B for flags) or numbers;
//   structs         Vector2/3, Color, Rect...: their numbers in field order (x y z, r g b a);
//   [N]             an array or list of N elements;
//   null            the field stays null (not filled, below);
//   objects         a GameObject, Transform or component field: a path from the root ("." the root,
//                   "Panel/Close" a descendant), the component of the field's type on it, or "path:Type";
//   assets          "@path": Resources.Load of that path (a prefab itself for a GameObject field, a Sprite,
//                   Texture, TextAsset...), "@path:Type" a component on that prefab's root;
//   AnimationClip   "name length" (seconds; the last word when it is a number, else 1 s; quote a name
//                   that ends in a number).
// Game classes take their serialized fields only (public or [SerializeField], not [NonSerialized],
// static or readonly); stand-ins (Animation's clip and clips, Animator's state, Camera's
// orthographicSize, NGUI's...) any field or property, or their field m_Name for "name".
//
// Then, as Unity's loader hands every serialized reference an object, each serialized field of a game
// class (public or [SerializeField], not [HideInInspector]/[NonSerialized]) still null gets one: a
// GameObject or (non-abstract) component field a blank child object named after the field, with that
// component (a Transform field: the child's own); a string ""; an array or list an empty one (one of a
// size the file gave keeps it, each null GameObject or component element getting a blank child
// "field[i]"); a [Serializable] class a new instance. What is made so is filled in turn (to a depth of
// 4, and not with a type already being filled). Interface fields and "null" values stay null.
//
// GameObjects made here are assets (GameObject.s_AssetDepth > 0): outside the scene, without messages
// until instantiated. Errors are logged (Debug.LogError with the file and line); that line is skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxFillDepth = 4;

		sealed class Line
		{
			internal int m_Number;
			internal int m_Indent;
			internal string m_Text;
			internal readonly List<Line> m_Children = new List<Line>();
		}

		// A field, property or element that a value goes into.
		sealed class Slot
		{
			internal Type m_Type;
			internal Func<object> m_Get;
			internal Action<object> m_Set;
		}

		sealed class Build
		{
			internal string m_File;
			internal GameObject m_Root;
			// Each component of a "+" line and the lines that set its fields, in file order.
			internal readonly List<KeyValuePair<Component, Line>> m_Components = new List<KeyValuePair<Component, Line>>();
			// Fields given "null", which stay null.
			internal readonly HashSet<KeyValuePair<object, FieldInfo>> m_Nulls = new HashSet<KeyValuePair<object, FieldInfo>>(new PairComparer());
		}

		sealed class PairComparer : IEqualityComparer<KeyValuePair<object, FieldInfo>>
		{
			public bool Equals(KeyValuePair<object, FieldInfo> x, KeyValuePair<object, FieldInfo> y)
			{
				return ReferenceEquals(x.Key, y.Key) && x.Value == y.Value;
			}

			public int GetHashCode(KeyValuePair<object, FieldInfo> pair)
			{
				return RuntimeHelpers.GetHashCode(pair.Key) ^ pair.Value.GetHashCode();
			}
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static readonly HashSet<string> s_Building = new HashSet<string>();

		// The prefab asset built from the file (null when it names itself through @path).
		internal static GameObject Load(string file)
		{
			if (!s_Building.Add(file))
			{
				Debug.LogError("Prefab " + file + " refers to itself");
				return null;
			}
			GameObject.s_AssetDepth++;
			try
			{
				var build = new Build { m_File = file };
				var top = Parse(file);
				build.m_Root = new GameObject(Path.GetFileNameWithoutExtension(file));
				BuildObject(build, build.m_Root, top);
				foreach (var pair in build.m_Components)
					foreach (var line in pair.Value.m_Children) SetField(build, pair.Key, line);
				// Every component of the tree (also those added for a RequireComponent), before any blank child.
				var objects = new List<GameObject>();
				PlayerLoop.CollectTree(build.m_Root, objects);
				var components = objects.SelectMany(go => go.m_Components).ToArray();
				foreach (var component in components) Fill(build, component, component.m_GameObject, 0, new HashSet<Type>());
				return build.m_Root;
			}
			finally
			{
				GameObject.s_AssetDepth--;
				s_Building.Remove(file);
			}
		}

		static void Error(Build build, Line line, string message)
		{
			Debug.LogError("Prefab " + build.m_File + (line != null ? ":" + line.m_Number : "") + ": " + message);
		}

		// ---- lines

		// The lines as a tree by indentation (a tab counts as 4 spaces); the top lines under an empty one.
		static Line Parse(string file)
		{
			var top = new Line { m_Indent = -1 };
			var open = new Stack<Line>();
			open.Push(top);
			int number = 0;
			foreach (var raw in File.ReadAllLines(file))
			{
				number++;
				string text = raw.Trim();
				if (text.Length == 0 || text[0] == '#') continue;
				int indent = 0;
				foreach (char c in raw)
				{
					if (c == ' ') indent++;
					else if (c == '\t') indent += 4;
					else break;
				}
				while (open.Peek().m_Indent >= indent) open.Pop();
				var line = new Line { m_Number = number, m_Indent = indent, m_Text = text };
				open.Peek().m_Children.Add(line);
				open.Push(line);
			}
			return top;
		}

		// "key = value", "key += value": false when the line has no '='.
		static bool SplitAssignment(string text, out string key, out string value, out bool append)
		{
			key = value = null;
			append = false;
			int eq = text.IndexOf('=');
			if (eq <= 0) return false;
			append = text[eq - 1] == '+';
			key = text.Substring(0, append ? eq - 1 : eq).Trim();
			value = text.Substring(eq + 1).Trim();
			return key.Length > 0;
		}

		// ---- objects and components

		static void BuildObject(Build build, GameObject go, Line node)
		{
			foreach (var line in node.m_Children)
			{
				string key, value;
				bool append;
				if (line.m_Text.StartsWith("+", StringComparison.Ordinal))
				{
					string typeName = line.m_Text.Substring(1).Trim();
					var type = FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Error(build, line, "no component type " + typeName);
						continue;
					}
					// One that a RequireComponent of an earlier line added is taken, as the prefab has one.
					var component = go.m_Components.FirstOrDefault(c => c.GetType() == type
						&& !build.m_Components.Any(pair => ReferenceEquals(pair.Key, c))) ?? go.AddComponent(type);
					if (component == null)
					{
						Error(build, line, "cannot add " + typeName);
						continue;
					}
					build.m_Components.Add(new KeyValuePair<Component, Line>(component, line));
				}
				else if (SplitAssignment(line.m_Text, out key, out value, out append))
				{
					SetObject(build, go, line, key, value);
					if (line.m_Children.Count > 0) Error(build, line.m_Children[0], "nothing may be nested under a setting");
				}
				else
				{
					var child = new GameObject(line.m_Text);
					child.transform.SetParent(go.transform, false);
					BuildObject(build, child, line);
				}
			}
		}

		static void SetObject(Build build, GameObject go, Line line, string key, string value)
		{
			try
			{
				switch (key)
				{
					case "active": go.SetActive((bool)ParsePlain(value, typeof(bool))); break;
					case "tag": go.tag = Unquote(value); break;
					case "layer": go.layer = (int)ParsePlain(value, typeof(int)); break;
					case "position": go.transform.localPosition = (Vector3)ParsePlain(value, typeof(Vector3)); break;
					case "rotation": go.transform.localEulerAngles = (Vector3)ParsePlain(value, typeof(Vector3)); break;
					case "scale": go.transform.localScale = (Vector3)ParsePlain(value, typeof(Vector3)); break;
					default: Error(build, line, "no object setting " + key + " (active, tag, layer, position, rotation, scale)"); break;
				}
			}
			catch (FormatException e)
			{
				Error(build, line, e.Message);
			}
		}

		// A type by full name, else by bare name when only one loaded type has it (cached).
		static Type FindType(string name)
		{
			Type type;
			if (s_Types.TryGetValue(name, out type)) return type;
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var assembly in assemblies)
			{
				type = assembly.GetType(name, false);
				if (type != null) break;
			}
			if (type == null && name.IndexOf('.') < 0)
			{
				var found = new List<Type>();
				foreach (var assembly in assemblies)
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types.Where(t => t != null).ToArray();
					}
					foreach (var t in types)
						if (t.Name == name && !t.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(t)) found.Add(t);
				}
				if (found.Count == 1) type = found[0];
				else if (found.Count > 1)
					Debug.LogError("Prefab component " + name + " is ambiguous: " + string.Join(", ", found.Select(t => t.FullName)));
			}
			s_Types[name] = type;
			return type;
		}

		static bool IsStandIn(Type type)
		{
			return type.Assembly == typeof(Object).Assembly;
		}

		// A type of the game's own (not a stand-in nor .NET's, whose [Serializable] types Unity does not serialize).
		static bool IsGameType(Type type)
		{
			return !IsStandIn(type) && type.Assembly != typeof(object).Assembly
				&& (type.Namespace == null || (type.Namespace != "System" && !type.Namespace.StartsWith("System.", StringComparison.Ordinal)));
		}

		// ---- field values

		static void SetField(Build build, Component component, Line line)
		{
			string key, value;
			bool append;
			if (!SplitAssignment(line.m_Text, out key, out value, out append))
			{
				Error(build, line, "expected field = value");
				return;
			}
			if (line.m_Children.Count > 0) Error(build, line.m_Children[0], "nothing may be nested under a field");
			try
			{
				FieldInfo topField;
				var slot = Resolve(component, key, out topField);
				if (append)
				{
					var elementType = ElementType(slot.m_Type);
					if (elementType == null) throw new FormatException(key + " is no array or list");
					Append(slot, ParseValue(build, value, elementType));
					return;
				}
				int size;
				if (ElementType(slot.m_Type) != null && TryParseSize(value, out size))
				{
					Resize(slot, size);
					return;
				}
				var parsed = ParseValue(build, value, slot.m_Type);
				slot.m_Set(parsed);
				if (parsed == null && topField != null && key.IndexOfAny(new[] { '.', '[' }) < 0)
					build.m_Nulls.Add(new KeyValuePair<object, FieldInfo>(component, topField));
			}
			catch (Exception e)
			{
				var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Error(build, line, inner.Message);
			}
		}

		// The slot for "a.b[2].c" on the component; topField: the field of "a" (null for a property).
		static Slot Resolve(Component component, string key, out FieldInfo topField)
		{
			topField = null;
			Slot slot = null;
			object target = component;
			Slot holder = null;
			string[] parts = key.Split('.');
			for (int p = 0; p < parts.Length; p++)
			{
				string part = parts[p].Trim();
				int index = -1;
				int bracket = part.IndexOf('[');
				if (bracket >= 0)
				{
					if (!part.EndsWith("]", StringComparison.Ordinal)
						|| !int.TryParse(part.Substring(bracket + 1, part.Length - bracket - 2), NumberStyles.None, CultureInfo.InvariantCulture, out index))
						throw new FormatException("bad index in " + key);
					part = part.Substring(0, bracket);
				}
				if (slot != null)
				{
					holder = slot;
					target = Instance(slot, key);
				}
				FieldInfo field;
				slot = MemberSlot(target, part, out field);
				if (holder != null && target.GetType().IsValueType)
				{
					// A boxed struct: set in the box, then the box back where it is held.
					object box = target;
					Action<object> inner = slot.m_Set, outer = holder.m_Set;
					slot.m_Set = v =>
					{
						inner(v);
						outer(box);
					};
				}
				if (p == 0) topField = field;
				if (index >= 0) slot = ElementSlot(slot, index, key);
			}
			return slot;
		}

		// The object in the slot, made when null (a [Serializable] class), to set its fields.
		static object Instance(Slot slot, string key)
		{
			var value = slot.m_Get();
			if (value != null) return value;
			var type = slot.m_Type;
			if (type.IsValueType || type.IsAbstract || typeof(Object).IsAssignableFrom(type) || type == typeof(string) || ElementType(type) != null)
				throw new FormatException(key + ": " + type.Name + " has no fields to set");
			value = NewInstance(type);
			slot.m_Set(value);
			return value;
		}

		static object NewInstance(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		// A field or property of the object by name (or the stand-in field m_Name). A struct held in
		// another slot is written back through it by the caller's slot (boxed values are set in place).
		static Slot MemberSlot(object target, string name, out FieldInfo fieldFound)
		{
			fieldFound = null;
			string mName = "m_" + char.ToUpperInvariant(name[0]) + name.Substring(1);
			for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (var candidate in new[] { name, mName })
				{
					var field = type.GetField(candidate, Members);
					if (field != null && !field.IsLiteral)
					{
						if (!IsStandIn(type) && !IsSerializedField(field))
							throw new MissingMemberException(type.Name + "." + name + " is not a serialized field");
						fieldFound = field;
						return new Slot { m_Type = field.FieldType, m_Get = () => field.GetValue(target), m_Set = v => field.SetValue(target, v) };
					}
					var property = type.GetProperty(candidate, Members);
					if (property != null && property.GetIndexParameters().Length == 0 && IsStandIn(type))
					{
						if (property.SetMethod == null) throw new MissingMemberException(type.Name + "." + name + " cannot be set");
						return new Slot { m_Type = property.PropertyType, m_Get = () => property.GetValue(target), m_Set = v => property.SetValue(target, v) };
					}
				}
			}
			throw new MissingMemberException(target.GetType().Name + " has no field " + name);
		}

		// Public or [SerializeField], not [NonSerialized], static or readonly: what Unity serializes.
		static bool IsSerializedField(FieldInfo field)
		{
			return !field.IsStatic && !field.IsInitOnly && !field.IsLiteral
				&& (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
				&& !field.IsDefined(typeof(NonSerializedAttribute), false)
				&& ObjectCloner.IsSerializable(field.FieldType);
		}

		static Type ElementType(Type type)
		{
			if (type.IsArray && type.GetArrayRank() == 1) return type.GetElementType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
			return null;
		}

		// Element index of an array or list slot; a shorter one grows to hold it.
		static Slot ElementSlot(Slot collection, int index, string key)
		{
			var elementType = ElementType(collection.m_Type);
			if (elementType == null) throw new FormatException(key + ": not an array or list");
			return new Slot
			{
				m_Type = elementType,
				m_Get = () =>
				{
					var list = collection.m_Get() as IList;
					return list != null && index < list.Count ? list[index] : null;
				},
				m_Set = v =>
				{
					if (Count(collection) <= index) Resize(collection, index + 1);
					((IList)collection.m_Get())[index] = v;
				}
			};
		}

		static int Count(Slot collection)
		{
			var list = collection.m_Get() as IList;
			return list == null ? 0 : list.Count;
		}

		// size elements, keeping those there (new ones: default values).
		static void Resize(Slot collection, int size)
		{
			var elementType = ElementType(collection.m_Type);
			var old = collection.m_Get() as IList;
			if (collection.m_Type.IsArray)
			{
				var array = Array.CreateInstance(elementType, size);
				for (int i = 0; old != null && i < Math.Min(size, old.Count); i++) array.SetValue(old[i], i);
				collection.m_Set(array);
				return;
			}
			var list = old ?? (IList)Activator.CreateInstance(collection.m_Type);
			while (list.Count > size) list.RemoveAt(list.Count - 1);
			while (list.Count < size) list.Add(elementType.IsValueType ? Activator.CreateInstance(elementType) : null);
			collection.m_Set(list);
		}

		static void Append(Slot collection, object value)
		{
			int count = Count(collection);
			Resize(collection, count + 1);
			((IList)collection.m_Get())[count] = value;
		}

		static bool TryParseSize(string value, out int size)
		{
			size = 0;
			return value.Length > 2 && value[0] == '[' && value[value.Length - 1] == ']'
				&& int.TryParse(value.Substring(1, value.Length - 2).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out size);
		}

		static object ParseValue(Build build, string value, Type type)
		{
			if (value == "null" && !type.IsValueType) return null;
			if (typeof(Object).IsAssignableFrom(type)) return ParseObject(build, value, type);
			// an object-typed value (an EventDelegate parameter's): an object of this prefab, a component with ":Type"
			if (type == typeof(object)) return ParseObject(build, value, value.Contains(":") ? typeof(Component) : typeof(GameObject));
			return ParsePlain(value, type);
		}

		// Text, numbers, bools, enums and structs of numbers.
		static object ParsePlain(string value, Type type)
		{
			var invariant = CultureInfo.InvariantCulture;
			try
			{
				if (type == typeof(string)) return Unquote(value);
				if (type == typeof(bool)) return bool.Parse(value);
				if (type.IsEnum) return Enum.Parse(type, value);
				if (type == typeof(char)) return Unquote(value)[0];
				if (type.IsPrimitive) return Convert.ChangeType(double.Parse(value, NumberStyles.Float, invariant), type, invariant);
				if (type == typeof(decimal)) return decimal.Parse(value, NumberStyles.Float, invariant);
			}
			catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				throw new FormatException("cannot read " + value + " as " + type.Name);
			}
			if (type.IsValueType)
			{
				var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				var numbers = value.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length == 0 || fields.Any(f => f.FieldType != typeof(float) && f.FieldType != typeof(int) && f.FieldType != typeof(byte)))
					throw new FormatException(type.Name + " is not a struct of numbers: set its fields one by one");
				if (numbers.Length > fields.Length) throw new FormatException("too many numbers for " + type.Name + ": " + value);
				object box = Activator.CreateInstance(type);
				for (int i = 0; i < numbers.Length; i++) fields[i].SetValue(box, ParsePlain(numbers[i], fields[i].FieldType));
				return box;
			}
			throw new FormatException(type.Name + " cannot be written as a value: set its fields (" + type.Name + ".field = value)");
		}

		static string Unquote(string value)
		{
			if (value.Length < 2 || value[0] != '"' || value[value.Length - 1] != '"') return value;
			var sb = new StringBuilder();
			for (int i = 1; i < value.Length - 1; i++)
			{
				char c = value[i];
				if (c == '\\' && i + 1 < value.Length - 1)
				{
					char n = value[++i];
					sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		// References: an object or component of this prefab by path, an asset by @path, an AnimationClip.
		static object ParseObject(Build build, string value, Type type)
		{
			if (type == typeof(AnimationClip))
			{
				// "name length": the last word is the length when it is a number; a name may be quoted.
				string clipName = value, rest = "";
				if (value.StartsWith("\"", StringComparison.Ordinal) && value.IndexOf('"', 1) > 0)
				{
					int end = value.IndexOf('"', 1);
					clipName = value.Substring(1, end - 1);
					rest = value.Substring(end + 1).Trim();
				}
				else
				{
					int space = value.LastIndexOfAny(new[] { ' ', '\t' });
					float number;
					if (space > 0 && float.TryParse(value.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					{
						clipName = value.Substring(0, space).Trim();
						rest = value.Substring(space + 1);
					}
				}
				float length = rest.Length > 0 ? (float)ParsePlain(rest, typeof(float)) : 1f;
				return new AnimationClip(clipName, length);
			}
			string path = value, typeName = null;
			int colon = value.LastIndexOf(':');
			if (colon >= 0)
			{
				path = value.Substring(0, colon).Trim();
				typeName = value.Substring(colon + 1).Trim();
			}
			Type wanted = type;
			if (typeName != null)
			{
				wanted = FindType(typeName);
				if (wanted == null || !type.IsAssignableFrom(wanted)) throw new FormatException("no " + type.Name + " type " + typeName);
			}
			GameObject go;
			if (path.StartsWith("@", StringComparison.Ordinal))
			{
				string assetPath = path.Substring(1).Trim();
				if (!typeof(Component).IsAssignableFrom(wanted) && wanted != typeof(GameObject))
				{
					var asset = Resources.Load(assetPath, wanted);
					if (asset == null) throw new FormatException("no " + wanted.Name + " at Resources path " + assetPath);
					return asset;
				}
				go = Resources.Load(assetPath, typeof(GameObject)) as GameObject;
				if (go == null) throw new FormatException("no prefab at Resources path " + assetPath);
			}
			else
			{
				if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
					throw new FormatException("a " + type.Name + " is an asset: @path");
				var t = path == "." ? build.m_Root.transform : build.m_Root.transform.Find(path);
				if (t == null) throw new FormatException("no object " + path + " in the prefab");
				go = t.gameObject;
			}
			if (wanted == typeof(GameObject)) return go;
			var component = go.GetComponent(wanted);
			if (component == null) throw new FormatException("no " + wanted.Name + " on " + path);
			return component;
		}

		// ---- defaults for what the file leaves null

		static void Fill(Build build, object target, GameObject owner, int depth, HashSet<Type> filling)
		{
			var targetType = target.GetType();
			if (!filling.Add(targetType)) return;
			try
			{
				for (var type = targetType; type != null && type != typeof(object) && !IsStandIn(type); type = type.BaseType)
				{
					foreach (var field in type.GetFields(Members))
					{
						if (!IsSerializedField(field) || field.IsDefined(typeof(HideInInspector), false)
							|| build.m_Nulls.Contains(new KeyValuePair<object, FieldInfo>(target, field))) continue;
						var value = field.GetValue(target);
						var filled = FillValue(build, field.FieldType, value, field.Name, owner, depth, filling);
						if (!ReferenceEquals(filled, value) || field.FieldType.IsValueType) field.SetValue(target, filled);
					}
				}
			}
			finally
			{
				filling.Remove(targetType);
			}
		}

		// The value to keep in a field of that type holding value (the same one when nothing is to fill).
		static object FillValue(Build build, Type type, object value, string name, GameObject owner, int depth, HashSet<Type> filling)
		{
			var obj = value as Object;
			if (type == typeof(string)) return value ?? "";
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (value != null && !Object.IsNull(obj)) return value;
				return BlankChild(build, type, name, owner, depth, filling);
			}
			var elementType = ElementType(type);
			if (elementType != null)
			{
				var list = value as IList;
				if (list == null)
					return type.IsArray ? (object)Array.CreateInstance(elementType, 0) : Activator.CreateInstance(type);
				for (int i = 0; i < list.Count; i++)
				{
					var item = list[i];
					var filled = FillValue(build, elementType, item, name + "[" + i + "]", owner, depth, filling);
					if (!ReferenceEquals(filled, item) || elementType.IsValueType) list[i] = filled;
				}
				return value;
			}
			if (typeof(Object).IsAssignableFrom(type) || type.IsPrimitive || type.IsEnum || !IsGameType(type)
				|| !type.IsDefined(typeof(SerializableAttribute), false) || type.IsAbstract || depth >= MaxFillDepth)
				return value;
			if (!type.IsValueType && value == null) value = NewInstance(type);
			Fill(build, value, owner, depth + 1, filling);
			return value;
		}

		// A blank child named after the field, with the field's component (its fields filled in turn).
		static object BlankChild(Build build, Type type, string name, GameObject owner, int depth, HashSet<Type> filling)
		{
			if (type.IsAbstract || depth >= MaxFillDepth || filling.Contains(type)) return null;
			var child = new GameObject(name);
			child.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) return child;
			if (type == typeof(Transform)) return child.transform;
			var component = child.AddComponent(type);
			if (component != null && !IsStandIn(type)) Fill(build, component, child, depth + 1, filling);
			return component;
		}
	}
}
