using UnityEngine;

namespace Alsanor.Hex4
{
	// Starts the app for the level editor: an object with it in the scene, ahead of the app's ContextView,
	// makes the start an editing one (InitApp, the custom levels' checks).
	public class EditorLoader : MonoBehaviour
	{
		/// <summary>
		/// True from this object's Awake until it is destroyed.
		/// </summary>
		public static bool isActive { get; private set; }

		/// <summary>
		/// Must run before the app's start reads isActive, hence ahead of ContextView.
		/// </summary>
		void Awake()
		{
			isActive = true;
		}

		// the editor's scene unloaded: a later start is a playing one
		void OnDestroy()
		{
			isActive = false;
		}
	}
}
