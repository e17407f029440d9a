// The example that plays Unity's part: it builds the main scene's root objects, drives the frame loop of
// the UnityEngine stand-in and reads typed lines; the project's own code does the rest.
//   tap PATH         an NGUI click on the object at that hierarchy path
//   drag PATH PATH   a swipe from one object to another
//   frames N         runs N frames
//   screen           prints the active screens with their labels' texts and sprite names
//   quit
using System;
using System.Linq;
using Alsanor.Hex4;
using UnityEngine;

namespace Hex4.Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Scene.Create();
			PlayerLoop.RunFrame();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				switch (words[0])
				{
					case "quit": return;
					case "frames": PlayerLoop.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1); break;
					case "tap": Tap(Find(words[1])); break;
					case "drag": Drag(Find(words[1]), Find(words[2])); break;
					case "screen": Screen(); break;
					default: Console.WriteLine("unknown command: " + words[0]); break;
				}
			}
		}

		static GameObject Find(string path)
		{
			var go = GameObject.Find(path);
			if (go == null) Console.WriteLine("no object at " + path);
			return go;
		}

		// as NGUI's UICamera delivers a tap (press, release, click), and FingerGestures' tap recognizers see it
		static void Tap(GameObject go)
		{
			if (go == null) return;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			FingerGestures.SimulateTap(go);
			PlayerLoop.RunFrame();
		}

		// a swipe from one object to another, as FingerGestures' drag recognizers see it
		static void Drag(GameObject from, GameObject to)
		{
			if (from == null || to == null) return;
			FingerGestures.SimulateDrag(from, to);
			PlayerLoop.RunFrame();
		}

		// the active objects under the UI roots, with the texts and sprite names their widgets show
		static void Screen()
		{
			foreach (var root in Scene.uiRoots)
				Print(root.transform, 0);
		}

		static void Print(Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy) return;
			var shown = t.GetComponents<Component>()
				.SelectMany(c => new[] { "text", "spriteName" }.Select(p => c.GetType().GetProperty(p)).Where(p => p != null)
				.Select(p => p.Name + "=" + p.GetValue(c, null)))
				.ToArray();
			Console.WriteLine(new string(' ', depth * 2) + t.name + (shown.Length > 0 ? "  " + string.Join("  ", shown) : ""));
			for (int i = 0; i < t.childCount; i++)
				Print(t.GetChild(i), depth + 1);
		}
	}
}
