// Stand-in for UnityEngine's Camera (Unity engine not available here).
namespace UnityEngine
{
	// Nothing is drawn here. A camera maps between world and screen (Screen.width x Screen.height pixels,
	// origin bottom left) as an orthographic camera looking along +z: the view is centered on the
	// camera's position and is 2 * orthographicSize world units high (Unity's default 5; a prefab may
	// set "orthographicSize"); its rotation is not taken into account.
	public class Camera : Behaviour
	{
		internal float m_OrthographicSize = 5f;

		// The first enabled camera tagged "MainCamera" on an active object of the scene, as in Unity
		// (the scene's builder makes it).
		public static Camera main
		{
			get
			{
				foreach (var go in PlayerLoop.s_GameObjects)
				{
					if (go.m_Destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					var camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled) return camera;
				}
				return null;
			}
		}

		public RenderTexture targetTexture { get; set; }

		public void Render()
		{
		}

		// z of the result: the distance from the camera along its view.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float unitsToPixels = Screen.height / (2f * m_OrthographicSize);
			return new Vector3((position.x - eye.x) * unitsToPixels + Screen.width / 2f,
				(position.y - eye.y) * unitsToPixels + Screen.height / 2f, position.z - eye.z);
		}

		// z of the argument: the distance from the camera along its view.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float pixelsToUnits = 2f * m_OrthographicSize / Screen.height;
			return new Vector3((position.x - Screen.width / 2f) * pixelsToUnits + eye.x,
				(position.y - Screen.height / 2f) * pixelsToUnits + eye.y, position.z + eye.z);
		}
	}
}
