// Stand-in for UnityEngine's Sprite (Unity engine not available here).
namespace UnityEngine
{
	// A rectangle of a texture. Art is blank here: only the sizes are kept.
	public class Sprite : Object
	{
		// Unity's default import setting: 100 texture pixels make one world unit.
		internal const float PixelsPerUnit = 100f;

		Texture2D m_Texture;
		Rect m_Rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { m_Texture = texture, m_Rect = rect, m_Name = "" };
		}

		public Rect rect { get { return m_Rect; } }

		public Texture2D texture { get { return m_Texture; } }
	}
}
