// Stand-in for Unity's Object.Instantiate copying (Unity engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Clones a GameObject tree: the objects (name, "(Clone)" added on the root, tag, layer, activeSelf),
	// their transforms, and each component as a new instance of its type with its fields copied:
	// - a game class (outside this assembly) gets what Unity serializes: public or [SerializeField]
	//   fields of serializable types (not [NonSerialized], readonly, delegates, dictionaries, interfaces);
	// - a stand-in class (in this assembly) gets all its fields except delegates and dictionaries;
	// - a reference to an object or component of the original tree points at the clone's; arrays,
	//   lists and [Serializable] classes are copied, other references shared.
	// The clone lands in the scene; its active components get Awake and OnEnable.
	internal static class ObjectCloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 10;

		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var component = original as Component;
			var sourceRoot = original as GameObject ?? (component != null ? component.m_GameObject : null);
			if (sourceRoot == null)
			{
				var copy = original.CloneShallow();
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			var root = CloneObjects(sourceRoot, map, pairs);
			root.m_Name = sourceRoot.m_Name + "(Clone)";
			foreach (var pair in pairs) CopyComponent(pair.Key, pair.Value, map);

			if (parent != null) root.m_Transform.SetParent(parent, false);
			if (placed)
			{
				root.m_Transform.position = position;
				root.m_Transform.rotation = rotation;
			}
			var clones = new List<Component>();
			foreach (var pair in pairs) clones.Add(pair.Value);
			PlayerLoop.OnCloned(clones);
			PlayerLoop.RefreshActive(root);
			return (Object)map[original];
		}

		static GameObject CloneObjects(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.m_Name, false);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			foreach (var c in source.m_Components)
			{
				Component clone;
				try
				{
					clone = (Component)Activator.CreateInstance(c.GetType(), true);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
					continue;
				}
				clone.m_GameObject = go;
				go.m_Components.Add(clone);
				if (c is Transform && go.m_Transform == null) go.m_Transform = (Transform)clone;
				map[c] = clone;
				pairs.Add(new KeyValuePair<Component, Component>(c, clone));
			}
			foreach (var child in source.m_Transform.m_Children)
			{
				var childClone = CloneObjects(child.m_GameObject, map, pairs);
				childClone.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(childClone.m_Transform);
			}
			return go;
		}

		static void CopyComponent(Component source, Component clone, Dictionary<object, object> map)
		{
			var transform = source as Transform;
			if (transform != null)
			{
				var t = (Transform)clone;
				t.m_LocalPosition = transform.m_LocalPosition;
				t.m_LocalRotation = transform.m_LocalRotation;
				t.m_LocalScale = transform.m_LocalScale;
			}
			var behaviour = source as Behaviour;
			if (behaviour != null) ((Behaviour)clone).m_Enabled = behaviour.m_Enabled;
			CopyFields(source, clone, map, 0);
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static void CopyFields(object source, object clone, Dictionary<object, object> map, int depth)
		{
			for (var type = source.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
			{
				bool standIn = type.Assembly == typeof(Object).Assembly;
				foreach (var field in type.GetFields(Fields))
				{
					if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral || IsNeverCopied(field.FieldType)) continue;
					if (!standIn && (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))
						|| !IsSerializable(field.FieldType))) continue;
					field.SetValue(clone, CopyValue(field.GetValue(source), map, depth));
				}
			}
		}

		internal static bool IsNeverCopied(Type t)
		{
			return typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t);
		}

		// The field types Unity serializes.
		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Nested collections, such as an array of lists or a List<int[]>, pass this test by
			// recursion. Unity does not serialize a collection whose elements are themselves
			// arrays or lists.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			// Every struct counts as serializable here. Unity serializes its own value types, such
			// as Vector3 and Color, but serializes a custom struct only when it is marked
			// [Serializable].
			if (t.IsValueType) return true;
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !IsNeverCopied(t);
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			var type = value.GetType();
			if (type.IsValueType || value is string) return value;
			var array = value as Array;
			if (array != null && type.GetArrayRank() == 1)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth));
				return list;
			}
			if (depth < MaxDepth && type.IsDefined(typeof(SerializableAttribute), false) && !IsNeverCopied(type))
			{
				object copy;
				try
				{
					copy = Activator.CreateInstance(type, true);
				}
				catch (MissingMethodException)
				{
					copy = RuntimeHelpers.GetUninitializedObject(type);
				}
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}
	}
}
