// Stand-in for UnityEngine's Renderer, SpriteRenderer and MeshRenderer (Unity engine not available here).
namespace UnityEngine
{
	// Nothing is drawn here: a renderer keeps its settings.
	public class Renderer : Component
	{
		// Each renderer's own: Instantiate does not copy it (NonSerialized), a clone makes its own.
		[System.NonSerialized] Material m_Material;

		public bool enabled { get; set; } = true;

		public int sortingOrder { get; set; }

		public string sortingLayerName { get; set; } = "Default";

		public int sortingLayerID { get; set; }

		// The renderer's own material (made on first use, as Unity instantiates it).
		public Material material
		{
			get
			{
				if (m_Material == null) m_Material = new Material { m_Name = m_GameObject != null ? m_GameObject.m_Name : "" };
				return m_Material;
			}
			set { m_Material = value; }
		}

		// Where it is drawn in world space (see SpriteRenderer); a point at the object's position here.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;

		// The sprite's size (its pixels at 100 a unit) times the object's world scale, around its position.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 scale = transform.LossyScale();
				var r = sprite.rect;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(r.width / Sprite.PixelsPerUnit * scale.x),
					Mathf.Abs(r.height / Sprite.PixelsPerUnit * scale.y), 0f));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
