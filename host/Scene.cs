// The loading scene's and the main scene's root objects, as the Unity scenes hold them. The main scene: the
// Services object with the service components BindServices looks up, the UI root, the font container, the global singleton, Helpshift's object, the board items' sprite registry and
// spawn pool, and last the app's ContextView, whose Awake starts the app context and its init commands.
using System.Collections.Generic;
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;
using PathologicalGames;
using Pitaya.Services;
using UnityEngine;

namespace Hex4.Host
{
	public static class Scene
	{
		public static readonly List<GameObject> uiRoots = new List<GameObject>();

		// The loading scene, the first that Unity starts: the loading handler with its loading view (its progress bar) and
		// its intro animation, which pauses after a while; the handler then shows the loading view and loads the main scene (Application.LoadLevelAdditiveAsync("Main"),
		// built by CreateMain). serverUrl: where the game server is, when not at PitayaService's own setting.
		public static GameObject Create(string serverUrl = null)
		{
			Application.sceneBuilders["Main"] = () => CreateMain(serverUrl);
			var loading = new GameObject("Loading");
			loading.SetActive(false);
			var handler = loading.AddComponent<LoadingHandler>();
			handler.loadingView = Child(loading, "LoadingView");
			handler.loadingView.SetActive(false);
			handler.loadingView.AddComponent<LoadingProgress>().progressBar = Child(handler.loadingView, "ProgressBar").AddComponent<UISprite>();
			var intro = Child(loading, "IntroAnimation");
			intro.tag = "IntroAnimation";
			intro.AddComponent<Animation>().clip = new AnimationClip { name = "Intro" };
			handler.introAnimationController = intro.AddComponent<IntroAnimationController>();
			intro.AddComponent<IntroClipEvent>();
			handler.introAnimationController_spine = Child(loading, "IntroSpine").AddComponent<IntroAnimationController_Spine>();
			loading.SetActive(true);
			return loading;
		}

		// The level editor's scene (`editor`): the main scene's root objects with the EditorLoader object ahead of the
		// app's ContextView, whose Awake marks the start as an editing one; no loading scene.
		public static GameObject CreateEditor(string serverUrl = null)
		{
			new GameObject("EditorLoader").AddComponent<EditorLoader>();
			return CreateMain(serverUrl);
		}

		// The intro clip's animation event: Unity calls IntroAnimationController.Pause at the clip's pause point.
		sealed class IntroClipEvent : MonoBehaviour
		{
			void Start()
			{
				Invoke("Pause", 1f);
			}

			void Pause()
			{
				GetComponent<IntroAnimationController>().Pause();
			}
		}

		// The main scene's root objects.
		static GameObject CreateMain(string serverUrl)
		{
			var services = new GameObject("Services");
			services.tag = "Services";
			// as the scene is loaded: every component is there before the first Awake
			services.SetActive(false);
			var pitaya = services.AddComponent<PitayaService>();
			if (serverUrl != null) pitaya.serverUrl = serverUrl;
			services.AddComponent<TickService>();
			services.AddComponent<LifeCycleService>();
			services.AddComponent<TrackingService>();
			services.AddComponent<SbsCoreService>();
			services.AddComponent<ConfigService>();
			services.AddComponent<UserDataService>();
			services.AddComponent<CommandBucketService>();
			services.AddComponent<LocalizationService>();
			services.AddComponent<FriendScoresService>();
			services.AddComponent<ImageCachingService>();
			services.AddComponent<FacebookService>();
			services.AddComponent<FacebookImageService>();
			services.AddComponent<NotificationService>();
			services.AddComponent<IAPService>();
			services.AddComponent<AudioService>();
			services.AddComponent<AchievementsService>();
			services.SetActive(true);

			new GameObject("LocalFontContainer").AddComponent<LocalFontContainer>();

			// the object that keeps the scene's lasting components (GlobalSinglton.Instance: the unlimited energy's clock)
			new GameObject("GlobalSinglton").AddComponent<GlobalSinglton>();

			// Helpshift's object, which the settings' help finds by its tag
			var helpshift = new GameObject("Helpshift");
			helpshift.tag = "Helpshift";
			helpshift.AddComponent<HelpshiftExampleScript>();

			// the mask that takes the taps while the screens are locked (NGUIMask.LockUI)
			var mask = new GameObject("NGUIMask");
			mask.SetActive(false);
			mask.AddComponent<NGUIMask>().mask = Child(mask, "Blocker");
			mask.SetActive(true);

			uiRoots.Clear();
			var uiRoot = new GameObject("UI Root");
			uiRoot.tag = "UI";
			uiRoot.AddComponent<UIRootView>();
			uiRoots.Add(uiRoot);

			// the board's scene objects: the items' sprites by name (SpriteRegistry, found by its tag) and the "Gems"
			// pool that keeps the items' sprite layers (BoardItemLayer) across games
			Object.Instantiate(Resources.Load<GameObject>("Prefabs/Game/SpriteRegistry")).name = "SpriteRegistry";
			var gems = new GameObject("GemsPool");
			gems.SetActive(false);
			var pool = gems.AddComponent<SpawnPool>();
			pool.poolName = "Gems";
			pool._perPrefabPoolOptions.Add(new PrefabPool { prefab = Resources.Load<GameObject>("Prefabs/Game/BoardItemLayer").transform });
			gems.SetActive(true);

			// as the scene is loaded: the app's fields are set before its Awake, which activation calls
			var app = new GameObject("App");
			app.SetActive(false);
			var appView = app.AddComponent<AppContextView>();
			appView.appBackgroundView = Child(app, "Background").AddComponent<BackgroundView>();
			appView.appBackgroundView.background = Child(appView.appBackgroundView.gameObject, "Texture").AddComponent<UITexture>();
			appView.appBackgroundView.lastHurrahAnimation = Child(appView.appBackgroundView.gameObject, "LastHurrah");
			appView.uiAnimationView = Child(app, "UIAnimation").AddComponent<UIAnimationView_UGUI>();
			app.SetActive(true);
			return app;
		}

		static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}
	}
}
