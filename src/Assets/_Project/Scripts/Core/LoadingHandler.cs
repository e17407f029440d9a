/*
 * Boots the app from the loading scene. Awake sets up tracking, SBS and the main-thread dispatcher
 * and subscribes to the intro animation's pause event. Start checks the safe-startup marker file
 * and fades out any splash. The first intro pause shows the loading view and loads the Main scene
 * additively. CleanUp later removes the subscription, clears CurrentInstance and destroys this
 * object.
 */
using UnityEngine;
using System.Collections;

using Promises;

using Alsanor.Hex4;
using Alsanor.Services;
using Alsanor.Tracking.Utils;

public class LoadingHandler : MonoBehaviour
{
	public GameObject loadingView;
    public IntroAnimationController introAnimationController;
	public IntroAnimationController_Spine introAnimationController_spine;

	public static bool safeMode { get; set; }
    public static LoadingHandler CurrentInstance { get; private set; }

    AsyncOperation _loadLevelAsyncOp;
    bool isLoadingMainScene;
    
    void Awake ()
    {
		ResourcesReloadManager.ClearAll();
		CurrentInstance = this;
	    Application.targetFrameRate = 30;
        SetupTracking();
        SetupSbs();
        Promises.MainThreadDispatcher.Init();
        // Paired with the removal in CleanUp; the handler stays subscribed until then.
        introAnimationController.onPause += OnAnimationPause;
	}

    void SetupTracking()
    {
	    Wooget.Alsanor.SDK.Logging.Log.OnLog += TrackingLogReceiver.Log;
        Alsanor.Tracking.Tracking.Init("tracking.example/w");
        Alsanor.Tracking.Tracking.onSessionStart = HandleSessionTrackingCalls;
        Alsanor.Tracking.Tracking.AddParameterProvider(new BuildEnvironmentService.TrackingParameterProvider());
    }

    bool HandleSessionTrackingCalls(System.Collections.Generic.Dictionary<string, object> data)
    {
        // Returns false for every session-start payload.
        return false;
    }

    void SetupSbs()
    {
		const string TESTING = "YOUR_SBS_TESTING_ID";
	    const string STAGING = "YOUR_SBS_STAGING_ID";
	    const string PRODUCTION = "YOUR_SBS_PRODUCTION_ID";

        // Any environment other than production or staging uses the testing id.
        var sbsId = TESTING;
        if (BuildEnvironmentService.type == BuildEnvironmentTypeId.Production) sbsId = PRODUCTION;
        else if (BuildEnvironmentService.type == BuildEnvironmentTypeId.Staging) sbsId = STAGING;

		// The same id is stored in ServiceConsts and passed to both SBS and error analytics.
		ServiceConsts.CurrentSbsId = sbsId;
        SBS.Init(sbsId, buildVersion: "1.1.3");
        Alsanor.Services.ErrorAnalytics.ErrorAnalytics.Init(sbsId);
    }

	void Start()
	{
		InitSafeStartUp();

		SplashLoading splashLoading = FindObjectOfType<SplashLoading>();
		if(splashLoading != null )
		{
			splashLoading.FadeOut();
		}
	}
	
	void OnAnimationPause()
	{
		// Guard so that repeated animation pauses start the scene load only once.
		if (isLoadingMainScene == false)
		{
			isLoadingMainScene = true;
			loadingView.SetActive(true);
			StartCoroutine("LoadMainScene");
		}
	}

	void InitSafeStartUp()
	{
        string path = System.IO.Path.Combine(Application.persistentDataPath, "safe_startup");
        // If the marker file already exists, safeMode is turned on. Otherwise the file is created
        // now, so the next start will find it unless it is removed first.
        if (System.IO.File.Exists(path))
		{
			safeMode = true;
		}
		else
		{
            System.IO.File.Create(path);
			Log.Info ("INIT : CREATED SAFE STARTUP FILE");
		}
	}

	IEnumerator LoadMainScene () 
	{
		// Waits 0.6 s before the load starts; afterwards the elapsed load time is logged in
		// seconds.
		yield return new WaitForSeconds (0.6f);
        var startTime = Alsanor.ThreadSafe.Time.UtcNow();
		Log.Info ("INIT : LOADING MAIN ...");
        Log.Info("INIT : OS = " + SystemInfo.operatingSystem + ", ENV =  " + BuildEnvironmentService.type + ", BUNDLE VERSION = 1.1.3");
        
		// Loaded additively, so this loading scene and object stay alive until CleanUp destroys
		// them.
		_loadLevelAsyncOp = Application.LoadLevelAdditiveAsync("Main");
		yield return _loadLevelAsyncOp;
        Log.Info("INIT : LOADING MAIN DONE [" + Alsanor.ThreadSafe.Time.UtcNow().Subtract(startTime).TotalSeconds + " s]");
	}

	public void CleanUp()
	{
		introAnimationController.onPause -= OnAnimationPause;
		CurrentInstance = null;
		Destroy (gameObject);
	}
		
	public void HideLoading()
	{
		loadingView.SetActive(false);
	}
}
