// Stand-in for UnityEngine's Material (Unity engine not available here).
namespace UnityEngine
{
	// Nothing is drawn here: a material keeps its color.
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}
}
