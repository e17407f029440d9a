// Stand-in for UnityEngine's RuntimePlatform (Unity engine not available here).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}
}
