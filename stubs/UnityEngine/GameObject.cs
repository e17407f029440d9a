// Stand-in for UnityEngine's GameObject (Unity engine not available here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps an object's components in a list, its Transform added first when it has one, and adds
	/// each object made outside asset building to PlayerLoop's scene list; lookups walk that list
	/// and the Transform tree, while adding a component or changing activity hands the lifecycle
	/// calls to PlayerLoop.
	/// </summary>
	public sealed class GameObject : Object
	{
		// While above 0, new GameObjects are assets (prefabs built by Resources): outside the scene,
		// not found by Find, and their components get no messages until instantiated.
		internal static int s_AssetDepth;

		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;
		// activeInHierarchy as the components were last told (Awake/OnEnable/OnDisable).
		internal bool m_ActiveState;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			if (components == null) return;
			foreach (var type in components) AddComponent(type);
		}

		// withTransform false: a clone being built by ObjectCloner, which adds the components itself.
		internal GameObject(string name, bool withTransform)
		{
			m_Name = name;
			m_InScene = s_AssetDepth == 0;
			if (m_InScene) PlayerLoop.s_GameObjects.Add(this);
			if (!withTransform) return;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_ActiveState = m_InScene;
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is taken as a tag here; Unity throws when the tag is not one defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }

		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf) return false;
				var parent = m_Transform != null ? m_Transform.m_Parent : null;
				return parent == null || parent.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			PlayerLoop.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Awake (and OnEnable) run at once when the object is active; Start before its first Update.
		// A RectTransform takes the place of the object's Transform (see UseRectTransform).
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform)) return UseRectTransform();
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract
				|| componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add " + componentType + " to " + m_Name);
				return null;
			}
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (required.m_Type != null && GetComponent(required.m_Type) == null) AddComponent(required.m_Type);
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance(componentType, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			component.m_GameObject = this;
			m_Components.Add(component);
			PlayerLoop.OnComponentAdded(component);
			return component;
		}

		// The object's Transform becomes a RectTransform at the same place in the tree, as Unity's UI
		// objects have; a reference to the old Transform then compares equal to null.
		internal RectTransform UseRectTransform()
		{
			var rect = m_Transform as RectTransform;
			if (rect != null) return rect;
			var old = m_Transform;
			rect = new RectTransform();
			rect.m_GameObject = this;
			rect.m_LocalPosition = old.m_LocalPosition;
			rect.m_LocalRotation = old.m_LocalRotation;
			rect.m_LocalScale = old.m_LocalScale;
			rect.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
			foreach (var child in old.m_Children)
			{
				child.m_Parent = rect;
				rect.m_Children.Add(child);
			}
			old.m_Children.Clear();
			old.m_Parent = null;
			old.m_Destroyed = true;
			m_Components[m_Components.IndexOf(old)] = rect;
			m_Transform = rect;
			return rect;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (var c in m_Components)
				if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			foreach (var c in m_Components)
				if (c is T) result.Add((T)(object)c);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		// Depth first, this object first; inactive objects only with includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return default(T);
			foreach (var c in m_Components)
				if (c is T) return (T)(object)c;
			foreach (var child in m_Transform.m_Children)
			{
				var found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var result = new List<T>();
			CollectInChildren(result, includeInactive);
			return result.ToArray();
		}

		void CollectInChildren<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in m_Components)
				if (c is T) result.Add((T)(object)c);
			foreach (var child in m_Transform.m_Children)
				child.m_GameObject.CollectInChildren(result, includeInactive);
		}

		// This object, then its parents; only active objects.
		public T GetComponentInParent<T>()
		{
			for (var t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				foreach (var c in t.m_GameObject.m_Components)
					if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		// An active object of the scene by name, or by path "A/B" ("/A/B": A is a root object).
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (var go in PlayerLoop.s_GameObjects)
					if (!go.m_Destroyed && go.m_Name == name && go.activeInHierarchy) return go;
				return null;
			}
			bool rooted = name.StartsWith("/");
			var path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (var go in PlayerLoop.s_GameObjects)
			{
				if (go.m_Destroyed || go.m_Name != first || (rooted && go.m_Transform.m_Parent != null)) continue;
				var found = rest == null ? go.m_Transform : go.m_Transform.Find(rest);
				if (found != null && found.m_GameObject.activeInHierarchy) return found.m_GameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined just finds nothing here, in this method and in
		/// FindGameObjectWithTag, unlike Unity, which throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var result = new List<GameObject>();
			foreach (var go in PlayerLoop.s_GameObjects)
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) result.Add(go);
			return result.ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in PlayerLoop.s_GameObjects)
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		// Calls the method on every MonoBehaviour of this (active) object, enabled or not.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		// SendMessage to this object and all its children.
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			var all = new List<GameObject>();
			PlayerLoop.CollectTree(this, all);
			bool received = false;
			foreach (var go in all)
				if (go.Deliver(methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Deliver(string methodName, object value)
		{
			if (m_Destroyed || !activeInHierarchy) return false;
			bool received = false;
			foreach (var c in m_Components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (PlayerLoop.SendWithValue(mb, methodName, value)) received = true;
			}
			return received;
		}
	}
}
