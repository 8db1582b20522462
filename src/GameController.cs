/*
 * Acts as a singleton that survives scene loads and owns the player's session. Start runs Reset,
 * which reads saved progress, builds the feature controllers in a fixed order, repairs and applies
 * saves, and charges a heart if the last puzzle level was left mid-play. Currencies, hearts,
 * lootboxes, boosters and mail all go through StorageController.Instance.Progress, and most
 * changes raise an event with the old and new value after the write. Every frame UpdateHearts
 * regenerates hearts against NextHeartRecoveryTime, while unlimited lives and buffs are timed as a
 * start time plus a period. The scene-loaded handler sets up the garden, runs queued one-shot
 * actions and closes loading screens, and the completion methods advance levels and pay rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Utilities;

using UnityEngine;
using UnityEngine.Events;

using SceneManager = UnityEngine.SceneManagement.SceneManager;


using LootboxType = Lootbox.LootboxType;
using System.Diagnostics;
using System.Linq;
using Stopwatch = System.Diagnostics.Stopwatch;
using Debug = UnityEngine.Debug;

public class GameController : MonoSingleton<GameController>
{
  /// <summary>
  /// Boosters are bought in packs of this size: TryBuyBooster pays the full GetBoosterPrice once
  /// and adds this many, and GetBoosterPriceForOne divides the pack price by it with integer
  /// division, so a pack price of 100 shows 33 each.
  /// </summary>
  public const int BOOSTER_PURCHASE_COUNT = 3;
  
  /// <summary>
  /// Static, so subscribers can attach before the singleton exists; Start raises it after Reset,
  /// the startup controllers, IAP data and A/B testing are set up.
  /// </summary>
  public static event Action OnGameReady;

  /// <summary>
  /// Raised by GetUserProgress and by OnLoadNewChapterFailed right after
  /// StorageController.Instance.ReadAll has replaced the in-memory progress.
  /// </summary>
  public event GameEventDelegate<GameEventArgs> ProgressLoaded;

  public event GameEventDelegate<ValueChangedArgs<int>> HeartsChanged;

  public event GameEventDelegate<ValueChangedArgs<int>> CoinsChanged;

  public event GameEventDelegate<ValueChangedArgs<int>> StarsChanged;

  /// <summary>
  /// Raised by _AddCurrency for every currency change, with Old and New read from progress before
  /// and after the change; spending through TrySpendCoins or TrySubstractCurrency fires it too,
  /// with New below Old.
  /// </summary>
  public event Action<SoftCurrencyType, ValueChangedArgs<int>> OnCurrencyChanged;

  public event Action<LootboxType, ValueChangedArgs<int>> OnLootboxChanged;

  /// <summary>
  /// Raised only by AddMatch3Level, after the main level counter has been incremented and saved;
  /// event, safe and area levels advance elsewhere and do not raise it.
  /// </summary>
  public event GameEventDelegate<ValueChangedArgs<int>> Mathc3LevelChanged;

  public event GameEventDelegate<MailEventArgs> MailAdded;

  public event GameEventDelegate<MailEventArgs> MailRemoved;

  /// <summary>
  /// Invoked from RemoveOneHeart only when a heart was actually removed, so it does not fire at
  /// zero hearts or while unlimited lives are active.
  /// </summary>
  public UnityEvent OnLoseLife;

  /// <summary>
  /// Called after a return from the blast scene to the garden, with true when WinningStreak is
  /// positive, that is when the last level was won.
  /// </summary>
  public Action<bool> OnMatch3Completed;
  /// <summary>
  /// One-shot: the scene-loaded handler invokes it on the next garden load and then sets it to
  /// null; when nothing is assigned, that load saves progress instead.
  /// </summary>
  public Action OnGardenLoaded;
  /// <summary>
  /// Invoked by ClearSelectedBoosters after the selection list is emptied, which happens on every
  /// garden load.
  /// </summary>
  public Action OnBustersClear;

  /// <summary>
  /// Invoked at the end of FinishLoadNewChapter, after saved characters are spawned and the action
  /// manager is unpaused.
  /// </summary>
  public Action OnLocationAssetsLoad;

  /// <summary>
  /// Raised from OnFbLogin before EverLoginToFacebook is set, so it fires only on the first
  /// successful login recorded in progress.
  /// </summary>
  public event Action OnFirstFbLogin;

  public MailSystem MailSystem { get; private set; }

  /// <summary>
  /// Minutes between the stored last session time and the moment Reset ran; QueueGardenWindows
  /// rounds it to whole minutes for the daily bonus check, and ResetAbsenceTime zeroes it.
  /// </summary>
  public float AbsenceTimeInMinutes { get; private set; }

  /// <summary>
  /// False while Start runs and set true at its end, after Reset and the startup controllers are
  /// created.
  /// </summary>
  public bool GameStarted { get; private set; }

  public JournalController Journal { get; private set; }

  public NotificationsController Notifications { get; private set; }

  public LocationController Locations { get; set; }

  public FUEController FUE { get; set; }

  public DailyBonus DailyBonus { get; private set; }

  public EventController EventController { get; set; }

  public SpecialOffersController SpecialOffers { get; private set; }

  public CrossPromoGamesController CrossPromoGamesController { get; set; }

  public AnimalAreaController AnimalAreaController { get; set; }

  public GameEventsQueue GardenSceneGameEventsQueue { get; set; }

  public Business.BuildManager BuildManager { get; set; }

  public Business.BusinessFabrica BusinessFabrica { get; set; }

  public SafesController SafesController { get; set; }

  private Assets.Scripts.AI.AIActions _aiActions;

  private CharacterSystem.BaseCharacter _mainCharacter;

  /// <summary>
  /// Scene characters keyed by characterName; entries may hold destroyed Unity objects, which
  /// ValidateCharacterList removes before characters are enabled or disabled.
  /// </summary>
  private Dictionary<string, CharacterSystem.BaseCharacter> _characters = new Dictionary<string, CharacterSystem.BaseCharacter>();
  /// <summary>
  /// Registered animation objects; AddAnimationObject keeps at most one entry per object by
  /// removing an existing one before adding.
  /// </summary>
  private List<AnimationObject> _animationObjects = new List<AnimationObject>();
  private List<UserData.UserInput> _userInput = new List<UserData.UserInput>();
  /// <summary>
  /// Boosters chosen for the next level, kept free of duplicates by SelectBooster and emptied on
  /// each garden load.
  /// </summary>
  private readonly List<BoosterType> _selectedBoosters = new List<BoosterType>();
  /// <summary>
  /// Gets BOOSTER_PURCHASE_COUNT entries per successful TryBuyBooster and is emptied only by
  /// ClearPurchasedPrelevelBoosters.
  /// </summary>
  private readonly List<BoosterType> _prelevelBoostersPurchased = new List<BoosterType>();

  /// <summary>
  /// Overrides the stored A/B group in GetABTestGroupId when not null; SetDebugAbGroup stores null
  /// for an empty string so the ?? fallback reaches the stored group.
  /// </summary>
  private string _debugAbGroup;

  /// <summary>
  /// Actions queued by AddActionOnGardenLoad; each runs once on the next garden load and the list
  /// is then cleared.
  /// </summary>
  private readonly List<Action> _actionsOnGardenLoad = new List<Action>();
  public Assets.Scripts.AI.AIActions Actions;

  private Lootbox.LootboxController lootboxController;

  /// <summary>
  /// Assigning a controller destroys the current one first, then calls Init on the new one, so each
  /// assignment leaves one initialised controller.
  /// </summary>
  public Lootbox.LootboxController LootboxController
  {
    get
    {
      return lootboxController;
    }
    set
    {
      if (lootboxController != null)
      {
        lootboxController.Destroy();
      }
      lootboxController = value;
      lootboxController.Init();
    }
  }

  /// <summary>
  /// Set by Reset when saved progress shows a puzzle level still marked as started, meaning the
  /// previous session ended inside a level.
  /// </summary>
  public bool WasLoadedFromMatch3;


  /// <summary>
  /// True from OnChapterSwitch until FinishLoadNewChapter or OnLoadNewChapterFailed clears it.
  /// </summary>
  public static bool LoadingNewChapter { get; private set; }
  /// <summary>
  /// Set by the list-based CompleteMatch3Level; the garden load reads it to decide whether to open
  /// the journal in the first chapter.
  /// </summary>
  public static bool PreviousLevelCompleted { get; set; }

  public GameSettings GameSettings { get; protected set; }
  public List<BoosterType> PrelevelBoostersPurchased => _prelevelBoostersPurchased;
  /// <summary>
  /// Source of the last coin or reward credit; the list-based completion sets it to LevelComplete,
  /// and AddCoins and AddRewardCurrency set it on each call.
  /// </summary>
  public CurrencySource LastCurrencySource { get; private set; }
  /// <summary>
  /// TrySpendCoins and TrySubstractCurrency record the item and category before checking the
  /// balance, so these reflect the last attempt even when it failed.
  /// </summary>
  public string LastPurchasedItemId { get; private set; }
  public PurchaseCategory LastPurchasedItemCategory { get; private set; }
  public GS.Models.Responses.ResponseTournamentsStatus LastTournamentsResponse { get; set; }

  public bool TournamentsActive
  {
    get
    {
      // Tournaments count as active only when the last server response lists at least one active
      // entry and the configured final quest exists and is complete; a missing quest forces false.
      bool result = LastTournamentsResponse != null && LastTournamentsResponse.active != null && LastTournamentsResponse.active.Length > 0;
      var t = QuestSystem.Instance.GetQuestByName(ResourceManager.GetGameSettings().TournamentSettings.TournamentsFinalQuest);
      if(t != null)
      {
        result &= (t.Status == Quest.State.Complete);
      }
      else
      {
        result = false;
      }
      return result;
    }
  }

  /// <summary>
  /// Проверка - включено ли временное бессмертие
  /// </summary>
  public bool IsUnlimitedLivesActive
  {
    get
    {
      return UnlimitedLivesTimeLeft > 0;
    }
  }

  /// <summary>
  /// Оставшееся время действия временного бессмертия
  /// </summary>
  public int UnlimitedLivesTimeLeft
  {
    get
    {
      // Time left is the stored period minus the seconds since unlimited lives were last started,
      // and it goes negative once the period has run out, e.g. a 3600 period started 4000 seconds
      // ago gives -400.
      int elapsedTimeSinceLastAdded = DateTimeUtils.GetCurrentTimeSafe() - StorageController.Instance.Progress.LastUnlimitedLivesAddedTime;
      if (ResourceManager.GetGeneralSettings().IsEnableTimeCheats)
      {
        return StorageController.Instance.Progress.LastUnlimitedLivesPeriod - elapsedTimeSinceLastAdded;
      }
      else if (elapsedTimeSinceLastAdded < 0)
      {
        // Without time cheats, a negative elapsed time means the device clock reads earlier than
        // the start time, and no unlimited lives are granted.
        return 0;
      }
      else
      {
        return StorageController.Instance.Progress.LastUnlimitedLivesPeriod - elapsedTimeSinceLastAdded;
      }
    }
  }
  public bool IsChestAvailable
  {
    get
    {
      // Uses the main-branch level, so a running event or safe level does not change chest
      // availability.
      return GetMatch3Level(isMainBrunch: true) >= NextChestLevel;
    }
  }
  public int NextChestLevel
  {
    get
    {
      // The next chest threshold is the count of chests taken times REWARD_CHEST_LEVEL_STEP, but
      // never below MinChestLevel; with a step of 10 and NextRewardChestTake 3 this gives 30.
      return Mathf.Max(StorageController.Instance.NextRewardChestTake * Constants.REWARD_CHEST_LEVEL_STEP, ChestsRewardsSettings.MinChestLevel);
    }
  }

  /// <summary>
  /// When set, GetMatch3Level returns this value for every query and IsBoosterLocked reports every
  /// booster locked; QuitMatch3Level clears it.
  /// </summary>
  public int? CustomTempLevel
  {
    get;
    set;
  }

  private ChestsRewardsSettings chestsRewardsSettings;
  public ChestsRewardsSettings ChestsRewardsSettings
  {
    get
    {
      // Loaded lazily; if the load returns null the field stays null, so the next access tries
      // again and logs the error again.
      if (chestsRewardsSettings == null)
      {
        chestsRewardsSettings = ResourceManager.GetChestsRewardsSettings();
      }
      if (chestsRewardsSettings == null)
        DebugHelper.LogError("ResourceManager.GetChestsRewardsSettings() is null!", DebugLogType.Important);
      return chestsRewardsSettings;
    }
  }

  private Products.ProductsPackStorage productsPackStorage;
  public Products.ProductsPackStorage ProductPackStorage 
  {
    get
    {
      // Uses the Unity object boolean, so a destroyed asset also counts as missing and is reloaded
      // from the settings bundle.
      if (!productsPackStorage)
      {
        productsPackStorage = AssetBundlesLoader.Instance.GetSettingsAsset<Products.ProductsPackStorage>("settings", null, "ProductsPackStorage", "asset");
      }
      return productsPackStorage;
    }
  }

  private BuffsSettings buffsSettings;
  public BuffsSettings BuffsSettings
  {
    get
    {
      if (buffsSettings == null)
      {
        buffsSettings = ResourceManager.GetBuffsSettings();
      }
      if (buffsSettings == null)
        DebugHelper.LogError("ResourceManager.GetBuffsSettings() is null!", DebugLogType.Important);
      return buffsSettings;
    }
  }

  protected override void Init()
  {
    base.Init();

    // Keeps the controller alive across scene loads, which the scene-loaded handler relies on.
    DontDestroyOnLoad(gameObject);
    Actions = new Assets.Scripts.AI.AIActions();
    // Storage must exist before GameSettings is read and before Reset reads progress.
    if (!StorageController.HasInstance)
      StorageController.CreateInstance(false, null);
    
    GameSettings = ResourceManager.GetGameSettings();
  }

  public void Reset()
  {
    Debug.Log("[GameController.Reset] start");
    var stopwatch = DiagnosticsHelper.StartNewStopwatch();

    // Held true for the whole Reset and cleared only at its end, so storage treats the rebuild as
    // one unit.
    StorageController.Instance.WaitForReapply = true;
    MailSystem = new MailSystem();

    Journal = new JournalController();
    Journal.ReadXml();
    Notifications = new NotificationsController();
    FUE = new FUEController();
    // Reads saved progress before any controller below uses it; the location controller, quests
    // and save repairs all run on loaded progress.
    GetUserProgress();
    Locations = new LocationController();

    // Drops characters whose Unity objects were destroyed by a previous scene before the systems
    // below are rebuilt.
    ValidateCharacterList();

    Shop.ShopController.CreateInstance();
    CharactersCustomizationController.CreateInstance();
    FeedingController.CreateInstance();
    PassersController.CreateInstance();

    QuestSystem.Instance.Initialize();

    if (!AdvertisementManager.HasInstance)
      AdvertisementManager.CreateInstance();
    BannerController.CreateInstance();

    RanchoBlastAnalytics.RanchoBlastAnalyticsController.CreateInstance();

    AnimalAreaController = new AnimalAreaController();
    AnimalAreaController.LoadFromQuestSystem(QuestSystem.Instance);

    BusinessFabrica = new Business.BusinessFabrica();
    BuildManager = new Business.BuildManager();

    CrossPromoGamesController = new CrossPromoGamesController();

    LootboxController = new Lootbox.LootboxController();
    BuildManager.Init();

    SafesController = new SafesController();

    // Save data is initialised, repaired for quests, buffs and clothes, then applied; zero quests
    // run only after the repaired saves are in place.
    StorageController.Instance.SavesData.Init();
    var saveManager = new RepairSaveManager();
    saveManager.RepairSavesQuests();
    saveManager.RepairBuffSaves();
    saveManager.RepairClothesSaves();
    StorageController.Instance.SavesData.Apply(true);
    QuestSystem.Instance.RunZeroQuests();

    // On a repeated Reset the existing achievements instance has its progress reset instead of a
    // second one being created.
    if (Achievements.HasInstance)
      Achievements.Instance.ResetProgress();
    else
      Achievements.CreateInstance();

    MessagesManager.Instance.Init();

    // A level still flagged as started means the app closed during play: the flag is cleared and a
    // heart is charged, with recovery timed from the last save.
    if (StorageController.Instance.IsMatch3LevelWasStarted())
    {
      StorageController.Instance.Match3LevelStarted(false);
      WasLoadedFromMatch3 = true;
      TrySubstractHeart(true);
    }

    // Seconds of absence divided by 60f; e.g. a last session 5400 seconds ago gives 90 minutes.
    AbsenceTimeInMinutes = (DateTimeUtils.GetCurrentTime() - StorageController.Instance.GetLastSessionTime())/60f;

    // When already logged in, the login handler runs now; otherwise it waits for the Facebook
    // login event.
    if (FacebookActions.IsFacebookLoggedIn())
    {
      OnFbLogin(true);
      Achievements.Instance.TrackConnectToFacebook();
    }
    else
    {
      FacebookActions.OnFbLogin += OnFbLogin;
    }
    RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackGameUserId(GameServer.Instance.GetActualId);

    // The event controller survives repeated Resets: it is created once and on later Resets
    // cleared and restarted.
    if (EventController == null)
    {
      EventController = new EventController();
    }
    else
    {
      EventController.Clear();
      EventController.Restart();
    }

    if (AppsFlyerAnalyticsController.Instance)
    {
      AppsFlyerAnalyticsController.Instance.TrackGameUserId(GameServer.Instance.GetActualId);
    }
    FUE.TryShowScheduledFUE();

    UIMainController.Instance.InitRaycasters();

    UIGameWindow.TryInitRewardChest();

    StorageController.Instance.WaitForReapply = false;
    Debug.LogFormat("[GameController.Reset] finish, duration: {0}", DiagnosticsHelper.GetElapsedMsAndStop(stopwatch));
  }

  void Start()
  {
    GameStarted = false;
    var stopwatch = DiagnosticsHelper.StartNewStopwatch();

    // Reset must finish before the camera and location assets below, since it loads progress and
    // clears invalid characters.
    Reset();

    CameraController camera = CameraController.FindInstance();
    camera.SetCamera();

    if (_mainCharacter != null)
    {
      camera.MoveCameraByTargetPosition(_mainCharacter.transform.position, camera.defaultLerpValue);
    }

    Locations.LoadLocationAssets();
    
    DailyBonus = new DailyBonus();

    IapController.CreateInstance();
    IapController.Instance.ReadAdditionalProductsData();

    SpecialOffers = new SpecialOffersController();
    // Runs UpdateTimedOffers every second after a one-second delay; the method is found by its
    // name string, so renaming it stops the updates without a compile error.
    InvokeRepeating("UpdateTimedOffers", 1f, 1f);

    SharingManager.CreateInstance();

    // From here each scene load goes to SceneManager_activeSceneChanged, which handles garden and
    // blast scene setup.
    SceneLoader.OnSceneWasLoaded += SceneManager_activeSceneChanged;

    InitABTesting();

    if (OnGameReady != null)
    {
      OnGameReady();
    }
    Shop.ShopController.Instance.TryShowJournalFue();

    var sceneLoadingScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");

    // Notification registration and achievement fixes wait until the loading screen is fully
    // closed.
    this.AfterCondition(() => sceneLoadingScreen.IsWindowCompletelyClosed(), () =>
    {
      Notifications.RegisterForNotifications();
      Achievements.Instance.CheckAndFixAllTestedAchievementsProgress();
    });
    // Runs after Reset, so the version mail goes into freshly loaded progress.
    TryGiveVersionUpdateReward();
    GameStarted = true;
    
    if (ResourceManager.GetGeneralSettings().DebugMode2)
      Debug.LogFormat("[GameController.Start] finish, duration: {0}", DiagnosticsHelper.GetElapsedMsAndStop(stopwatch));

    GameServer.Instance.SendUserName(StorageController.Instance.GetUserName());

    LogSystem.LogManager.ForceSendLog = false;
  }

  void Update()
  {
    UpdateGame();
  }

  private void OnApplicationPause(bool pauseStatus)
  {
    Debug.Log("[GameController.OnApplicationPause] pauseStatus: " + pauseStatus);

    // Storage may be incomplete during startup or shutdown; without saves or progress there is
    // nothing to store or schedule.
    if (StorageController.Instance.SavesData == null)
      return;

    if (StorageController.Instance.Progress == null)
      return;

    // Going to background saves everything and schedules local notifications; coming back first
    // checks for a clock moved backwards, then cancels the scheduled notifications.
    if (pauseStatus) 
    {
      StorageController.Instance.SaveAll(true);
      Notifications.ScheduleAllLocalNotifications();
    }
    else 
    {
      CheckUnlimitedLivesBackTime();

      Notifications.CancelAllLocalNotifications();
    }
  }

  public void OnApplicationQuit()
  {
    Debug.Log("[GameController.OnApplicationQuit]");
    if (StorageController.Instance.SavesData == null)
      return;

    StorageController.Instance.SaveAll(true);
    Notifications.ScheduleAllLocalNotifications();
  }

  public bool IsNeedShowVideo(string name)
  {
    // Only the intro video is tracked; every other name returns true, and the intro returns false
    // once IntroVideoWatched is set.
    return !(name == "intro.mp4" && StorageController.Instance.Progress.IntroVideoWatched);
  }

  public void VideoWatched(string name)
  {
    if (name == "intro.mp4")
    {
      StorageController.Instance.Progress.IntroVideoWatched = true;
      StorageController.Instance.SaveAll(false, true);
    }
  }

  public bool IsNeedShowFue(string name)
  {
    // Same pattern as IsNeedShowVideo: only open_journal can be suppressed, after FueWatched
    // stores it.
    return !(name == "open_journal" && StorageController.Instance.Progress.IntroFueWatched);
  }

  public void FueWatched(string name)
  {
    if (name == "open_journal")
    {
      StorageController.Instance.Progress.IntroFueWatched = true;
      StorageController.Instance.SaveAll(false, true);
    }
  }

  /// <summary>
  /// Leaves a puzzle level: clears the custom level override, sends session analytics if a session
  /// exists and loads the garden; with saveAll it also clears the started flag and saves, so the
  /// next Reset does not charge a heart.
  /// </summary>
  public void QuitMatch3Level(bool saveAll = false)
  {
    CustomTempLevel = null;
    if (Match3Engine.SessionAssistant.Instance)
    {
      Match3Engine.SessionAssistant.Instance.TrySendAnalytics();
    }
    RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.ResetBlastLevelDeposits();
    if (saveAll)
    {
      StorageController.Instance.Match3LevelStarted(false);
      StorageController.Instance.SaveAll(true);
    }
    SceneLoader.Instance.LoadGarden();
  }

  public void CheckForLevelCompletedReminders()
  {
    try
    {
      FacebookActions.TryOpenFacebookReminder();
      FacebookActions.CheckForInviteFriendsByLevelCompleted();
    }
    catch (Exception e)
    {
      UnityEngine.Debug.LogException(e);
    }
  }

  /// <summary>
  /// Overload taking fixed star and coin amounts. It resets the level's fail count, then an area
  /// level advances only its area data, while any other type advances the main level and pays
  /// rewards.
  /// </summary>
  public void CompleteMatch3Level(int starsReward, int coinsReward)
  {
    SetMatch3Fails(Match3Engine.LevelLoadController.LevelKey, Match3Engine.LevelLoadController.Match2Type, 0);
    if (ResourceManager.GetGeneralSettings().DebugMode2)
    {
      UnityEngine.Debug.LogFormat("[CompleteMatch3Level] Reset Match3Fails: {0}/{1}", Match3Engine.LevelLoadController.Match2Type, Match3Engine.LevelLoadController.LevelKey);
    }
    if (Match3Engine.LevelLoadController.Match2Type == Match3Engine.Match2Type.Area)
    {
      AnimalAreaController.activeData.currentLevel++;
      AnimalAreaController.activeData.currentCoins++;

      if (ResourceManager.GetGeneralSettings().DebugMode)
      {
        Debug.LogWarning("Complete Match3 Area Level ");
      }
    }
    else
    {
      if (ResourceManager.GetGeneralSettings().DebugMode)
      {
        Debug.LogWarning("Complete Match3 Level");
      }

      // The level is incremented first so the booster unlock check in AddBoostersReward sees the
      // new main level.
      AddMatch3Level();
      AddBoostersReward(CurrencySource.FUE);
      // Stored for the HUD before the currency events below fire.
      UIGameWindow.LastMoneyChange = coinsReward;
      UIGameWindow.LastKeysChange = starsReward;
      AddStars(starsReward);
      AddCoins(coinsReward, CurrencySource.LevelComplete, false);
      // A win starts or extends the winning streak and breaks any losing streak; TrySubstractHeart
      // does the reverse.
      StorageController.Instance.Progress.WinningStreak++;
      StorageController.Instance.Progress.LosingStreak = 0;
      FUE.TryScheduleNewFUE();
    }
  }

  /// <summary>
  /// List-based completion: advances the level for the current type, then pays each reward through
  /// _AddCurrency with saving skipped, so none of the reward changes are saved within this method.
  /// </summary>
  public void CompleteMatch3Level(System.Collections.Generic.List<Match3Level.LevelReward> rewards)
  {
    var type = Match3Engine.LevelLoadController.Match2Type;
    if (type == Match3Engine.Match2Type.Area)
    {
      // An area level only advances its area, as the other overload does.
      CompleteMatch3Level(0, 0);
      return;
    }
    this.SetMatch3Fails(Match3Engine.LevelLoadController.LevelKey, type, 0);
    if (ResourceManager.GetGeneralSettings().DebugMode2)
    {
      UnityEngine.Debug.LogFormat("[CompleteMatch3Level] Reset Match3Fails: {0}/{1}", type, Match3Engine.LevelLoadController.LevelKey);
    }
    PreviousLevelCompleted = true;
    switch (type)
    {
      case Match3Engine.Match2Type.Event:
        // Event levels advance both the loader's current level and the stored event data, whose
        // fail count also restarts at zero.
        Match3Engine.LevelLoadController.CurrentLevel++;
        {
          var adData = GetMatch3Data(Match3Engine.LevelLoadController.LevelKey, type);
          adData.level++;
          adData.fails = 0;
        }
        break;
      case Match3Engine.Match2Type.Safe:
        SafesController.CompleteCurrentLevel();
        break;
      default:
        AddMatch3Level();
        break;
    }
    LastCurrencySource = CurrencySource.LevelComplete;
    // Reward rules by type: safe levels pay stars only while some available quest still needs more
    // stars than the player holds, and event levels never pay stars; other currencies are paid for
    // all types.
    foreach (var reward in rewards)
    {
      switch (type)
      {
        case Match3Engine.Match2Type.Safe:
          // Sets the reward's count to 0, so only the star credit is dropped; the currency event
          // still fires, with equal old and new values.
          if (reward.type == SoftCurrencyType.Stars && !NeedStarsToFinishAnyQuest())
            reward.count = 0;
          break;
        case Match3Engine.Match2Type.Event:
          if (reward.type == SoftCurrencyType.Stars)
          {
            continue;
          }
          break;
      }
      _AddCurrency(reward.count, reward.type, true, CurrencySource.LevelComplete);
    }
    // Safe levels skip the booster unlock reward and the FUE scheduling.
    if(type != Match3Engine.Match2Type.Safe)
      AddBoostersReward(CurrencySource.FUE);
    StorageController.Instance.Progress.WinningStreak++;
    StorageController.Instance.Progress.LosingStreak = 0;
    if(type != Match3Engine.Match2Type.Safe)
      FUE.TryScheduleNewFUE();
    if (RanchoBlastAnalytics.RanchoBlastAnalyticsController.HasInstance && Match3Engine.LevelLoadController.HasInstance)
    {
      // Default-type wins below level 14 are also tracked as a tutorial step, e.g. level 5 sends
      // "level_5_win".
      if (Match3Engine.LevelLoadController.Match2Type == Match3Engine.Match2Type.Default && Match3Engine.LevelLoadController.LoadedLevelNum < 14)
      {
        RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEventNEW(string.Format("level_{0}_win", Match3Engine.LevelLoadController.LoadedLevelNum));
      }
    }
  }

  private void TryAddStarForSafesLevelIfNeedForQuests()
  {
    if (QuestSystem.HasInstance)
    {
      Chapter currentChapter = QuestSystem.Instance.GetCurrentChapter();
      if (currentChapter != null)
      {
        Day currentDay = currentChapter.GetCurrentDay();
        if (currentDay != null)
        {
          var availableQuests = currentDay.GetAvailableQuests();
          int stars = GetCurrency(SoftCurrencyType.Stars);
          if (availableQuests.Count > 0)
          {
            foreach (Quest q in availableQuests)
            {
              if (stars < q.PriceStars)
              {
                Debug.LogFormat("Need star for story quest: {0}", q.Id);
                return;
              }
            }
          }

          try
          {
            var eventPacks = QuestSystem.Instance.GetCurrentEventPacks();
            for (int i = 0, icnt = eventPacks.Count; i < icnt; i++)
            {
              var availableQuests2 = eventPacks[i].GetAvailableQuests();
              foreach (Quest q in availableQuests2)
              {
                if (stars < q.PriceStars)
                {
                  Debug.LogFormat("Need star for event quest: {0}", q.Id);
                  return;
                }
              }
            }
          }
          catch (Exception e)
          {
            Debug.LogException(e);
          }
        }
      }
    }
  }

  /// <summary>
  /// Resolution order: a custom temporary level wins; with actualLevel inside a safe level the
  /// safe's current id is used, falling through if that throws; in a known event without
  /// isMainBrunch the event's own level; otherwise the main progress level.
  /// </summary>
  public int GetMatch3Level(bool actualLevel = false, bool isMainBrunch = false)
  {
    if (CustomTempLevel.HasValue)
      return CustomTempLevel.Value;
    if (actualLevel && Match3Engine.LevelLoadController.Match2Type == Match3Engine.Match2Type.Safe)
    {
      try
      {
        return SafesController.GetCurrentLevelId();
      }
      catch (System.Exception e)
      {
        Debug.LogException(e);
      }
    }
    if (Match3Engine.LevelLoadController.Match2Type == Match3Engine.Match2Type.Event && EventController != null && EventController.Events.ContainsKey(Match3Engine.LevelLoadController.LevelKey) && !isMainBrunch)
    {
      return GetMatch3Level(Match3Engine.LevelLoadController.LevelKey, Match3Engine.LevelLoadController.Match2Type);
    }
    return StorageController.Instance.Progress.Match3Level;
  }

  public int GetMatch3Level(string key, Match3Engine.Match2Type type)
  {
    // A default-type query with no key means the main level; otherwise the stored per-key data
    // decides, and -1 marks that no data exists for the key and type.
    if (type == Match3Engine.Match2Type.Default && string.IsNullOrEmpty(key))
      return GetMatch3Level(isMainBrunch: true);

    AdditionalMatch3Data adData = GetMatch3Data(key, type);
    return adData == null ? -1 : adData.level;
  }

  /// <summary>
  /// Increments the main level, saves, and raises Mathc3LevelChanged with the old and new values,
  /// e.g. 41 to 42.
  /// </summary>
  private void AddMatch3Level()
  {
    ValueChangedArgs<int> args = new ValueChangedArgs<int>();
    args.Old = StorageController.Instance.Progress.Match3Level;
    StorageController.Instance.Progress.Match3Level++;
    StorageController.Instance.SaveAll();
    args.New = StorageController.Instance.Progress.Match3Level;
    InvokeMathc3LevelChanged(args);
  }

  public List<UserData.UserInput> GetUserInputDict()
  {
    return _userInput;
  }

  public void SetUserInputDict(List<UserData.UserInput> value)
  {
    _userInput = value;
  }

  /// <summary>
  /// Looks up the stored name by key with List.Find; HasUserInput tells whether the key is present.
  /// </summary>
  public string GetUserInput(string key)
  {
    return _userInput.Find(x => x.key.Equals(key)).name;
  }

  public bool HasUserInput(string key)
  {
    return !(_userInput.FindIndex(x => x.key.Equals(key)) == -1);
  }

  /// <summary>
  /// Empty keys are ignored and the name key is also sent to the game server. An existing key is
  /// updated in place without saving, while a new key is appended, saved and tracked as tutorial
  /// step 5.
  /// </summary>
  public void SetUserInput(string key, string value)
  {
    if (key == string.Empty)
      return;

    if(key == "name")
    {
      GameServer.Instance.SendUserName(value);
    }

    int index = _userInput.FindIndex(x => x.key.Equals(key));
    if (index != -1)
    {
      // Read, changed and stored back by index, so the list holds the new name whether the element
      // is a struct or a class.
      UserData.UserInput input = _userInput[index];
      input.name = value;
      _userInput[index] = input;
    }
    else
    {
      _userInput.Add(new UserData.UserInput() { key = key, name = value });
      StorageController.Instance.SaveAll();
      RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEvent(5);
    }
  }

  public int GetCurrency(SoftCurrencyType type)
  {
    return StorageController.Instance.Progress.GetCurrency(type);
  }

  public bool HasCurrencyAmount(int count, SoftCurrencyType type)
  {
    if (StorageController.Instance.Progress.GetCurrency(type) >= count)
      return true;

    return false;
  }

  /// <summary>
  /// Spends coins only when 0 &lt;= amount &lt;= balance; e.g. a balance of 50 with amount 60
  /// returns false and changes nothing but the recorded item. The spend goes through AddCoins with
  /// a negative value, which saves.
  /// </summary>
  public bool TrySpendCoins(int amount, PurchaseCategory category = PurchaseCategory.None, string itemId = "-")
  {
    LastPurchasedItemId = itemId;
    LastPurchasedItemCategory = category;

    if (amount >= 0 && amount <= GetCurrency(SoftCurrencyType.Coins))
    {
      AddCoins(-amount, CurrencySource.None);
      // Spent coins add to the puzzle session's total when a session exists, and also for booster
      // purchases.
      if (Match3Engine.SessionAssistant.HasInstance || category == PurchaseCategory.Boosters)
      {
        Match3Engine.SessionAssistant.coinsSpent += amount;
      }
      return true;
    }

    return false;
  }

  public bool TrySubstractStars(int starsToSubstract)
  {
    return TrySubstractCurrency(starsToSubstract, SoftCurrencyType.Stars, PurchaseCategory.None);
  }

  /// <summary>
  /// Negative amounts throw rather than return false. The deduction skips saving, so the new
  /// balance is not written by this call.
  /// </summary>
  public bool TrySubstractCurrency(int starsToSubstract, SoftCurrencyType type, PurchaseCategory category = PurchaseCategory.None, string itemId = "-")
  {
    LastPurchasedItemCategory = category;
    LastPurchasedItemId = itemId;
    if (starsToSubstract < 0)
      throw new Exception("stars to substract must be greater or equal than zero");

    if (StorageController.Instance.Progress.GetCurrency(type) >= starsToSubstract)
    {
      _AddCurrency(-starsToSubstract, type, true);
      return true;
    }

    return false;
  }

  /// <summary>
  /// Pays the login reward at most once per progress, guarded by FbRewardReceived being set before
  /// the coins are added.
  /// </summary>
  public void AddFbRewardCoins(int amount)
  {
    if (!StorageController.Instance.Progress.FbRewardReceived)
    {
      StorageController.Instance.Progress.FbRewardReceived = true;
      AddCoins(amount, CurrencySource.FbReward, false);
    }
  }

  public void AddRewardCoins(int amount, CurrencySource source)
  {
    AddCoins(amount, source, false);
  }

  public void AddRewardCurrency(int amount, SoftCurrencyType type, CurrencySource source)
  {
    LastCurrencySource = source;
    _AddCurrency(amount, type, false, source);
  }

  /// <summary>
  /// Rejects negative amounts by throwing; the credit is not saved here.
  /// </summary>
  public void AddCurrency(int currencyToAdd, SoftCurrencyType type)
  {
    if (currencyToAdd < 0)
      throw new Exception("stars to add must be greater or equal than zero");

    _AddCurrency(currencyToAdd, type, true);
  }

  /// <summary>
  /// Records the source, credits through _AddCurrency, then refreshes analytics user info when that
  /// controller exists.
  /// </summary>
  private void AddCoins(int addValue, CurrencySource source, bool ignoreSave = false)
  {
    LastCurrencySource = source;
    _AddCurrency(addValue, SoftCurrencyType.Coins, ignoreSave, source);
    if (AnalyticsController.HasInstance)
    {
      AnalyticsController.Instance.UpdateUserInfo();
    }
  }

  private void AddStars(int addValue, bool ignoreSave = false)
  {
    _AddCurrency(addValue, SoftCurrencyType.Stars, ignoreSave);
  }

  /// <summary>
  /// Common path for currency changes: reads the old balance, applies the signed delta, optionally
  /// saves, reads the new balance and raises OnCurrencyChanged. Only positive credits from sources
  /// other than special offers, the bank and the piggy bank are tracked as rewards.
  /// </summary>
  private void _AddCurrency(int addValue, SoftCurrencyType type, bool ignoreSave, CurrencySource source = CurrencySource.None)
  {
    ValueChangedArgs<int> args = new ValueChangedArgs<int>();
    args.Old = StorageController.Instance.Progress.GetCurrency(type);
    StorageController.Instance.Progress.AddCurrency(addValue, type);
    if (!ignoreSave)
    {
      StorageController.Instance.SaveAll();
    }
    args.New = StorageController.Instance.Progress.GetCurrency(type);
    InvokeCurrencyChanged(type, args);
    if (addValue > 0 && source != CurrencySource.SpecialOffer
      && source != CurrencySource.Bank && source != CurrencySource.PiggyBank
    )
    {
      RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackReward(type.ToString(), source.ToString(), addValue);
    }
  }

  /// <summary>
  /// Same old/new pattern as currencies, but always saves before raising OnLootboxChanged.
  /// </summary>
  public void AddLootbox(int addValue, Lootbox.LootboxType type)
  {
    ValueChangedArgs<int> args = new ValueChangedArgs<int>();
    args.Old = StorageController.Instance.Progress.GetLootbox(type);
    StorageController.Instance.Progress.AddLootbox(addValue, type);
    args.New = StorageController.Instance.Progress.GetLootbox(type);
    StorageController.Instance.SaveAll();
    InvokeOnLootboxChanged(type, args);
  }
  public int GetLootbox(Lootbox.LootboxType type)
  {
    return StorageController.Instance.Progress.GetLootbox(type);
  }
  public int GetAllLootboxCount()
  {
    return StorageController.Instance.Progress.GetAllLootboxCount();
  }

  public void TryAddStars(int starsReward)
  {
    AddStars(starsReward);
  }

  /// <summary>
  /// Charges the single-heart price and then refills to the maximum through RefillHearts.
  /// </summary>
  public bool TryBuyHearts()
  {
    var heartPrice = ResourceManager.GetGameSettings().oneHeartPrice;
    if (TrySpendCoins(heartPrice, PurchaseCategory.Hearts, "Heart"))
    {
      if (AnalyticsController.HasInstance)
      {
        AnalyticsController.Instance.TrackLivesRefillForCoins(heartPrice);
      }
      if(Achievements.HasInstance)
      {
        Achievements.Instance.TrackBuyLives(1);
      }

      RefillHearts();
      return true;
    }

    return false;
  }

  /// <summary>
  /// Counts as a loss whether or not a heart is taken: the winning streak resets and the losing
  /// streak grows. A heart is taken only when at least one is left and unlimited lives are off.
  /// </summary>
  public bool TrySubstractHeart(bool match3WasStartedSubtract = false)
  {
    StorageController.Instance.Progress.WinningStreak = 0;
    StorageController.Instance.Progress.LosingStreak++;

    if (StorageController.Instance.Progress.Hearts > 0 && !IsUnlimitedLivesActive)
    {
      RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.ResetBlastLevelDeposits();
      RemoveOneHeart();

      // After an interrupted level, recovery is scheduled from the last save time plus
      // heartRecoveryTime, unless a recovery is already pending or hearts are full.
      if (match3WasStartedSubtract && !StorageController.Instance.Progress.WaitingForNextHeart && !IsHeartsLimitReached())
      {
        var recoveryTime = StorageController.Instance.Progress.SaveTime + GameSettings.heartRecoveryTime;
        if (ResourceManager.GetGeneralSettings().DebugMode2)
          Debug.Log("[GameController.TrySubstractHeart] match3WasStarted, try set NextHeartRecoveryTime by last SaveTime: " + recoveryTime);
        TrySetNextHeartRecoveryTime(recoveryTime);
      }

      return true;
    }
    
    return false;
  }

  /// <summary>
  /// Starts or extends unlimited lives. A bank purchase skips the clock check; any other source
  /// with time cheats off resets the period to 0 when the clock reads before the last start or is
  /// not positive, and adds nothing.
  /// </summary>
  public void AddUnlimitedLives(int timePeriodInSeconds, CurrencySource source = CurrencySource.None)
  {
    var v1 = timePeriodInSeconds;
    var lastAdded = StorageController.Instance.Progress.LastUnlimitedLivesAddedTime;
    var currTime = DateTimeUtils.GetCurrentTimeSafe();
    var elapsedTimeSinceLastAdded = currTime - (lastAdded <= 0 ? 0 : lastAdded);

    if (ResourceManager.GetGeneralSettings().DebugMode2)
    {
      Debug.Log("[GameController.AddUnlimitedLives] timePeriodInSeconds: " + timePeriodInSeconds);
      Debug.Log("[GameController.AddUnlimitedLives] elapsedTimeSinceLastAdded: " + elapsedTimeSinceLastAdded);
    }

    if (source != CurrencySource.Bank)
    {
      if (!ResourceManager.GetGeneralSettings().IsEnableTimeCheats && (elapsedTimeSinceLastAdded < 0 || currTime <= 0))
      {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
          Debug.LogErrorFormat(
            "[GameController.AddUnlimitedLives] Reset UnlLives currTime: {0} LastUnlimitedLivesAddedTime: {1}",
            DateTimeUtils.UnixTimeToDateTime(currTime),
            DateTimeUtils.UnixTimeToDateTime(lastAdded)
          );
        }
        StorageController.Instance.Progress.LastUnlimitedLivesPeriod = 0;
        StorageController.Instance.SaveAll();
        return;
      }
    }

    // When not active the period restarts now; when active it is extended, e.g. 600 seconds left
    // of 1800 plus 3600 makes the period 5400 and leaves 4200 seconds.
    if (v1 > 0)
    {
      if(!IsUnlimitedLivesActive)
      {
        StorageController.Instance.Progress.LastUnlimitedLivesPeriod = v1;
        StorageController.Instance.Progress.LastUnlimitedLivesAddedTime = currTime;
      }
      else
      {
        StorageController.Instance.Progress.LastUnlimitedLivesPeriod += v1;
      }

      if (ResourceManager.GetGeneralSettings().DebugMode2)
        Debug.LogFormat(
          "[GameController.AddUnlimitedLives] InfActive: {0} LastUnlimitedLivesAddedTime: {1}",
          IsUnlimitedLivesActive,
          DateTimeUtils.UnixTimeToDateTime(StorageController.Instance.Progress.LastUnlimitedLivesAddedTime)
        );

      StorageController.Instance.SaveAll();

      if (ResourceManager.GetGeneralSettings().DebugMode2)
        Debug.LogFormat(
          "[GameController.AddUnlimitedLives] NextHeartRecoveryTime: {1}",
          IsUnlimitedLivesActive,
          DateTimeUtils.UnixTimeToDateTime(StorageController.Instance.Progress.NextHeartRecoveryTime)
        );

      // Analytics skip unsourced, special-offer and bank grants, as the heart and booster paths
      // do.
      switch (source)
      {
        case CurrencySource.None:
        case CurrencySource.SpecialOffer:
        case CurrencySource.Bank:
          break;

        default:
          RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackReward("unlimited_lives", source.ToString(), timePeriodInSeconds);
          break;
      }
    }
  }

  /// <summary>
  /// Active while BuffTimeLeft is positive.
  /// </summary>
  public bool IsBuffActive(BuffType buffType)
  {
    return BuffTimeLeft(buffType) > 0;
  }

  /// <summary>
  /// Starts or extends a timed buff stored per type as a start time and a period, with the same
  /// clock check as unlimited lives except that no source skips it.
  /// </summary>
  public void AddBuff(int timePeriodInSeconds, BuffType buffType, CurrencySource source)
  {
    if (buffType == BuffType.None)
      return;
    var currTime = DateTimeUtils.GetCurrentTimeSafe();
    var lastAdded = StorageController.Instance.Progress.GetBuffData(buffType).lastAddedTime;
    var elapsedTimeSinceLastAdded = currTime - (lastAdded <= 0 ? 0 : lastAdded);
    if (ResourceManager.GetGeneralSettings().DebugMode2)
    {
      Debug.Log("[GameController.AddBuff]type: " + buffType + " timePeriodInSeconds: " + timePeriodInSeconds);
      Debug.Log("[GameController.AddBuff]type: " + buffType + " elapsedTimeSinceLastAdded: " + elapsedTimeSinceLastAdded);
    }

    if (!ResourceManager.GetGeneralSettings().IsEnableTimeCheats && (elapsedTimeSinceLastAdded < 0 || currTime <= 0))
    {
      if (ResourceManager.GetGeneralSettings().DebugMode2)
      {
        Debug.LogErrorFormat(
          "[GameController.AddUnlimitedLives] Reset Buff " + buffType + " currentTime: {0} LastUnlimitedLivesAddedTime: {1}",
          DateTimeUtils.UnixTimeToDateTime(currTime),
          DateTimeUtils.UnixTimeToDateTime(lastAdded)
        );
      }
      // On a failed clock check the period becomes 0 while the start time is kept, which ends the
      // buff.
      ProgressData.BuffData buffData = StorageController.Instance.Progress.GetBuffData(buffType);
      ProgressData.BuffData lastData = new ProgressData.BuffData
      {
        type = buffType,
        lastPeriod = 0,
        lastAddedTime = buffData.lastAddedTime
      };
      StorageController.Instance.Progress.SetBuffData(lastData);
      StorageController.Instance.SaveAll();
      return;
    }

    if (timePeriodInSeconds > 0)
    {
      ProgressData.BuffData buffData = StorageController.Instance.Progress.GetBuffData(buffType);
      // An inactive buff restarts with this period from now; an active one keeps its start time
      // and adds the period.
      ProgressData.BuffData lastData = new ProgressData.BuffData
      {
        type = buffType,
        lastPeriod = !IsBuffActive(buffType) ? timePeriodInSeconds : buffData.lastPeriod + timePeriodInSeconds,
        lastAddedTime = !IsBuffActive(buffType) ? currTime : buffData.lastAddedTime
      };

      StorageController.Instance.Progress.SetBuffData(lastData);

      // The level-multiplier fields are updated for every buff type; IsBuffActive here reads the
      // record stored just above.
      if (IsBuffActive(buffType))
      {
        StorageController.Instance.Progress.LastLevelMultiplierPeriod += timePeriodInSeconds;
      } 
      else
      {
        StorageController.Instance.Progress.LastLevelMultiplierPeriod = timePeriodInSeconds;
        StorageController.Instance.Progress.LastLevelMultiplierAddedTime = currTime;
      }

      if (RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance)
      {
        RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackReward(buffType.ToString(), source.ToString(), timePeriodInSeconds);
      }
    }

    StorageController.Instance.SaveAll();
  }

  /// <summary>
  /// Clears unlimited lives when the current time is before the last session time, unless time
  /// cheats are on; called on resume.
  /// </summary>
  public void CheckUnlimitedLivesBackTime()
  {
    if (ResourceManager.GetGeneralSettings().IsEnableTimeCheats == false)
    {
      var lastSessionTime = StorageController.Instance.GetLastSessionTime();
      if (DateTimeUtils.GetCurrentTime() < lastSessionTime)
      {
        StorageController.Instance.Progress.LastUnlimitedLivesPeriod = 0;
      }
    }
  }

  public void AddRewardHearts(int addValue)
  {
    if (addValue < 0 && IsUnlimitedLivesActive)    //бессмертие перекрывает отрицательное значение, если бессмертия нет - добавляем как обычно
    {
      return;
    }

    // Adds are capped to the gap to maxHearts, and anything below 1 after the cap returns early,
    // so hearts only increase here; e.g. max 5, hearts 3, add 4 gives 2.
    int hearts = StorageController.Instance.Progress.Hearts;
    var maxHeartsAdd = GameSettings.maxHearts - hearts;

    addValue = Mathf.Min(maxHeartsAdd, addValue);
    if (addValue < 1)
      return;

    ValueChangedArgs<int> args = new ValueChangedArgs<int>();
    args.Old = hearts;
    StorageController.Instance.Progress.Hearts += addValue;
    StorageController.Instance.SaveAll();
    args.New = StorageController.Instance.Progress.Hearts;
    InvokeHeartsChanged(args);
  }

  public void AddHearts(int addValue, CurrencySource source = CurrencySource.None)
  {
    if (addValue < 0 && IsUnlimitedLivesActive)    //бессмертие перекрывает отрицательное значение, если бессмертия нет - добавляем как обычно
    {
      return;
    }

    // Same capping as AddRewardHearts, followed by an analytics user-info refresh and reward
    // tracking for sources other than none, bank and special offer.
    int hearts = StorageController.Instance.Progress.Hearts;
    var maxHeartAdd = GameSettings.maxHearts - hearts;

    addValue = Mathf.Min(maxHeartAdd, addValue);
    if (addValue < 1)
      return;

    ValueChangedArgs<int> args = new ValueChangedArgs<int>();
    args.Old = hearts;
    StorageController.Instance.Progress.Hearts += addValue;
    StorageController.Instance.SaveAll();
    args.New = StorageController.Instance.Progress.Hearts;
    InvokeHeartsChanged(args);

    if (AnalyticsController.HasInstance)
    {
      AnalyticsController.Instance.UpdateUserInfo();
    }

    switch (source)
    {
      case CurrencySource.None:
      case CurrencySource.Bank:
      case CurrencySource.SpecialOffer:
        break;

      default:
        RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackReward("heart", source.ToString(), addValue);
        break;
    }
  }

  /// <summary>
  /// Unlike AddHearts, this does not save by itself.
  /// </summary>
  public void RemoveOneHeart()
  {
    if (StorageController.Instance.Progress.Hearts > 0 && !IsUnlimitedLivesActive)
    {
      ValueChangedArgs<int> args = new ValueChangedArgs<int>();
      args.Old = StorageController.Instance.Progress.Hearts;
      StorageController.Instance.Progress.Hearts--;
      args.New = StorageController.Instance.Progress.Hearts;
      InvokeHeartsChanged(args);
      if (OnLoseLife != null)
      {
        OnLoseLife.Invoke();
      }
    }
  }

  public void RefillHearts()
  {
    int hearts = StorageController.Instance.Progress.Hearts;
    if (hearts < GameSettings.maxHearts)
    {
      // Passes more than the gap to the cap, e.g. max 5 with 2 hearts passes 7; AddHearts caps it
      // to 3, leaving hearts at 5.
      int newHearts = GameSettings.maxHearts + hearts;
      AddHearts(newHearts);
    }
  }

  public int GetHearts()
  {
    return StorageController.Instance.Progress.Hearts;
  }

  /// <summary>
  /// Seconds until the next heart; negative once the scheduled time has passed and before
  /// UpdateHearts processes it.
  /// </summary>
  public int GetHeartRecoveryTimeLeft()
  {
    int seconds = StorageController.Instance.Progress.NextHeartRecoveryTime - DateTimeUtils.GetCurrentTimeSafe();

    return seconds;
  }

  public bool IsHeartsLimitReached()
  {
    return StorageController.Instance.Progress.Hearts >= GameSettings.maxHearts;
  }

  /// <summary>
  /// Returns the time all hearts will be full: the next heart time plus one recovery period for
  /// each further missing heart, e.g. max 5, hearts 2, next at 1000, period 1800 gives 1000 +
  /// 1800*2 = 4600.
  /// </summary>
  public bool IsWaitingForNextHeart(out int scheduledFillingTime)
  {
    if (IsHeartsLimitReached() || !StorageController.Instance.Progress.WaitingForNextHeart)
    {
      scheduledFillingTime = 0;
      return false;
    }
    else
    {
      scheduledFillingTime = StorageController.Instance.Progress.NextHeartRecoveryTime;
      scheduledFillingTime += GameSettings.heartRecoveryTime * (GameSettings.maxHearts - StorageController.Instance.Progress.Hearts - 1);
      return true;
    }
  }

  /// <summary>
  /// Runs every frame. While waiting, it first caps the next heart time to one day after a reliable
  /// server time that is within 40 seconds of the device time.
  /// </summary>
  private void UpdateHearts()
  {
    if (StorageController.Instance.Progress.WaitingForNextHeart)
    {
      if (GameServer.Instance.IsOnline())
      {
        var serverTime = GameServer.Instance.GetServerTime();
        if (serverTime.status == GameServerTimerStatus.Reliable
           && Mathf.Abs(serverTime.value - DateTimeUtils.GetCurrentTime()) <= 40
           && StorageController.Instance.Progress.NextHeartRecoveryTime > serverTime.value + 86400 )
        {
          StorageController.Instance.Progress.NextHeartRecoveryTime = serverTime.value + 86400;
        }
      }

      // Each overdue heart is granted and the next time moves on by one period, recursing to catch
      // up; e.g. now 10000, next 6000, period 1800: hearts go from 2 to 5 at 6000, 7800 and 9600,
      // then waiting stops.
      if (StorageController.Instance.Progress.NextHeartRecoveryTime < DateTimeUtils.GetCurrentTimeSafe())
      {
        AddHearts(1);
        if (!IsHeartsLimitReached())
        {
          StorageController.Instance.Progress.NextHeartRecoveryTime += GameSettings.heartRecoveryTime;
          UpdateHearts();
        }
      }

      if (IsHeartsLimitReached())
      {
        StorageController.Instance.Progress.WaitingForNextHeart = false;
      }
    }
    else if (!IsHeartsLimitReached())
    {
      // Not waiting and not full starts a new timer one period from now.
      TrySetNextHeartRecoveryTime(DateTimeUtils.GetCurrentTimeSafe() + GameSettings.heartRecoveryTime);
    }
  }

  /// <summary>
  /// Without time cheats the stored time only moves later, so an earlier candidate never shortens a
  /// pending wait; either way waiting is switched on.
  /// </summary>
  private void TrySetNextHeartRecoveryTime(int recoveryTime)
  {
    if (ResourceManager.GetGeneralSettings().IsEnableTimeCheats)
    {
      StorageController.Instance.Progress.NextHeartRecoveryTime = recoveryTime;
    }
    else if (StorageController.Instance.Progress.NextHeartRecoveryTime < recoveryTime)
    {
      StorageController.Instance.Progress.NextHeartRecoveryTime = recoveryTime;
    }
    StorageController.Instance.Progress.WaitingForNextHeart = true;
  }

  /// <summary>
  /// Ignores empty ids; otherwise appends to the saved mail ids without a duplicate check and
  /// raises MailAdded. No save happens here.
  /// </summary>
  public void AddMail(string id)
  {
    if (string.IsNullOrEmpty(id))
    {
      if (ResourceManager.GetGeneralSettings().DebugMode2)
      {
        Debug.LogError("Empty mail id!");
      }
      return;
    }

    StorageController.Instance.Progress.Mails.Add(id);

    MailEventArgs args = new MailEventArgs();
    args.MailId = id;
    InvokeMailAdded(args);
  }

  /// <summary>
  /// Non-instant mail must be in the saved list; it is removed and MailRemoved raised before its
  /// rewards are granted.
  /// </summary>
  public void ClaimMail(Mail mail, bool instantMail = false)
  {
    if (!instantMail && !StorageController.Instance.Progress.Mails.Contains(mail.Id)) return;

    StorageController.Instance.Progress.Mails.Remove(mail.Id);

    MailEventArgs args = new MailEventArgs();
    args.MailId = mail.Id;
    InvokeMailRemoved(args);

    mail.ReceiveAllRewards();
  }

  public List<string> GetMailIds()
  {
    return StorageController.Instance.Progress.Mails;
  }

  /// <summary>
  /// Loads the mail's popup prefab from Resources and attaches it under the game UI window only the
  /// first time, then opens it; later calls reuse the attached window.
  /// </summary>
  public UIBaseMailPopup AddMailAndOpenPopup(Mail mail, System.Action<PopupCallbackParameters> onCloseMailPopupWindow)
  {
    if (!UIMainController.Instance.HasWindow(mail.PrefabName))
    {
      GameObject windowGameObject = Resources.Load<GameObject>("MailWindows/" + mail.PrefabName);
      UIGameWindow gameUiWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
      gameUiWindow.AddChildPopup(windowGameObject.GetComponent<UIBaseWindow>());
    }
    UIBaseMailPopup popup = UIMainController.Instance.GetWindow<UIBaseMailPopup>(mail.PrefabName);
    popup.OpenMailPopup(mail, onCloseMailPopupWindow);
    return popup;
  }

  /// <summary>
  /// Grants one booster when GameSettings reports a booster unlocked at the current main level.
  /// </summary>
  private void AddBoostersReward(CurrencySource source)
  {
    int matchLevel = GetMatch3Level(isMainBrunch: true);
    BoosterType type;
    if (GameSettings.IsNewBoosterUnlocked(matchLevel, out type))
    {
      AddBooster(type, 1, source);
    }
  }

  public bool TryBuyBooster(BoosterType boosterType, bool fromMatch3 = false)
  {
    int boosterPrice = GameSettings.GetBoosterPrice(boosterType);
    var success = TrySpendCoins(boosterPrice, PurchaseCategory.Boosters, boosterType.ToString());
    if (success)
    {
      AddBooster(boosterType, BOOSTER_PURCHASE_COUNT);

      if (AnalyticsController.HasInstance)
      {
        AnalyticsController.Instance.TrackBuyPowerUp(boosterType, boosterPrice, fromMatch3);
      }
      if (Achievements.HasInstance)
      {
        Achievements.Instance.TrackBuyBooster(boosterType, BOOSTER_PURCHASE_COUNT);
      }
      // Records one entry per booster bought, so prelevel purchases can be counted by type.
      for (int i = 0; i < BOOSTER_PURCHASE_COUNT; i++)
      {
        _prelevelBoostersPurchased.Add(boosterType);
      }

      if (Match3Engine.SessionAssistant.HasInstance)
      {
        Match3Engine.SessionAssistant.Instance.TrackPurchasedBooster(boosterType, BOOSTER_PURCHASE_COUNT);
      }
    }
    return success;
  }

  /// <summary>
  /// Saves at once and refreshes the HUD booster buttons if the HUD exists.
  /// </summary>
  public void AddBooster(BoosterType type, int amount, CurrencySource source = CurrencySource.None)
  {
    StorageController.Instance.Progress.AddBooster(type, amount);
    StorageController.Instance.SaveAll(true);

    if (HUDController.HasInstance)
    {
      HUDController.RefreshBoosterButtons();
    }

    switch (source)
    {
      case CurrencySource.None:
      case CurrencySource.Bank:
      case CurrencySource.SpecialOffer:
        break;

      default:
        RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackReward(type.ToString(), source.ToString(), amount);
        break;
    }
  }

  /// <summary>
  /// Consumes one booster only when at least one is owned, saves and publishes a booster-used
  /// event; otherwise returns false and publishes nothing.
  /// </summary>
  public bool UseBooster(BoosterType type)
  {
    bool result = false;
    if (StorageController.Instance.Progress.GetBooster(type) > 0)
    {
      StorageController.Instance.Progress.AddBooster(type, -1);
      StorageController.Instance.SaveAll(true);
      result = true;
      EventBus.EventBoosterUsed args = new EventBus.EventBoosterUsed();
      args.BoosterType = type;
      EventBus.EventBusCommon.Publish(args);
    }

    return result;
  }

  public int GetBoosterCount(BoosterType type)
  {
    return StorageController.Instance.Progress.GetBooster(type);
  }

  public int GetBoosterPrice(BoosterType type)
  {
    return GameSettings.GetBoosterPrice(type);
  }

  public int GetBoosterPriceForOne(BoosterType type)
  {
    return GameSettings.GetBoosterPrice(type) / BOOSTER_PURCHASE_COUNT;
  }

  public void ClearSelectedBoosters()
  {
    _selectedBoosters.Clear();
    if (OnBustersClear != null)
    {
      OnBustersClear();
    }
  }

  public void SelectBooster(BoosterType type)
  {
    if (!_selectedBoosters.Contains(type))
    {
      _selectedBoosters.Add(type);
    }
  }

  public void DeselectBooster(BoosterType type)
  {
    _selectedBoosters.Remove(type);
  }

  public bool IsBoosterSelected()
  {
    return _selectedBoosters.Count > 0;
  }

  public bool IsBoosterSelected(BoosterType type)
  {
    return _selectedBoosters.Contains(type);
  }

  /// <summary>
  /// Fixed set of five types; the answer does not depend on stored progress.
  /// </summary>
  public bool IsBoosterPurchased(BoosterType type)
  {
    return type == BoosterType.Lasso
      || type == BoosterType.MowingMachine
      || type == BoosterType.Bull
      || type == BoosterType.Mole
      || type == BoosterType.Mill
      ;
  }

  public bool IsBoosterLocked(BoosterType type)
  {
    // Any custom temporary level locks every booster; otherwise a booster is locked below its
    // minimum main level.
    if (CustomTempLevel.HasValue)
      return true;
    return GetMatch3Level(isMainBrunch: true) < GameSettings.GetBoosterMinMatch3Level(type);
  }

  public bool IsAnyBoosterExists()
  {
    return StorageController.Instance.Progress.HasAnyBooster();
  }

  public void ClearPurchasedPrelevelBoosters()
  {
    _prelevelBoostersPurchased.Clear();
  }

  public void ClearAnimationObjList()
  {
    _animationObjects.Clear();
  }

  /// <summary>
  /// A repeated add removes the old entry and appends it again, so the object moves to the end and
  /// appears once.
  /// </summary>
  public void AddAnimationObject(AnimationObject animationObject)
  {
    if (_animationObjects.Contains(animationObject))
    {
      _animationObjects.Remove(animationObject);
      if (ResourceManager.GetGeneralSettings().DebugMode)
      {
        Debug.LogErrorFormat("This object already present in dictionary _animationObjects. ObjectName: {0}",
          animationObject.ObjectName);
      }
    }

    _animationObjects.Add(animationObject);
  }

  private void RemoveAnimationObject(AnimationObject animationObject)
  {
    if (_animationObjects.Contains(animationObject))
    {
      _animationObjects.Remove(animationObject);
    }
  }

  /// <summary>
  /// Null for an empty name; otherwise a new list, possibly empty, of every object with that name.
  /// </summary>
  public List<AnimationObject> GetAnimationObjectByName(string objName)
  {
    if (string.IsNullOrEmpty(objName))
    {
      return null;
    }
    List<AnimationObject> lstAnimObjects = new List<AnimationObject>();
    foreach (AnimationObject animObject in _animationObjects)
    {
      if (animObject.ObjectName == objName)
      {
        lstAnimObjects.Add(animObject);
      }
    }
    return lstAnimObjects;
  }

  /// <summary>
  /// A name already present is overwritten, so the newest character wins.
  /// </summary>
  private void AddCharacter(CharacterSystem.BaseCharacter character)
  {
    if (!_characters.ContainsKey(character.characterName))
    {
      _characters.Add(character.characterName, character);
    }
    else
    {
      if (_characters[character.characterName] != null)
      {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
          Debug.LogError("[GameController.AddCharacter] Character already exists: " + character.characterName);
        }
      }
      _characters[character.characterName] = character;
    }
  }

  public CharacterSystem.BaseCharacter GetCharacterByName(string charName)
  {
    if (string.IsNullOrEmpty(charName) || !_characters.ContainsKey(charName))
    {
      return null;
    }
    return _characters[charName];
  }

  public Dictionary<string, CharacterSystem.BaseCharacter> GetAllCharacters()
  {
    return _characters;
  }

  /// <summary>
  /// Character settings are tried first; the asset bundle lookup by prefab name is the fallback.
  /// </summary>
  public GameObject GetCharacterPrefab(string characterName, string characterPrefabName)
  {
    GameObject characterPrefab = null;
    CharactersSettings charactersSettings = ResourceManager.GetCharactersSettings();
    if (charactersSettings)
    {
      characterPrefab = charactersSettings.GetCharacterPrefab(characterName);
    }

    if (characterPrefab == null && !string.IsNullOrEmpty(characterPrefabName))
    {
      characterPrefab = AssetBundlesLoader.Instance.GetResourceAsset<GameObject>("characters", "Characters", characterPrefabName, "prefab", true);
    }

    return characterPrefab;
  }

  /// <summary>
  /// Reuses a live character already registered under the name by repositioning it; otherwise
  /// instantiates the prefab.
  /// </summary>
  public void CreateCharacterInScene(string characterName, string characterPrefabName, Vector3 position,
    Vector3 rotation, bool idleEnabled = true, bool instance = false)
  {
    if (SetupCharacterInScene(characterName, position, rotation, idleEnabled))
    {
      return; //character is already present in scene
    }

    GameObject characterPrefab = GetCharacterPrefab(characterName, characterPrefabName);
    if (characterPrefab == null)
    {
      Debug.LogErrorFormat("[GameController.CreateCharacterInScene] Cant find prefab: {0} for character: {1}",
        characterPrefabName, characterName);
      return;
    }

    GameObject character = Instantiate(characterPrefab);
    character.name = characterPrefabName;
    character.transform.position = position;
    character.transform.rotation = Quaternion.Euler(rotation);

    var baseChar = character.GetComponent<CharacterSystem.BaseCharacter>();
    if (baseChar)
    {
      // With instance set, the clone and its AI take the given name, so several characters can
      // share one prefab under different keys.
      if (instance)
      {
        baseChar.characterName = characterName;
      }

      if (baseChar.CharacterAI)
      {
        if (instance)
        {
          baseChar.CharacterAI.characterName = characterName;
        }
        baseChar.CharacterAI.Enable(idleEnabled);
        // The character whose AI is flagged as main becomes the camera target used by Start and
        // the garden load.
        if (baseChar.CharacterAI.MainCharacter) 
        {
          _mainCharacter = baseChar;
        }
      }

      AddCharacter(baseChar);
    }
  }

  /// <summary>
  /// Returns false when no live character is registered under the name, which sends
  /// CreateCharacterInScene on to instantiate one.
  /// </summary>
  public bool SetupCharacterInScene(string characterName, Vector3 position, Vector3 rotation, bool idleEnabled = true)
  {
    if (_characters.ContainsKey(characterName) && _characters[characterName] != null)
    {
      CharacterSystem.BaseCharacter ch = _characters[characterName];
      if (ch.MovementController != null)
        ch.MovementController.ResetMovement();

      ch.SetPosition(new Vector3(position.x, position.y, position.z));
      ch.SetRotation(new Vector3(rotation.x, rotation.y, rotation.z));

      if (ch.CharacterAI != null)
      {
        ch.CharacterAI.Enable(idleEnabled);
        if (ch.CharacterAI.MainCharacter)
        {
          _mainCharacter = ch;
        }
      }

      return true;
    }

    return false;
  }

  /// <summary>
  /// Stops movement and destroys the object if it still exists, then removes the entry and its
  /// stored cache record.
  /// </summary>
  public void RemoveCharacterFromScene(string characterName)
  {
    if (_characters.ContainsKey(characterName))
    {
      CharacterSystem.BaseCharacter ch = _characters[characterName];
      if (ch != null)
      {
        if (ch.MovementController != null)
          ch.MovementController.ForceStop();
        Destroy(ch.gameObject);
      }

      _characters.Remove(characterName);

      if (StorageController.HasInstance)
        StorageController.Instance.RemoveCharacterFromCache(characterName);
    }
  }

  public void ValidateCharacterList()
  {
    // Iterates a copy of the keys because RemoveCharacterFromScene changes the dictionary; Unity's
    // overloaded null check also treats destroyed objects as null.
    foreach (string characterName in new List<string>(_characters.Keys))
    {
      if (_characters[characterName] == null || _characters[characterName].gameObject == null)
      {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
          Debug.Log("[GameController.ValidateCharacterList] Remove invalid character: " + characterName);
        }
        RemoveCharacterFromScene(characterName);
      }
    }
  }

  /// <summary>
  /// Stops animators, AI, waypoints and movement for each live character; disableObjects also
  /// deactivates their objects.
  /// </summary>
  public void DisableCharacters(bool disableObjects = false)
  {
    ValidateCharacterList();
    foreach (var ch in _characters)
    {
      if (ch.Value == null)
      {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
          Debug.Log(ch.Key + " ch.Value == null");
        }
        continue;
      }
      if (ch.Value.gameObject == null)
      {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
          Debug.Log(ch.Key + " ch.Value.gameObject == null");
        }
        continue;
      }
      ch.Value.AnimController.AnimatorActivate(false);
      ch.Value.CharacterAI.Finish(true);
      ch.Value.MovementController.SetIgnoreWaypoints(true);
      ch.Value.MovementController.ResetMovement();
      if (disableObjects)
      {
        ch.Value.gameObject.SetActive(false);
      }
    }
  }

  public void EnableCharacters(bool enableObjects = false)
  {
    ValidateCharacterList();
    foreach (var ch in _characters)
    {
      if (ch.Value == null)
      {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
          Debug.Log(ch.Key + " ch.Value == null");
        }
        continue;
      }
      if (ch.Value.gameObject == null)
      {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
          Debug.Log(ch.Key + " ch.Value.gameObject == null");
        }
        continue;
      }
      if (enableObjects)
      {
        ch.Value.gameObject.SetActive(true);
      }
      ch.Value.AnimController.AnimatorActivate(true);
      // While a cutscene runs, AI and waypoints stay off and only the animators come back.
      if (!ActionManager.Instance.IsRunning)
      {
        ch.Value.CharacterAI.Finish(false);
        ch.Value.MovementController.SetIgnoreWaypoints(false);
      }
    }
  }

  public void LoadNavigationPointsToScene()
  {
  }

  #region Idles stuff
  private void LoadStartCharactersIdles()
  {
    foreach (var ch in _characters)
    {
      if (ch.Value == null)
      {
        continue;
      }
      ch.Value.AnimController.UpdateAnimatorController();
      ch.Value.CharacterAI.LoadStartGameActions();
    }
  }

  private void LoadDefaultCharactersIdles()
  {
    foreach (var ch in _characters)
    {
      if (ch.Value == null)
      {
        continue;
      }
      ch.Value.CharacterAI.LoadDefaultActions();
    }
  }

  /// <summary>
  /// true - приостановить, false - запустить
  /// </summary>
  public void PauseMainCharacterAI(bool a)
  {
    // Pauses or resumes only the first character whose AI is flagged main.
    var characters = GetAllCharacters();
    foreach (var ch in characters)
    {
      if (ch.Value == null)
      {
        continue;
      }

      if (ch.Value.CharacterAI.MainCharacter)
      {
        ch.Value.CharacterAI.Pause(a);
        break;
      }
    }
  }

  public void LoadActionToMainCharacter(string idleName)
  {
    foreach (var ch in _characters)
    {
      if (ch.Value == null)
      {
        continue;
      }

      if (ch.Value.CharacterAI.MainCharacter)
      {
        ch.Value.CharacterAI.LoadActionsByName(idleName);
        break;
      }
    }
  }
  #endregion

  public void ResetAbsenceTime()
  {
    AbsenceTimeInMinutes = 0f;
  }

  public void AddActionOnGardenLoad(Action action)
  {
    _actionsOnGardenLoad.Add(action);
  }

  public int GetWinningStreakValue()
  {
    return StorageController.Instance.Progress.WinningStreak;
  }

  public int GetLosingStreakValue()
  {
    return StorageController.Instance.Progress.LosingStreak;
  }

  public float GetTournamentsScoreMultiplier(bool forLevelComplete = true)
  {
    return IsBuffActive(BuffType.Tournaments) ? 2f : 1f;
  }

  /// <summary>
  /// Marks a chapter load in progress and starts loading location assets.
  /// </summary>
  public void OnChapterSwitch()
  {
    LoadingNewChapter = true;
    Locations.LoadLocationAssets();
  }

  /// <summary>
  /// Rolls back to local saves: stops actions, rereads and reapplies saves, reruns zero quests,
  /// resumes, then clears the journal's quests and restarts default character idles.
  /// </summary>
  public void OnLoadNewChapterFailed()
  {
    LoadingNewChapter = false;
    UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection(null);

    ActionManager.Instance.Stop(false);
    GlobalStorageController.Instance.LocalStorage.GetLocalSaves(true);
    StorageController.Instance.ReadAll();
    StorageController.Instance.SavesData.Apply();
    QuestSystem.Instance.RunZeroQuests();
    ActionManager.Instance.Pause(false);

    InvokeProgressLoaded(new GameEventArgs());

    UIQuestJournalWindow journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
    journalWindow.questJournal.ClearAllQuests();

    LoadDefaultCharactersIdles();
    EnableCharacters();
  }

  /// <summary>
  /// Repairs saves, spawns saved characters, starts their idles and resumes actions before
  /// notifying OnLocationAssetsLoad.
  /// </summary>
  public void FinishLoadNewChapter()
  {
    LoadingNewChapter = false;

    var stopwatch = DiagnosticsHelper.StartNewStopwatch();
    var saveManager = new RepairSaveManager();
    saveManager.RepairSave();
    if(ResourceManager.GetGeneralSettings().DebugMode2)
      Debug.Log("[GameController.FinishLoadNewChapter] saveManager.RepairSave() duration: " + DiagnosticsHelper.GetElapsedMsAndRestart(stopwatch));

    StorageController.Instance.SpawnSavedCharacters();
    if (ResourceManager.GetGeneralSettings().DebugMode2)
      Debug.Log("[GameController.FinishLoadNewChapter] SpawnSavedCharacters() duration: " + DiagnosticsHelper.GetElapsedMsAndRestart(stopwatch));

    LoadStartCharactersIdles();
    if (ResourceManager.GetGeneralSettings().DebugMode2)
      Debug.Log("[GameController.FinishLoadNewChapter] LoadStartCharactersIdles() duration: " + DiagnosticsHelper.GetElapsedMsAndRestart(stopwatch));

    ActionManager.Instance.Pause(false);
    if (OnLocationAssetsLoad != null)
      OnLocationAssetsLoad();
    
    if (ResourceManager.GetGeneralSettings().DebugMode2)
      Debug.Log("[GameController.FinishLoadNewChapter] OnLocationAssetsLoad() duration: " + DiagnosticsHelper.GetElapsedMsAndStop(stopwatch));
  }

  #region IUserData implementation
  /// <summary>
  /// Replaces in-memory progress from storage and raises ProgressLoaded.
  /// </summary>
  public void GetUserProgress()
  {
    StorageController.Instance.ReadAll();
    InvokeProgressLoaded(new GameEventArgs());
  }

  public ProgressData GetProgress()
  {
    return StorageController.Instance.Progress;
  }

  public bool IsProgressLoaded()
  {
    return StorageController.Instance.isReady;
  }
  #endregion

  /// <summary>
  /// Heart regeneration is skipped until progress is loaded.
  /// </summary>
  private void UpdateGame()
  {
    if (StorageController.Instance.Progress != null)
    {
      UpdateHearts();
    }
  }

  private void UpdateTimedOffers()
  {
    if (SpecialOffers != null)
    {
      SpecialOffers.UpdateTimedOffers();
    }
  }

  private IEnumerator CheckForReturnBonus()
  {
    int absenceTime = DateTimeUtils.GetCurrentTime() - StorageController.Instance.GetLastSessionTime();
    TimeSpan time = new TimeSpan(0, 0, absenceTime);
    double absenceTotalDays = time.TotalDays;

    yield return new WaitWhile(IsRunningCutscene);

    foreach (int day in GameSettings.rewardDays)
    {
      if (absenceTotalDays > day)
      {
        AddReturnBonus(day);
        break;
      }
    }
  }

  private bool IsRunningCutscene()
  {
    if (ActionManager.Instance.IsRunning)
    {
      return true;
    }
    return false;
  }

  private void AddReturnBonus(int rewardDay)
  {
    Mail mail = MailSystem.GetMailById("MissingFor" + rewardDay + "Days");
    if (mail == null)
    {
      return;
    }

    if (!UIMainController.Instance.HasWindow(mail.PrefabName))
    {
      GameObject wndGO = Resources.Load<GameObject>("MailWindows/" + mail.PrefabName);
      UIGameWindow gameUiWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUiWindow.AddChildPopup(wndGO.GetComponent<UIMultiRewardPopup>());
    }
    UIBaseMailPopup multiRewardPopup = UIMainController.Instance.GetWindow<UIBaseMailPopup>(mail.PrefabName);
    multiRewardPopup.OpenMailPopup(mail);
  }

  private void InitSchedulableFUEs()
  {
  }

  private void InvokeProgressLoaded(GameEventArgs args)
  {
    if (ProgressLoaded != null)
    {
      ProgressLoaded(args);
    }
  }

  private void InvokeHeartsChanged(ValueChangedArgs<int> args)
  {
    if (HeartsChanged != null)
    {
      HeartsChanged(args);
    }
  }

  private void InvokeCoinsChanged(ValueChangedArgs<int> args)
  {
    if (CoinsChanged != null)
    {
      CoinsChanged(args);
    }
  }

  private void InvokeStarsChanged(ValueChangedArgs<int> args)
  {
    if (StarsChanged != null)
    {
      StarsChanged(args);
    }
  }

  private void InvokeCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> args)
  {
    if (OnCurrencyChanged != null)
    {
      OnCurrencyChanged(type, args);
    }
  }

  private void InvokeOnLootboxChanged(LootboxType type, ValueChangedArgs<int> args)
  {
    if (OnLootboxChanged != null)
    {
      OnLootboxChanged(type, args);
    }
  }


  private void InvokeMathc3LevelChanged(ValueChangedArgs<int> args)
  {
    if (Mathc3LevelChanged != null)
    {
      Mathc3LevelChanged(args);
    }
  }

  private void InvokeMailAdded(MailEventArgs args)
  {
    if (MailAdded != null)
    {
      MailAdded(args);
    }
  }

  private void InvokeMailRemoved(MailEventArgs args)
  {
    if (MailRemoved != null)
    {
      MailRemoved(args);
    }
  }

  private void CheckForLocalRewards()
  {
    SaveUserData localSaves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false);
    int timeFromStart = DateTimeUtils.GetCurrentTime() - localSaves.progressData.CreateTime;

    foreach (int day in ResourceManager.GetGameSettings().rewardNDays)
    {
      int seconds = day * 24 * 60 * 60;
      if (timeFromStart >= seconds)
      {
        string mailId = "rewardFor" + day + "Days";
        if (!localSaves.progressData.IsRewardRecieved(mailId))
        {
          localSaves.progressData.RewardRecieved(mailId);
          AddMail(mailId);
        }
      }
    }
  }

  private void OnFbLogin(bool succes)
  {
    if (succes)
    {
      if (!StorageController.Instance.Progress.EverLoginToFacebook)
      {
        if (OnFirstFbLogin != null)
        {
          OnFirstFbLogin();
        }
      }
      StorageController.Instance.Progress.EverLoginToFacebook = true;

      AddFbRewardCoins(ResourceManager.GetGameSettings().facebook_login_reward_coins);
    }
  }

  /// <summary>
  /// Handles every scene load, with arg0 the previous scene and arg1 the new one. Loads of
  /// "Level_scene" run the garden setup, and "ToyToyScene" is the blast scene.
  /// </summary>
  private void SceneManager_activeSceneChanged(string arg0, string arg1)
  {
    var sceneIsMatch3 = "Level_scene".Equals(arg1);
    var sceneIsBlastMatch3 = "ToyToyScene".Equals(arg1);
    var prevWasMatch3 = "Level_scene".Equals(arg0);
    var prevWasBlastMatch3 = "ToyToyScene".Equals(arg0);
    var prevWasStartGame = "GameStart".Equals(arg0);

    UIMainController.Instance.ClearWindowsQueue();

    // Passers spawn only in "Level_scene" and are fully removed everywhere else.
    if (PassersController.HasInstance)
    {
      if (sceneIsMatch3)
      {
        PassersController.Instance.TurnSpawnOn();
      }
      else
      {
        PassersController.Instance.RemoveSpawnFully();
      }
    }

    // Only with storage ready does the garden rerun quest updates and queue its windows.
    if (sceneIsMatch3 && StorageController.Instance.isReady)
    {
      StorageController.Instance.WaitForReapply = false;
      QuestSystem.Instance.UpdateFromLoadScene();
      // The garden's windows wait until the loading screen has fully closed.
      var loadingScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
      this.AfterCondition(() => loadingScreen.IsWindowCompletelyClosed(), QueueGardenWindows);
    }
    if (sceneIsMatch3)
    {
      if (EventController != null)
      {
        EventController.UpdateEvents();
      }

      // A garden loaded from the garden reloads its location assets.
      if (prevWasMatch3)
      {
        LoadNavigationPointsToScene();
        Locations.LoadLocationAssets();
        // A reloaded garden (a save taken from the journal) shows the HUD's default panel, as a
        // return from the puzzle does: the journal and the HUD's other windows close.
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowDefaultPanel();
      }

      if (_mainCharacter != null)
      {
        if (CameraController.Instance != null)
        {
          CameraController.Instance.SetCamera();
          CameraController.Instance.MoveCameraByTargetPosition(_mainCharacter.transform.position, CameraController.Instance.defaultLerpValue);
        }
        else
        {
          Debug.LogError("[SceneManager_activeSceneChanged] Cant find cameraController instance!");
        }
      }

      // Messages and building data are reinitialised and booster selection is cleared on each
      // garden load.
      MessagesManager.Instance.Init();
      BuildManager.Init();
      ClearSelectedBoosters();

      if(OnGardenLoaded != null)
      {
        OnGardenLoaded();
        OnGardenLoaded = null;
      }
      else
      {
        StorageController.Instance.SaveAll();
      }

      // Queued actions run once, in the order added, and the queue is then cleared.
      foreach (Action action in _actionsOnGardenLoad)
      {
        action();
      }
      _actionsOnGardenLoad.Clear();

      if (LootboxController != null)
      {
        LootboxController.RefreshState();
      }
    }

    {
      bool fueIsShown = false;
      if (sceneIsMatch3)
      {
        if (FUE != null)
        {
          fueIsShown = FUE.TryShowScheduledFUE();
        }
      }
      if (prevWasBlastMatch3)
      {
        // After a blast level returns to the garden, the journal opens shortly after, only in the
        // first chapter, when the main level is not 2 and the previous level was completed.
        if (sceneIsMatch3)
        {
          if (StorageController.Instance.Progress.Match3Level != 2)
          {
            var isFirstQuestsChapter = QuestSystem.Instance.CurrentChaperId == QuestSystem.Instance.Chapters.First().Key;
            if (isFirstQuestsChapter && PreviousLevelCompleted)
              this.After(1, () => 
              {
                UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindowInQueue();
              });
          }
        }
      }

      if (sceneIsMatch3 && SpecialOffers != null)
      {
        SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
      }

      if (ResourceManager.GetGeneralSettings().DebugMode)
      {
        Debug.LogWarning("is after winning: " + StorageController.Instance.Progress.WinningStreak);
      }
      if (prevWasBlastMatch3)
      {
        if (sceneIsMatch3)
        {
          EventHelper.SafeCall(OnMatch3Completed, StorageController.Instance.Progress.WinningStreak > 0);
        }
      }
      // After a win, the level-completed reminders run when the HUD's animations finish.
      if (StorageController.Instance.Progress.WinningStreak > 0)
      {
        if (prevWasBlastMatch3)
        {
          if(sceneIsMatch3)
          {
            try
            {
              UIGameWindow.OnAnimationsCompleted += CheckForLevelCompletedReminders;
            }
            catch (Exception e)
            {
              UnityEngine.Debug.LogException(e);
            }
          }
          
        }
      }

      // Entering the blast scene hides the HUD elements before its loading screen closes.
      if (sceneIsBlastMatch3)
      {
        UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (window != null)
        {
          window.DisableHUDElements();
        }

        // Each loading screen closes after its own fixed delay: 1.7 seconds when entering the
        // blast scene, 0.5 seconds on a load of the garden (from the start, the puzzle or the garden).
        SceneLoader.Instance.CloseLoadingScreenAfterDelay("SceneLoadingScreenBlast", 1.7f);
      }
      else if (sceneIsMatch3)
      {
        if (prevWasBlastMatch3 || prevWasStartGame || prevWasMatch3)
        {
          SceneLoader.Instance.CloseLoadingScreenAfterDelay("SceneLoadingScreen", 0.5f);
        }
      }
    }
  }

  private void QueueGardenWindows()
  {
    // The daily bonus is offered only past main level 2, when a popup can open and no cutscene
    // runs.
    var matchLevel = GetMatch3Level(isMainBrunch: true);
    if (matchLevel > 2 && UIMainController.CanSafelyOpenPopup() && (!ActionManager.HasInstance || !ActionManager.Instance.IsRunning))
    {
      DailyBonus.CheckDailyBonus(Mathf.RoundToInt(AbsenceTimeInMinutes));
    }
  }

  /// <summary>
  /// Mails the version reward when the stored build number is 0 but the player entered before, or
  /// when the app build is higher than the stored one; e.g. stored 120 and app 121 sends it. A
  /// first launch stores the build without mail.
  /// </summary>
  private static void TryGiveVersionUpdateReward()
  {
    int currBuildNumber = StorageController.Instance.Progress.BuildNumberUpdateVerifier;
    int appBuildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();
    if (currBuildNumber == 0 && StorageController.Instance.Progress.HasEnteredTheGameOnce ||
        currBuildNumber != 0 && appBuildNumber > currBuildNumber)
    {
      GameController.Instance.AddMail(ResourceManager.GetGameSettings().RewardMailIdForVersionUpdate);
    }

    StorageController.Instance.Progress.HasEnteredTheGameOnce = true;
    StorageController.Instance.Progress.BuildNumberUpdateVerifier = ResourceManager.GetGeneralSettings().GetBuildNumber();
    StorageController.Instance.SaveAll();
  }

  /// <summary>
  /// True when any available story quest of the current day, or any quest in the current event
  /// packs, costs more stars than the player has; errors from event packs are logged and treated as
  /// no need.
  /// </summary>
  public bool NeedStarsToFinishAnyQuest()
  {
    if (QuestSystem.HasInstance)
    {
      Chapter currentChapter = QuestSystem.Instance.GetCurrentChapter();
      if (currentChapter != null)
      {
        Day currentDay = currentChapter.GetCurrentDay();
        if (currentDay != null)
        {
          var availableQuests = currentDay.GetAvailableQuests();
          int stars = GetCurrency(SoftCurrencyType.Stars);
          if (availableQuests.Count > 0)
          {
            foreach (Quest q in availableQuests)
            {
              if (stars < q.PriceStars)
              {
                Debug.LogFormat("Need star for story quest: {0}", q.Id);
                return true;
              }
            }
          }

          try
          {
            var eventPacks = QuestSystem.Instance.GetCurrentEventPacks();
            for (int i = 0, icnt = eventPacks.Count; i < icnt; i++)
            {
              var availableQuests2 = eventPacks[i].GetAvailableQuests();
              foreach (Quest q in availableQuests2)
              {
                if (stars < q.PriceStars)
                {
                  Debug.LogFormat("Need star for event quest: {0}", q.Id);
                  return true;
                }
              }
            }
          }
          catch (Exception e)
          {
            UnityEngine.Debug.LogException(e);
          }

        }
      }
    }
    return false;
  }

  /// <summary>
  /// Same timing rule as unlimited lives: the period minus elapsed time, 0 when the clock is before
  /// the start without time cheats, and negative after expiry.
  /// </summary>
  public int BuffTimeLeft(BuffType buffType)
  {
    ProgressData.BuffData lastData = StorageController.Instance.Progress.GetBuffData(buffType);
    int elapsedTimeSinceLastAdded = DateTimeUtils.GetCurrentTimeSafe() - lastData.lastAddedTime;
    int lastPeriod = lastData.lastPeriod;
    if (ResourceManager.GetGeneralSettings().IsEnableTimeCheats == true)
    {
      return lastPeriod - elapsedTimeSinceLastAdded;
    }
    else if (elapsedTimeSinceLastAdded < 0)
    {
      return 0;
    }
    else 
    {
      return lastPeriod - elapsedTimeSinceLastAdded;
    }
  }

  private void InitABTesting()
  {
    ABTestData abData = StorageController.Instance.SavesData.abData;

    List<string> groupIds = GameServer.Instance.GetABTestGroupIds();
    string groupIdStorage = GetABTestGroupId();

    // A server group list keeps the debug group, or a stored group that the list contains.
    // Otherwise it picks a random group and resets the level. An empty list
    // clears the group. The value handed to analytics then falls back to the debug group or the
    // previous stored group.
    if (groupIds.Count > 0)
    {
      if (_debugAbGroup == null && !groupIds.Contains(groupIdStorage))
      {
        // Random.Range with ints excludes the upper bound, so any index of the list can be chosen.
        groupIdStorage = groupIds[UnityEngine.Random.Range(0, groupIds.Count)];
        abData.groupId = groupIdStorage;
        abData.level = 0;
      }
    }
    else
    {
      abData.groupId = string.Empty;
      abData.level = 0;
    }

    if (ABAnalytics.HasInstance)
      ABAnalytics.Instance.Init(groupIdStorage);
  }

  /// <summary>
  /// Stores the override, with an empty string mapped to null, and reruns group selection at once.
  /// </summary>
  public void SetDebugAbGroup(string debugAbGroup)
  {
    _debugAbGroup = debugAbGroup;
    if (string.IsNullOrEmpty(debugAbGroup))
      _debugAbGroup = null;
    InitABTesting();
  }

  public string GetABTestGroupId()
  {
    return _debugAbGroup ?? StorageController.Instance.SavesData.abData.groupId;
  }

  public int GetABTestVariant()
  {
    return StorageController.Instance.SavesData.abData.variant;
  }

  /// <summary>
  /// -1 when no data exists for the key and type.
  /// </summary>
  public int GetMatch3Fails(string key, Match3Engine.Match2Type type)
  {
    AdditionalMatch3Data adData = GetMatch3Data(key, type);
    return adData == null ? -1 : adData.fails;
  }

  public int GetMatch3Fails(string key)
  {
    AdditionalMatch3Data adData = GetMatch3Data(key);
    return adData == null ? -1 : adData.fails;
  }

  public AdditionalMatch3Data GetMatch3Data(string key)
  {
    return StorageController.Instance.Progress.GetMatch3Data(key);
  }

  public AdditionalMatch3Data GetMatch3Data(string key, Match3Engine.Match2Type type)
  {
    return StorageController.Instance.Progress.GetMatch3Data(key, type);
  }

  /// <summary>
  /// An empty key goes to the default-type overload; otherwise the key-only lookup is used and
  /// missing data is ignored.
  /// </summary>
  public void SetMatch3Fails(string key, int value)
  {
    if (String.IsNullOrEmpty(key))
    {
      this.SetMatch3Fails(key, Match3Engine.Match2Type.Default, value);
    }
    else
    {
      AdditionalMatch3Data adData = GetMatch3Data(key);
      if (adData != null)
      {
        adData.fails = value;
      }
    }
  }

  public void SetMatch3Fails(string key, Match3Engine.Match2Type type, int value)
  {
    AdditionalMatch3Data adData = GetMatch3Data(key, type);
    if (adData != null)
    {
      adData.fails = value;
    }
  }
}
