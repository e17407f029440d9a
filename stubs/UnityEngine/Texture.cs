// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture and TextureFormat (Unity engine not available here).
namespace UnityEngine
{
	// Art is blank here: a texture has a size but no pixels.
	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public virtual int width { get { return m_Width; } }

		public virtual int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		// Takes the size of the PNG or JPG image in data (its pixels are not decoded); false when data
		// is no such image, and the texture is left as it was.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageFiles.ReadSize(data, out w, out h)) return false;
			m_Width = w;
			m_Height = h;
			return true;
		}

		// Blank pixels (transparent black), row by row.
		public Color[] GetPixels()
		{
			return new Color[m_Width * m_Height];
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length != blockWidth * blockHeight)
				throw new System.ArgumentException("Array size must be at least width*height");
		}

		// Nothing is on the screen to read.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		// A PNG file of the texture's size, blank.
		public byte[] EncodeToPNG()
		{
			return ImageFiles.BlankPng(m_Width, m_Height);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}

		public static RenderTexture active { get; set; }
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}
}
