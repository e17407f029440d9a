// Stand-in for UnityEngine's colliders and 2D physics types (Unity engine not available here).
namespace UnityEngine
{
	// There is no physics here: colliders only keep whether they are enabled (NGUI's input stand-in
	// may look at that), and no collision or trigger message is ever sent.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class Collider2D : Behaviour
	{
	}

	public class EdgeCollider2D : Collider2D
	{
	}

	public class Rigidbody2D : Component
	{
		// No physics: the force is dropped.
		public void AddForce(Vector2 force)
		{
		}
	}

	// What OnCollisionEnter2D receives (never sent here).
	public class Collision2D
	{
		internal Rigidbody2D m_Rigidbody;
		internal Collider2D m_Collider;

		public Rigidbody2D rigidbody { get { return m_Rigidbody; } }

		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
	}
}
