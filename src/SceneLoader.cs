/*
 * Drives game startup and every scene switch. Startup runs OnLogoShown, then the privacy policy,
 * then StartGame, which shows the loading screen. Without a local save it checks internet until
 * online, then waits for Facebook and social-service init and logs in. On login it checks versions
 * and fetches the bundle list. It then loads the initial bundles and, on success, the garden
 * scene. Scene switches go through Load, which is guarded by _loadingQueue, and LoadRoutine, which
 * loads the puzzle scene additively over the garden and unloads it on return.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Assets.Scripts.Core;
using Assets.Scripts.Utilities;
using GS;
using GS.Models.Responses;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using RanchoBlastAnalytics;

/// <summary>
/// <para> Класс-загрузчик сцен </para>
/// </summary>
public class SceneLoader : MonoSingleton<SceneLoader>
{
	#region Delegates & Events
	/// <summary>
	/// <para> Делегат, отвечающий начало загрузки сцены </para>
	/// </summary>
	/// <param name="nextScene"> Имя следующей сцены </param>
	public static event Action<string, string> OnSceneStartLoad;
	/// <summary>
	/// <para> Делегат, отвечающий окончание загрузки сцены </para>
	/// </summary>
	/// <param name="nextScene"> Имя следующей сцены </param>
	public static event Action<string, string> OnSceneWasLoaded;
	/// <summary>
	/// Raised after the bundle list arrives and then cleared, so each subscriber is called at most
	/// once.
	/// </summary>
	public static event Action OnBundleListLoaded;
	#endregion

	#region Variables
	/// <summary>
	/// True from Load until ResetLoadingQueue (the loading screen's, once the scene has loaded);
	/// while set, every further Load call is dropped.
	/// </summary>
	private bool _loadingQueue;
	/// <summary>
	/// Set by LaunchGame; the login callback acts only while it is true and clears it, so a
	/// repeated login callback does not re-enter EnterGame.
	/// </summary>
	private bool _waitingForLogin;

	/// <summary>
	/// Set by the SDK callbacks; WaitForInitSocials waits until both are true.
	/// </summary>
	private bool _finishInitFB = false;
	private bool _finishInitSocialServicesPlatform = false;

	/// <summary>
	/// "GameStart" marks the first load; LoadRoutine skips the loading-bar delay while
	/// LastSceneName still holds it.
	/// </summary>
	public string LastSceneName = "GameStart";
	public string CurrentSceneName = string.Empty;

	/// <summary>
	/// Scene load progress from 0 to 1, written by LoadRoutine and read through
	/// GetSceneLoadingProgress.
	/// </summary>
	private static float _asyncProgress;

    private InitialBundlesLoader _initialBundlesLoader = new InitialBundlesLoader();
    private BlastBundlesLoader _blastBundlesLoader = new BlastBundlesLoader();

	private static Stopwatch _mainStopwatch;

	#endregion

	#region Propreties
	/// <summary>
	/// <para> Загружается ли следующий уровень </para>
	/// </summary>
	public bool IsLoadingQueue
	{
		get { return _loadingQueue; }
	}

	public static Stopwatch MainStopwatch
	{
		get
		{
			// Created lazily on first access; nothing here starts it.
			if(_mainStopwatch == null) _mainStopwatch = new Stopwatch();
			return _mainStopwatch;
		}
	}
	
	public static bool IsLocalSaveExists
	{
		get
		{
			// Whether data.json exists in the persistent data path decides if startup needs an
			// internet check first, and it sets the flag passed to the privacy-policy prompt.
			return System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "data.json"));
		}
	}
	#endregion

	#region MonoBehaviour Methods
	protected override void Init()
	{
		// The loader must survive single-mode scene loads, because LoadRoutine keeps running on
		// this object while the scene is replaced.
		DontDestroyOnLoad(this);
	}
	#endregion

	#region Public Methods

	public static Scene GetActiveScene()
	{
		// CurrentSceneName is changed in Load before the scene loads, so during a load this can
		// return a Scene that is not loaded yet, which Unity reports as invalid.
		if(Instance != null)
			return SceneManager.GetSceneByName(Instance.CurrentSceneName);
		else return SceneManager.GetActiveScene();
	}

	public void LoadGarden()
	{
		Load("Level_scene");
	}

	public void TryStartMatch3()
	{
		var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		if(hud != null) hud.HideHUD();

		// Starting a puzzle needs at least one heart or active unlimited lives.
		if(GameController.Instance.GetHearts() > 0 || GameController.Instance.IsUnlimitedLivesActive)
		{
			StorageController.Instance.SaveAll();
			if(FadeManager.Instance != null) FadeManager.Instance.Fade();
			Load("ToyToyScene");
		}
		else
		{
			if(hud != null) hud.ShowHUD();

			var window = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
			// If the player accepts the lives popup while the GameUI window still exists, the
			// whole check runs again.
			window.OpenPopup(result =>
			{
				if(UIMainController.Instance.HasWindow("GameUI") && result.CallbackType == PopupCallbackType.Accepted)
				{
					TryStartMatch3();
				}
			});
		}
	}

	public void ForceStartCustomLevel(int levelNum)
	{
		// Stores the level number on GameController and, unlike TryStartMatch3, skips the hearts
		// check.
		GameController.Instance.CustomTempLevel = levelNum;

		var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		if(hud != null) hud.HideHUD();

		StorageController.Instance.SaveAll();
		if(FadeManager.Instance != null) FadeManager.Instance.Fade();
		Load("ToyToyScene");
	}

	/// <summary>
	/// <para> Возвращает прогресс загрузки бандлов - число от 0 до 1 </para>
	/// </summary>
	/// <returns> Прогресс загрузки </returns>
	public float GetBundlesLoadingProgress()
	{
        // Reflects only the initial bundles, not the puzzle bundles loaded in LoadRoutine.
        return _initialBundlesLoader.GetProgressValue();
    }

	public static float GetSceneLoadingProgress()
	{
		return _asyncProgress;
	}

	public void ResetLoadingQueue()
	{
		_loadingQueue = false;
	}

    public void OnLogoShown()
    {
        // The second argument is true when there is no local save.
        PrivacyPolicyUtils.TryShowPrivacyPolicy(() =>
        {
            StartGame();
        }, !IsLocalSaveExists);
	}

	public void StartGame()
	{
		DebugHelper.Log($"=== SCENELOADER.STARTGAME === build {ResourceManager.GetGeneralSettings().AndroidVersionCode}", DebugLogType.Important);

		// CurrentSceneName is still empty here, so the garden-style "SceneLoadingScreen" is the
		// one opened.
		ShowLoadingScreen(hint:false, isBoardsMoves:false);

		LaunchGame();
    }
    
    private void LaunchGame()
    {
		_waitingForLogin = true;

        Action login = () =>
		{
			GameServer.Instance.Login(OnGameServerLoginStartLoading, true);
		};

		Action waitForInitFbAndLogin = () =>
		{
			StartCoroutine(WaitForInitSocials(login));
		};

        // With a local save, login goes ahead without any connectivity check.
        if(IsLocalSaveExists)
        {
            waitForInitFbAndLogin();
		}
		else
		{
            CheckInternetForLoginIfLocalSaveDidNotExists(waitForInitFbAndLogin);
		}
    }

    private void CheckInternetForLoginIfLocalSaveDidNotExists(Action callback)
    {
        NetworkUtilities.CheckInternetConnection(res =>
        {
            if(res)
            {
                callback();
            }
            else
            {
                var window = UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection");
                // Each time the popup is closed the check runs again, so startup stays here until
                // a connection succeeds.
                window.OpenPopupFirstLoad(x => CheckInternetForLoginIfLocalSaveDidNotExists(callback));
            }
        });
    }

    private IEnumerator WaitForInitSocials(Action callback)
    {
        FacebookActions.InitFbSdk(() =>
			                          {
				                          _finishInitFB = true;
			                          });

		// When no social authentication is needed, that half of the wait is satisfied at once.
		if(StorageController.IsNeedConnectToSocialServices)
		{
			SocialServices.SocialServicesPlatform.Authenticate(result =>
				                                                   {
					                                                   // A failed authentication clears the flag, and only
					                                                   // a success caches the user.
					                                                   StorageController.IsNeedConnectToSocialServices = result;
					                                                   _finishInitSocialServicesPlatform = true;
					                                                   if(result)
                                                                       {
                                                                           SocialServices.SocialServicesPlatform.CacheUser();
					                                                   }
			                                                   });
		}
		else
		{
			_finishInitSocialServicesPlatform = true;
		}
		
        // Polled every frame; if either SDK never calls back, login never starts.
        yield return new WaitUntil(() => { return _finishInitFB&&_finishInitSocialServicesPlatform; });

		DebugHelper.Log($"_finishInitFB: {_finishInitFB}, _finishInitSocialServicesPlatform: {_finishInitSocialServicesPlatform}", DebugLogType.Saves);
		
        callback();
    }

    private void EnterGame(Action checkVersionCallback)
    {
        CheckVersions(checkVersionCallback);
	}

	private void CheckVersions(Action callback)
	{
		ServerAPI.Versions(ConstantsNetwork.GetPlatform(), (error, versions) =>
			                                                   {
				                                                   if(error == null)
				                                                   {
					                                                   try
					                                                   {
						                                                   int latest, least;
						                                                   // A value that fails to parse stays 0, which turns
						                                                   // that comparison off. For example, with build 120:
						                                                   // least 125 gives a hard update, least 100 with
						                                                   // latest 130 gives a soft update, and both at or
						                                                   // below 120 lets startup continue.
						                                                   int.TryParse(versions.Least, out least);
						                                                   int.TryParse(versions.Latest, out latest);
						                                                   StorageController.Instance.enableAdsOnJournal = versions.EnableAdsOnJournal;
						                                                   
						                                                   var buildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();

						                                                   var window = UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup");

						                                                   if(buildNumber > 0 && least > 0 && buildNumber < least)
						                                                   {
							                                                   window.UpdateType = UIUpdatePopup.UserUpdateType.HardUpdate;
							                                                   // The hard-update popup's callback does nothing, so
							                                                   // HandleCheckedVersion is never reached and startup
							                                                   // stops here.
							                                                   window.OpenPopup(x =>
								                                                                    {
									                                                                    return;
								                                                                    });
							                                                   return;
						                                                   }
						                                                   else if(buildNumber > 0 && latest > 0 && buildNumber < latest)
						                                                   {
							                                                   window.UpdateType = UIUpdatePopup.UserUpdateType.SoftUpdate;

							                                                   window.OpenPopup(x =>
								                                                                    {
									                                                                    // After a soft update the flow continues once the
									                                                                    // popup closes.
									                                                                    HandleCheckedVersion(callback);
								                                                                    });
							                                                   return;
						                                                   }
					                                                   }
					                                                   catch(Exception ex)
					                                                   {
						                                                   // A server error or an exception skips the version
						                                                   // gates and falls through to continue startup.
						                                                   Debug.LogError(ex);
					                                                   }
				                                                   }
				                                                   HandleCheckedVersion(callback);
			                                                   });
	}

	private void HandleCheckedVersion(Action checkVersionCallback)
	{
		// The login callback runs before the bundle list request, not after it.
		EventHelper.SafeCall(checkVersionCallback);

		AssetBundlesLoader.GetBundleList(() =>
			                                 {
				                                 EventHelper.SafeCall(OnBundleListLoaded);
				                                 // Clearing the event makes subscribers fire only for
				                                 // this bundle list.
				                                 OnBundleListLoaded = null;

				                                 LoadInitialBundles();
			                                 });

		if(AnalyticsController.HasInstance)
		{
			AnalyticsController.Instance.TrackGameEnter();
		}
	}
	#endregion

	#region Private Methods
	private void Load(string name)
	{
		// A second request made while one is in progress is silently lost.
		if(_loadingQueue)
		{
			return;
		}

		_loadingQueue = true;
		_asyncProgress = 0f;
		// The previous target becomes LastSceneName, which LoadRoutine uses to choose the
		// transition path.
		LastSceneName = CurrentSceneName;
		CurrentSceneName = name;

		StartCoroutine(LoadRoutine());
	}
	
	/// <summary>
	/// <para> Сопрограмма начала загрузки сцены </para>
	/// </summary>
	private IEnumerator LoadRoutine()
	{
		ShowLoadingScreen(hint: true);

		// Waits for the loading bar to appear, or 1 second if the screen has no animation.
		if(LastSceneName != "GameStart")
		{
			var loadScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>(GetLoadingScreenNameByScene(CurrentSceneName));
			var delay = loadScreen.LoadscreenAnimation == null ? 1f : loadScreen.LoadscreenAnimation.BarAppearingDelay;
			yield return new WaitForSeconds(delay);
		}

		if(LastSceneName == "ToyToyScene")
		{
            // Set when leaving the puzzle scene.
            StorageController.Instance.WaitForReapply = true;
		}

		if(CurrentSceneName == "ToyToyScene")
		{
			// The canvas is activated first, and the loop holds the load each frame until the
			// puzzle bundles finish.
			BlastCanvas.Instance.gameObject.SetActive(true);
			// The puzzle's own bundles are loaded before its scene.
			_blastBundlesLoader.LoadBundles(OnBlastAssetsStartLoadCallback, OnBlastAssetsLoadedCallback);
			while(_blastBundlesLoader.BundlesLoading)
			{
				yield return null;
			}
		}

		if(CurrentSceneName == "Level_scene" && BlastCanvas.HasInstance)
		{
		    BlastCanvas.Instance.gameObject.SetActive(false);
		}

		// The garden stays loaded under the additive puzzle scene, so its objects, characters and
		// HUD are hidden instead.
		if(CurrentSceneName == "ToyToyScene" && LastSceneName == "Level_scene")
		{	
            LevelSceneObjects.Instance.SetAllActive(false);
			GameController.Instance.DisableCharacters(true);

			var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			hud.SwitchChildWindow(string.Empty);
			hud.HideHUD();
			UIMainController.Instance.GetWindow<UIBaseWindow>("AchievementUnlockedPopup").CloseWindow();
			if(FacebookActions.IsFacebookLoggedIn())
			{
				FacebookActions.FacebookGetFriendsList();
			}
		}
		else if(CurrentSceneName == "Level_scene" && LastSceneName == "ToyToyScene")
		{
            // Returning to the garden re-enables what the branch above hid.
            if(LevelSceneObjects.Instance != null)
			{
                LevelSceneObjects.Instance.SetAllActive(true);
            }
			HUDController.HideInventory();
			HUDController.HideAlice();

			GameController.Instance.EnableCharacters(true);

			var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			hud.ShowDefaultPanel();
		}

		OnSceneStartLoad?.Invoke(LastSceneName, CurrentSceneName);

		AsyncOperation asyncLoad = null;
		_asyncProgress = 0f;

		AsyncOperation async;
        if (CurrentSceneName == "ToyToyScene")
        {
            // Additive mode keeps the garden loaded under the puzzle.
            asyncLoad = async = SceneManager.LoadSceneAsync(CurrentSceneName, LoadSceneMode.Additive);
		}
		else if(LastSceneName == "ToyToyScene" && CurrentSceneName == "Level_scene")
		{
            // Leaving the puzzle only unloads it, so asyncLoad stays null, the progress loop is
            // skipped and progress jumps to 1 at the end.
            async = SceneManager.UnloadSceneAsync("ToyToyScene");
        }
        else
        {
            asyncLoad = async = SceneManager.LoadSceneAsync(CurrentSceneName);
        }
        if (CurrentSceneName == "Level_scene")
		{
            AudioManager.Instance.PlayLocationMusic();
		}
        // Read before the load and acted on after it, so the answer reflects the state before the
        // scene changes.
        bool needTrackTutorSeq3 = RanchoBlastAnalyticsController.Instance.IsNeedTrackTutorialSequenceEvent(3);
		if(asyncLoad != null)
		{
			// While activation is held, Unity stops progress at 0.9, which this loop waits for
			// before letting the scene activate.
			asyncLoad.allowSceneActivation = false;

			while (!(Mathf.Approximately(asyncLoad.progress, 0.9f)))
			{
				_asyncProgress = asyncLoad.progress;
				yield return null;
			}

			_asyncProgress = 1f;

			asyncLoad.allowSceneActivation = true;
		}

		// Waits for activation or unloading to complete before the garden tracking and the loaded
		// event.
		while(async.isDone == false)
		{
			yield return null;
		}

		if(CurrentSceneName == "Level_scene")
		{
            if (needTrackTutorSeq3)
            {
                RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEvent(3);
            }

            if(ResourceManager.GetGeneralSettings().DebugMode2)
			{
	            Debug.Log("TrackTutorialSequenceEvent(3): " + needTrackTutorSeq3);
            }

            if(Achievements.HasInstance)
			{
				Achievements.Instance.TrackGameStart();
			}
		}

		// Listeners receive the previous and new scene names, as with OnSceneStartLoad.
		OnSceneWasLoaded?.Invoke(LastSceneName, CurrentSceneName);

		_asyncProgress = 1f;

		asyncLoad = null;
    }

    private void LoadInitialBundles()
    {
        _initialBundlesLoader.LoadInitialBundles(OnInitialAssetsStartLoadCallback, OnInitialAssetsLoadCallback);
    }

	private void OnGameServerLoginStartLoading(ServerError error, bool newSaveLoaded)
	{
	    DebugHelper.Log($"OnGameServerLoginStartLoading _waitingForLogin {_waitingForLogin}", DebugLogType.Important);

		if(!_waitingForLogin)
		{
			return;
		}

		//гиперметрика
		var needTrackTutorialSeq_1 = RanchoBlastAnalyticsController.Instance.IsNeedTrackTutorialSequenceEventNEW();
		if(needTrackTutorialSeq_1)
		{
			RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEventNEW("tutorial_start");
			if(ResourceManager.GetGeneralSettings().DebugMode2)
			{
				Debug.Log("TrackTutorialSequenceEvent: tutorial_start");
			}
		}

		_waitingForLogin = false;

		Action enterGameCallback = () =>
		                     {
			                     if(FacebookActions.IsFacebookLoggedIn())
			                     {
				                     FacebookActions.FacebookGetFriendsList();
			                     }
		                     };

		EnterGame(enterGameCallback);
	}

	private void OnInitialAssetsStartLoadCallback()
	{
		// Switches the loading screen to its resources mode while the initial bundles load.
		UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen").ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Resources);
	}

	private void OnInitialAssetsLoadCallback(bool result)
	{
		if(result)
		{
			// On success the screen moves to locations mode and the garden loads; on failure
			// nothing further happens.
			UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen").ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Locations);
			LoadGarden();
		}
	}

	private void OnBlastAssetsStartLoadCallback()
	{
		UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen").ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Resources);
	}

	private void OnBlastAssetsLoadedCallback(bool result)
	{
		if(result)
		{
			// The puzzle loading mode returns to default only on success.
			UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen").ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
		}
	}

	private string GetLoadingScreenNameByScene(string sceneName)
	{
		if(sceneName == "ToyToyScene")
		{
			return "SceneLoadingScreenBlast";
		}
		else
		{
			return "SceneLoadingScreen";
		}
	}

	private void ShowLoadingScreen(bool hint = false, bool isBoardsMoves = true)
	{
		var loadingScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>(GetLoadingScreenNameByScene(CurrentSceneName));
		// The screen is opened only if it is not already fully open, so the hint and the
		// IsBoardsMoves flag apply only to a fresh opening.
		if(!loadingScreen.IsWindowCompletelyOpen())
		{
			loadingScreen.IsBoardsMoves = isBoardsMoves;
			loadingScreen.OpenWindow();
			if(hint)
			{
				loadingScreen.ShowRandomHintText();
			}
		}
	}

	public void CloseLoadingScreenAfterDelay(string lsName, float delay = 1.7f)
	{
		var ls = UIMainController.Instance.GetWindow<UISceneLoadingScreen>(lsName);
		// Unity's overloaded bool test also treats a destroyed window as missing.
		if(!ls) return;

		// The close animation and the reset to default mode both run after the delay, 1.7 seconds
		// by default.
		GameController.Instance.After(delay, () =>
			                              {
				                              ls.PlayCloseAnimation();
				                              ls.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
			                              });
	}
	#endregion
}
