// Stand-in for Unity's player loop (Unity engine not available here); not a Unity API: the host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// The frames of the game, run by the host (or a test) instead of Unity.
	// - AddComponent (and Instantiate, SetActive(true), SetParent under an active object, enabled = true)
	//   calls Awake once, then OnEnable, on the components of objects active in the hierarchy.
	// - RunFrame: Time advances by 1/30 s; Start for components not started yet (enabled and active);
	//   FixedUpdate; coroutines waiting for WaitForFixedUpdate; Update; coroutines waiting for the next
	//   frame (yield null, any other value) or for a WaitForSeconds that is over; due Invoke and
	//   InvokeRepeating calls; LateUpdate; coroutines waiting for WaitForEndOfFrame; then the objects
	//   marked by Destroy are destroyed (OnDisable, OnDestroy, taken from their parent).
	// - A coroutine yielding an IEnumerator runs it inside itself at once; one yielding a Coroutine waits
	//   until it ends; a CustomYieldInstruction is waited on a frame at a time while keepWaiting.
	//   Coroutines stop when their object is deactivated or destroyed.
	// - SetActive(false) (or a parent's) calls OnDisable and stops Update; destroying calls OnDisable
	//   and OnDestroy.
	// - An exception from a message, coroutine or invoked method is logged (Debug.LogException) and the
	//   loop goes on.
	public static class PlayerLoop
	{
		internal enum Phase { Idle, Start, FixedUpdate, Update, LateUpdate, EndOfFrame, Destroy }

		sealed class InvokeCall
		{
			internal MonoBehaviour m_Owner;
			internal string m_Name;
			internal System.Reflection.MethodInfo m_Method;
			internal double m_Time;
			internal int m_Frame;
			internal float m_Rate;
			internal bool m_Cancelled;
		}

		sealed class DelayedDestroy
		{
			internal Object m_Target;
			internal double m_Time;
		}

		// Scene objects in creation order (destroyed ones are dropped at the end of each frame).
		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<DelayedDestroy> s_DelayedDestroys = new List<DelayedDestroy>();
		static Phase s_Phase = Phase.Idle;
		static bool s_Initialized;

		// Runs one frame.
		public static void RunFrame()
		{
			if (s_Phase != Phase.Idle) throw new InvalidOperationException("PlayerLoop.RunFrame called inside a frame");
			// These run at the first frame, so objects made before it have already had Awake;
			// Unity runs BeforeSceneLoad methods ahead of the scene's Awake calls.
			if (!s_Initialized) RunInitializeOnLoadMethods();
			try
			{
				Time.Advance();
				s_Phase = Phase.Start;
				RunStarts();
				s_Phase = Phase.FixedUpdate;
				// FixedUpdate runs exactly once a frame here; Unity runs it zero or more times a
				// frame, by its fixed time step.
				SendToAll("FixedUpdate");
				ResumeCoroutines(Coroutine.Wait.FixedUpdate);
				s_Phase = Phase.Update;
				SendToAll("Update");
				ResumeCoroutines(Coroutine.Wait.Frame);
				RunInvokes();
				s_Phase = Phase.LateUpdate;
				SendToAll("LateUpdate");
				s_Phase = Phase.EndOfFrame;
				ResumeCoroutines(Coroutine.Wait.EndOfFrame);
				// Destroying comes after the end-of-frame coroutines here, so they still see
				// objects marked by Destroy this frame; in Unity those are gone before
				// WaitForEndOfFrame resumes.
				s_Phase = Phase.Destroy;
				RunDestroys();
			}
			finally
			{
				s_Phase = Phase.Idle;
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) RunFrame();
		}

		// Destroys every object (OnDisable, OnDestroy), drops coroutines, invokes and loaded assets, and
		// sets Time back to 0 and Random to its first seed: a fresh start, for tests.
		public static void Reset()
		{
			if (s_Phase != Phase.Idle) throw new InvalidOperationException("PlayerLoop.Reset called inside a frame");
			foreach (var go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.m_Transform != null && go.m_Transform.m_Parent == null) DestroyGameObject(go);
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_DelayedDestroys.Clear();
			Time.Reset();
			Random.InitState(Random.DefaultSeed);
			Resources.Clear();
			PlayerPrefs.Clear();
			s_Initialized = false;
		}

		// the static methods marked [RuntimeInitializeOnLoadMethod], as Unity calls them at start
		static void RunInitializeOnLoadMethods()
		{
			s_Initialized = true;
			var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			string engine = typeof(PlayerLoop).Assembly.GetName().Name;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == engine)))
				foreach (var type in assembly.GetTypes())
					foreach (var method in type.GetMethods(flags))
						if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) method.Invoke(null, null);
		}

		// ---- activation and messages

		static bool CanUpdate(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject != null && mb.m_GameObject.m_ActiveState;
		}

		internal static void Send(MonoBehaviour mb, string message)
		{
			var method = Messages.Find(mb.GetType(), message, false);
			if (method == null) return;
			var routine = Messages.Call(mb, method, null) as IEnumerator;
			if (routine != null) StartCoroutine(mb, routine, null);
		}

		internal static bool SendWithValue(MonoBehaviour mb, string message, object value)
		{
			var method = Messages.Find(mb.GetType(), message, true);
			if (method == null) return false;
			var routine = Messages.Call(mb, method, value) as IEnumerator;
			if (routine != null) StartCoroutine(mb, routine, null);
			return true;
		}

		static void SendToAll(string message)
		{
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.m_Started && CanUpdate(mb)) Send(mb, message);
		}

		// Start for every component that can run and has not started, also those made meanwhile.
		static void RunStarts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (var mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !CanUpdate(mb)) continue;
					mb.m_Started = true;
					any = true;
					Send(mb, "Start");
				}
			}
		}

		internal static void OnComponentAdded(Component component)
		{
			var mb = component as MonoBehaviour;
			if (mb == null || !component.m_GameObject.m_InScene) return;
			s_Behaviours.Add(mb);
			if (component.m_GameObject.m_ActiveState) Activate(mb);
		}

		// Registers the MonoBehaviours of a fresh clone (their objects are not active yet).
		internal static void OnCloned(List<Component> components)
		{
			foreach (var c in components)
			{
				var mb = c as MonoBehaviour;
				if (mb != null && mb.m_GameObject.m_InScene) s_Behaviours.Add(mb);
			}
		}

		static void Activate(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.m_GameObject.m_ActiveState) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.m_ActiveState)
			{
				mb.m_OnEnableCalled = true;
				Send(mb, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Send(mb, "OnDisable");
			}
			StopCoroutines(mb, c => true);
		}

		// After activeSelf or the parent of go changed: tells its components and its children's.
		internal static void RefreshActive(GameObject go)
		{
			if (go == null || go.m_Destroyed) return;
			bool active = go.m_InScene && go.activeInHierarchy;
			if (active == go.m_ActiveState) return;
			go.m_ActiveState = active;
			foreach (var c in go.m_Components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (active) Activate(mb);
				else Deactivate(mb);
			}
			foreach (var child in go.m_Transform.m_Children.ToArray()) RefreshActive(child.m_GameObject);
		}

		internal static void SetEnabled(Behaviour behaviour, bool value)
		{
			if (behaviour.m_Enabled == value) return;
			behaviour.m_Enabled = value;
			var mb = behaviour as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.m_ActiveState) return;
			if (value) Activate(mb);
			else if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Send(mb, "OnDisable");
			}
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (owner.m_GameObject == null || !owner.m_GameObject.m_ActiveState)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		// The IEnumerator returned by the owner's method of that name (StartCoroutine(string)).
		internal static IEnumerator CallForRoutine(MonoBehaviour owner, string methodName)
		{
			var method = Messages.Find(owner.GetType(), methodName, false);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Messages.Call(owner, method, null) as IEnumerator;
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		static void Step(Coroutine co)
		{
			co.m_Wait = Coroutine.Wait.Running;
			while (!co.m_Done)
			{
				var top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co.m_Owner);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				var yielded = top.Current;
				var nested = yielded as IEnumerator;
				if (nested != null)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				WaitFor(co, yielded);
				return;
			}
		}

		static void WaitFor(Coroutine co, object yielded)
		{
			int frame = Time.s_FrameCount;
			var inner = yielded as Coroutine;
			var seconds = yielded as WaitForSeconds;
			if (inner != null && !inner.m_Done)
			{
				co.m_Wait = Coroutine.Wait.Coroutine;
				co.m_WaitingOn = inner;
				if (inner.m_Waiters == null) inner.m_Waiters = new List<Coroutine>();
				inner.m_Waiters.Add(co);
			}
			else if (seconds != null)
			{
				co.m_Wait = Coroutine.Wait.Seconds;
				co.m_Frame = frame + 1;
				co.m_Time = Time.s_Time + seconds.m_Seconds;
			}
			else if (yielded is WaitForEndOfFrame)
			{
				co.m_Wait = Coroutine.Wait.EndOfFrame;
				co.m_Frame = s_Phase != Phase.Idle && s_Phase < Phase.EndOfFrame ? frame : frame + 1;
			}
			else if (yielded is WaitForFixedUpdate)
			{
				co.m_Wait = Coroutine.Wait.FixedUpdate;
				co.m_Frame = frame + 1;
			}
			else
			{
				co.m_Wait = Coroutine.Wait.Frame;
				co.m_Frame = frame + 1;
			}
		}

		// The coroutine ended: those waiting for it go on at once.
		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
			var waiters = co.m_Waiters;
			co.m_Waiters = null;
			if (waiters == null) return;
			foreach (var waiter in waiters)
			{
				if (waiter.m_Done || waiter.m_WaitingOn != co) continue;
				waiter.m_WaitingOn = null;
				Step(waiter);
			}
		}

		// Resumes, in start order, the coroutines whose wait of that kind is over
		// (Frame also resumes WaitForSeconds ones).
		static void ResumeCoroutines(Coroutine.Wait kind)
		{
			int frame = Time.s_FrameCount;
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Frame > frame) continue;
				if (co.m_Wait == kind || (kind == Coroutine.Wait.Frame && co.m_Wait == Coroutine.Wait.Seconds
					&& Time.s_Time + 1e-5 >= co.m_Time))
					Step(co);
			}
		}

		// Stops the owner's coroutines that match; those waiting for them go on next frame.
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done || !ReferenceEquals(co.m_Owner, owner) || !match(co)) continue;
				co.m_Done = true;
				s_Coroutines.Remove(co);
				if (co.m_Waiters == null) continue;
				foreach (var waiter in co.m_Waiters)
				{
					if (waiter.m_Done || waiter.m_WaitingOn != co) continue;
					waiter.m_WaitingOn = null;
					waiter.m_Wait = Coroutine.Wait.Frame;
					waiter.m_Frame = Time.s_FrameCount + 1;
				}
				co.m_Waiters = null;
			}
		}

		// ---- Invoke

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			var method = Messages.Find(owner.GetType(), methodName, false);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			s_Invokes.Add(new InvokeCall
			{
				m_Owner = owner, m_Name = methodName, m_Method = method, m_Rate = repeatRate,
				m_Time = Time.s_Time + time, m_Frame = Time.s_FrameCount + 1
			});
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			foreach (var call in s_Invokes)
				if (ReferenceEquals(call.m_Owner, owner) && (methodName == null || call.m_Name == methodName)) call.m_Cancelled = true;
			s_Invokes.RemoveAll(c => c.m_Cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			foreach (var call in s_Invokes)
				if (!call.m_Cancelled && ReferenceEquals(call.m_Owner, owner) && (methodName == null || call.m_Name == methodName)) return true;
			return false;
		}

		// The due calls, earliest first; a repeating one is called at most once a frame.
		static void RunInvokes()
		{
			int frame = Time.s_FrameCount;
			var due = s_Invokes.Where(c => !c.m_Cancelled && c.m_Frame <= frame && Time.s_Time + 1e-5 >= c.m_Time)
				.OrderBy(c => c.m_Time).ToList();
			foreach (var call in due)
			{
				if (call.m_Cancelled) continue;
				if (call.m_Owner.m_Destroyed)
				{
					call.m_Cancelled = true;
					continue;
				}
				if (call.m_Rate < 0f) call.m_Cancelled = true;
				else
				{
					call.m_Time += call.m_Rate;
					call.m_Frame = frame + 1;
				}
				Messages.Call(call.m_Owner, call.m_Method, null);
			}
			s_Invokes.RemoveAll(c => c.m_Cancelled);
		}

		// ---- Destroy

		internal static void MarkForDestroy(Object obj, float delay)
		{
			if (Object.IsNull(obj)) return;
			if (delay > 0f) s_DelayedDestroys.Add(new DelayedDestroy { m_Target = obj, m_Time = Time.s_Time + delay });
			else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
		}

		static void RunDestroys()
		{
			foreach (var d in s_DelayedDestroys.ToArray())
			{
				if (Time.s_Time + 1e-5 < d.m_Time) continue;
				s_DelayedDestroys.Remove(d);
				MarkForDestroy(d.m_Target, 0f);
			}
			while (s_DestroyQueue.Count > 0)
			{
				var obj = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
			s_GameObjects.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			var go = obj as GameObject;
			var component = obj as Component;
			if (go != null) DestroyGameObject(go);
			else if (component is Transform)
				Debug.LogError("Can't destroy Transform component of '" + component.name + "'. Destroy the game object instead.");
			else if (component != null) DestroyComponent(component);
			else obj.m_Destroyed = true;
		}

		internal static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (var child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, into);
		}

		static void DestroyGameObject(GameObject root)
		{
			var all = new List<GameObject>();
			CollectTree(root, all);
			foreach (var go in all)
			{
				if (go.m_Destroyed) continue;
				go.m_ActiveState = false;
				foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToArray()) Deactivate(mb);
			}
			foreach (var go in all)
				foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
				{
					CancelInvokes(mb, null);
					if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
				}
			var parent = root.m_Transform.m_Parent;
			if (parent != null) parent.m_Children.Remove(root.m_Transform);
			foreach (var go in all)
			{
				go.m_Destroyed = true;
				foreach (var c in go.m_Components) c.m_Destroyed = true;
			}
		}

		static void DestroyComponent(Component component)
		{
			var mb = component as MonoBehaviour;
			if (mb != null)
			{
				Deactivate(mb);
				CancelInvokes(mb, null);
				if (mb.m_Awoken) Send(mb, "OnDestroy");
			}
			component.m_GameObject.m_Components.Remove(component);
			component.m_Destroyed = true;
		}
	}
}
