// The main scene's root objects, as the Unity scene holds them: the Services object with the service
// components BindServices looks up, the UI roots, and last the app's ContextView, whose Awake starts the app.
using System.Collections.Generic;
using Alsanor.Hex4;
using UnityEngine;

namespace Hex4.Host
{
	public static class Scene
	{
		public static readonly List<GameObject> uiRoots = new List<GameObject>();

		public static GameObject Create()
		{
			var services = new GameObject("Services");
			services.tag = "Services";

			uiRoots.Clear();
			uiRoots.Add(new GameObject("UI Root"));

			var app = new GameObject("App");
			app.AddComponent<AppContextView>();
			return app;
		}
	}
}
