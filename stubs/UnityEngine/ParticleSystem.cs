// Stand-in for UnityEngine's ParticleSystem (Unity engine not available here).
namespace UnityEngine
{
	// Nothing is drawn here: it keeps whether it emits.
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}
}
