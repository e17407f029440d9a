// Stand-in for UnityEngine's AnimationClip (Unity engine not available here).
namespace UnityEngine
{
	// A named clip of a given length in seconds (from a prefab, see PREFABS.md); it moves nothing here.
	public class AnimationClip : Object
	{
		readonly float m_Length;

		// An empty clip, one second long.
		public AnimationClip() : this(string.Empty, 1f)
		{
		}

		internal AnimationClip(string name, float length)
		{
			m_Name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }

		// Would pose the object as the clip has it at that time; nothing moves here.
		public void SampleAnimation(GameObject go, float time)
		{
		}
	}
}
