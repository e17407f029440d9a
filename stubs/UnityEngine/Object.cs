// Stand-in for UnityEngine's Object (Unity engine not available here).
using System;

namespace UnityEngine
{
	// Base of every engine object. A destroyed object compares equal to null and converts to false,
	// as Unity's "fake null" does.
	public class Object
	{
		internal string m_Name;
		internal bool m_Destroyed;

		public string name
		{
			get
			{
				var component = this as Component;
				if (component != null && component.m_GameObject != null) return component.m_GameObject.m_Name;
				return m_Name;
			}
			set
			{
				var component = this as Component;
				if (component != null && component.m_GameObject != null) component.m_GameObject.m_Name = value;
				else m_Name = value;
			}
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		internal Object CloneShallow()
		{
			return (Object)MemberwiseClone();
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Instantiate clones a GameObject with its children and components (a Component: its GameObject,
		// returning the clone's matching component). See ObjectCloner for what is copied.
		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCloner.Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)ObjectCloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		// Marks the object for destruction at the end of the frame (after the delay t, in game time).
		public static void Destroy(Object obj)
		{
			PlayerLoop.MarkForDestroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			PlayerLoop.MarkForDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		// allowDestroyingAssets: an asset (a loaded prefab) may be destroyed too; it is then dropped
		// from what Resources hands out.
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			var go = obj as GameObject ?? (obj is Component ? ((Component)obj).m_GameObject : null);
			if (go != null && !go.m_InScene && !allowDestroyingAssets)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			PlayerLoop.DestroyNow(obj);
		}

		// There are no scene loads here: objects live until destroyed (or PlayerLoop.Reset).
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// The first component (or GameObject) of that type on an active object of the scene.
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in PlayerLoop.s_GameObjects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (var c in go.m_Components)
					if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
	}
}
