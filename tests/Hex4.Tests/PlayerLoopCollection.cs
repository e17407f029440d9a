using System;
using System.Reflection;
using Alsanor.Hex4;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
	// tests that drive the UnityEngine stand-in's frame loop, whose state is static, run one at a time
	[CollectionDefinition(Name, DisableParallelization = true)]
	public class PlayerLoopCollection
	{
		public const string Name = "PlayerLoop (services)";
	}

	// the base of those tests (each still carries [Collection(PlayerLoopCollection.Name)]: xunit does not reliably take it from a
	// base class): the frame loop reset before and after each test, and the data folder it chose forgotten
	public abstract class PlayerLoopTest : IDisposable
	{
		protected const string BOARD = "GameScreen/Context/Board/TouchCollider_";

		protected PlayerLoopTest()
		{
			// The loop is reset both here and in Dispose, so a test that fails partway leaves no
			// frames or objects to the next.
			PlayerLoop.Reset();
		}

		public virtual void Dispose()
		{
			PlayerLoop.Reset();
			// HEX4_DATA is cleared, so the next test picks its own data folder instead of reusing
			// this one's saves.
			Environment.SetEnvironmentVariable("HEX4_DATA", null);
		}

		// the game context's models, as its commands are injected with them
		protected static T Game<T>()
		{
			var view = UnityEngine.Object.FindObjectOfType<GameContextView>();
			// _context is non-public and read by reflection; if the field is renamed, GetField
			// returns null and GetValue throws.
			var context = typeof(Alsanor.Hex4.ContextView).GetField("_context", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
			var binder = (IInjectionBinder)context.GetType().GetProperty("injectionBinder").GetValue(context);
			return (T)binder.GetInstance(typeof(T));
		}

		// the user as the app saved it
		protected static User Saved()
		{
			var saved = new User();
			// The save is loaded into a fresh User, so asserts see what was written to disk, not
			// the live model.
			saved.UpdateLocal(new GameObject("Load").AddComponent<UserDataService>().LoadFromDisk());
			return saved;
		}

		protected static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}
	}
}
