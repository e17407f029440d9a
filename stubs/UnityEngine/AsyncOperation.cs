// Stand-in for UnityEngine's AsyncOperation (Unity engine not available here).
namespace UnityEngine
{
	// Nothing loads in the background here: an operation is done when it is returned.
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always 1 here; in Unity it rises from 0 while loading.
		/// </summary>
		public float progress { get { return 1f; } }
	}
}
