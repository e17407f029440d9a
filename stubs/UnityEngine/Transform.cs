// Stand-in for UnityEngine's Transform (Unity engine not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Every GameObject has one. World values are computed through the parent chain
	// (position, then rotation, then scale, as Unity's local-to-world matrix).
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		// worldPositionStays: keep the world position, rotation and scale under the new parent.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (Object.IsNull(parent)) parent = null;
			if (ReferenceEquals(parent, m_Parent)) return;
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("SetParent: " + name + " cannot be a child of its own child " + parent.name);
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = LossyScale();
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (parent != null) parent.m_Children.Add(this);
			if (worldPositionStays)
			{
				if (parent == null)
				{
					m_LocalPosition = worldPosition;
					m_LocalRotation = worldRotation;
					m_LocalScale = worldScale;
				}
				else
				{
					m_LocalPosition = parent.InverseTransformPoint(worldPosition);
					m_LocalRotation = Quaternion.Inverse(parent.rotation) * worldRotation;
					Vector3 parentScale = parent.LossyScale();
					m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y),
						Divide(worldScale.z, parentScale.z));
				}
			}
			PlayerLoop.RefreshActive(m_GameObject);
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, while
			// Unity throws a UnityException.
			return m_Children[index];
		}

		// A child by name, or a descendant by path "A/B"; inactive ones too.
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform current = this;
			foreach (var part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var child in current.m_Children)
					if (child.m_GameObject.m_Name == part) { next = child; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Transform root
		{
			get
			{
				var t = this;
				while (t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 LossyScale()
		{
			if (m_Parent == null) return m_LocalScale;
			Vector3 p = m_Parent.LossyScale();
			return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
		}

		// A point from this transform's local space to world space.
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 scaled = new Vector3(point.x * m_LocalScale.x, point.y * m_LocalScale.y, point.z * m_LocalScale.z);
			Vector3 inParent = m_LocalRotation * scaled + m_LocalPosition;
			return m_Parent == null ? inParent : m_Parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
			Vector3 unrotated = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
			return new Vector3(Divide(unrotated.x, m_LocalScale.x), Divide(unrotated.y, m_LocalScale.y),
				Divide(unrotated.z, m_LocalScale.z));
		}

		// Rotates by angle degrees about an axis of the transform's own space.
		public void Rotate(Vector3 axis, float angle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
		}

		public bool IsChildOf(Transform parent)
		{
			for (var t = this; t != null; t = t.m_Parent)
				if (ReferenceEquals(t, parent)) return true;
			return false;
		}

		public void SetSiblingIndex(int index)
		{
			// A transform with no parent keeps its place here, unlike Unity, where SetSiblingIndex
			// on a root object reorders it among the scene's root objects.
			if (m_Parent == null) return;
			var siblings = m_Parent.m_Children;
			siblings.Remove(this);
			siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
		}

		// foreach (Transform child in transform): the children as they were when the loop began.
		public IEnumerator GetEnumerator()
		{
			// Unity's enumerator instead reads GetChild by index at each step, so children added,
			// removed or moved during the loop change what it visits there but not here.
			return m_Children.ToArray().GetEnumerator();
		}
	}
}
