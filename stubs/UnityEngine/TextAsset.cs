// Stand-in for UnityEngine's TextAsset (Unity engine not available here).
using System.Text;

namespace UnityEngine
{
	// A text or binary file under Resources (see Resources.Load).
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			m_Name = name;
			m_Bytes = bytes;
		}

		// The file as UTF-8 (a byte order mark dropped).
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}

		public byte[] bytes { get { return m_Bytes; } }

		// as in Unity, the text
		public override string ToString()
		{
			return text;
		}
	}
}
