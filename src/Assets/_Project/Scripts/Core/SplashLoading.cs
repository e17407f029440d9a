using UnityEngine;

namespace Alsanor.Hex4
{
	// The splash shown until the loading scene is up; the loading handler fades it out when it starts.
	public class SplashLoading : MonoBehaviour
	{
		private const float FADE_OUT_DURATION = 0.5f;

		public void FadeOut()
		{
			Destroy(gameObject, FADE_OUT_DURATION);
		}
	}
}
