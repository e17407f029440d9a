// Stand-in for UnityEngine's Bounds (Unity engine not available here).
namespace UnityEngine
{
	// An axis-aligned box by its center and size (a renderer's extent in world space).
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Size;

		internal Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Size = size;
		}

		public Vector3 size { get { return m_Size; } }
	}
}
