// The example that plays Unity's part: it builds the main scene's root objects, drives the frame loop of
// the UnityEngine stand-in and reads typed lines; the project's own code does the rest.
//   tap PATH         an NGUI click on the object at that hierarchy path
//   drag PATH PATH   a swipe from one object to another
//   frames N         runs N frames
//   screen           prints the active screens with their labels' texts, sprite names, animator states and skeletons' animations
//   quit
//   set PATH COMPONENT MEMBER VALUE   as Unity's inspector: sets a component's field or property (host/Editor.cs)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;

namespace Hex4.Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			if (args.Length > 0 && args[0] == "editor") Scene.CreateEditor();
			else Scene.Create();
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
					case "tap": Tap(words[1]); break;
					case "drag": Drag(words[1], words[2]); break;
					case "screen": Screen(); break;
					case "headless": Headless.Run(words); break;
					case "set": Editor.Set(words); break;
					default: Console.WriteLine("unknown command: " + words[0]); break;
				}
			}
		}

		internal static GameObject Find(string path)
		{
			var go = Editor.FindChildAt(path) ?? GameObject.Find(path);
			if (go == null) Console.WriteLine("no object at " + path);
			return go;
		}

		// as NGUI's UICamera delivers a tap (press, release, click); a tap on what is no NGUI button (a board
		// place) goes to FingerGestures' tap recognizers, whose raycast would not hit a button
		public static void Tap(string path)
		{
			var go = Find(path);
			if (go == null) return;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			// (FingerGestures' raycast hits colliders only: a UI object without one, as the editor's brushes, is no board tap)
			if (go.GetComponent<UIButton>() == null && go.GetComponent<Collider>() != null) FingerGestures.SimulateTap(go);
			PlayerLoop.RunFrame();
		}

		// a swipe from one object to another, as FingerGestures' drag recognizers see it
		public static void Drag(string fromPath, string toPath)
		{
			GameObject from = Find(fromPath), to = Find(toPath);
			if (from == null || to == null) return;
			FingerGestures.SimulateDrag(from, to);
			PlayerLoop.RunFrame();
		}

		// the active objects under the UI roots, with the texts and sprite names their widgets show; a screen of the
		// UI flow that the flow hides is left out (a screen that hides by its animator's trigger stays active here)
		static void Screen()
		{
			var flow = CrossContext.firstContext == null ? null : CrossContext.firstContext.injectionBinder.GetInstance<IUIFlow>();
			foreach (var root in Scene.uiRoots)
			{
				Console.WriteLine(root.name);
				for (int i = 0; i < root.transform.childCount; i++)
				{
					var screen = root.transform.GetChild(i);
					var view = screen.GetComponent<ManagedView>();
					if (view == null || flow == null || flow.GetViewState(flow.GetScreenId(view.viewId)) != UIFlow.ViewState.Hidden)
						Print(screen, 1);
				}
			}
		}

		// the animator's "state" integer, which picks what a node or a widget shows (locked, current, stars...)
		static string AnimatorState(Animator animator)
		{
			var integers = typeof(Animator).GetField("m_Integers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(animator) as Dictionary<int, int>;
			int state;
			return integers != null && integers.TryGetValue(Animator.StringToHash("state"), out state) ? "state=" + state : null;
		}

		// a Spine skeleton's animation on track 0 (the victory's "star3_loop"...), when one plays
		static string SkeletonAnimation(Spine.Unity.SkeletonAnimation skeleton)
		{
			if (skeleton.state == null) return null;
			var tracks = typeof(Spine.AnimationState).GetField("m_Tracks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(skeleton.state) as List<Spine.TrackEntry>;
			var current = tracks != null && tracks.Count > 0 ? tracks[0] : null;
			return current != null ? "animation=" + typeof(Spine.TrackEntry).GetField("m_Name", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(current) : null;
		}

		static void Print(Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy) return;
			var shown = t.GetComponents<Component>()
				.SelectMany(c => new[] { "text", "spriteName" }.Select(p => c.GetType().GetProperty(p)).Where(p => p != null)
				.Select(p => p.Name + "=" + p.GetValue(c, null)))
				.Concat(t.GetComponents<Animator>().Select(AnimatorState).Where(s => s != null))
				.Concat(t.GetComponents<Spine.Unity.SkeletonAnimation>().Select(SkeletonAnimation).Where(s => s != null))
				.ToArray();
			Console.WriteLine(new string(' ', depth * 2) + t.name + (shown.Length > 0 ? "  " + string.Join("  ", shown) : ""));
			for (int i = 0; i < t.childCount; i++)
				Print(t.GetChild(i), depth + 1);
		}
	}
}
