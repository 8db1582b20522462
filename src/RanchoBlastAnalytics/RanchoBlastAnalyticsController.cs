/*
 * Collects game state into named analytics events and sends each one to every IAnalyticsController
 * component on this object's GameObject, alongside DevToDev native events and a direct back-office
 * level-attempt call. Awake subscribes to game and Facebook events and then calls Init, which
 * gathers the controllers and starts or closes a session. Almost every public Track method builds
 * a parameter dictionary and funnels it through TrackEvent, which also stamps the last-track time
 * that CheckForNewSession later uses to split sessions. Quest analytics share the _startedQuest,
 * _nextQuest and _currentQuest records, so QuestStarted must run before BuildingCustomized,
 * LocationUnlocked, TrackQuestEvent and ActionManagerFinished have data to read. Events routed
 * through TrackSavesDependentEvent can be held back until the storage layer finishes saving, and
 * PlayerPrefs keeps the level fallback, level type, session times and install time between
 * launches.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using BackOfficeSDK;
using DevToDev;
using DG.Tweening;
using Match3Engine;
using UnityEngine;
using System.Linq;
using Environment = System.Environment;
using Lootbox;

namespace RanchoBlastAnalytics
{
    /// <summary>
    /// Singleton that survives scene loads; its sibling IAnalyticsController components are the
    /// sinks that TrackEvent and TrackGameUserId fan out to.
    /// </summary>
    public class RanchoBlastAnalyticsController : MonoSingleton<RanchoBlastAnalyticsController>
    {
        /// <summary>
        /// Init replaces this array with the result of GetComponents, so the sinks are the
        /// components found on this GameObject when Init runs, not whatever was assigned in the
        /// inspector.
        /// </summary>
        [SerializeField]
        private IAnalyticsController[] _analyticsControllers;

        
        /// <summary>
        /// Raised from ProcessStartGameSession when the second recorded start comes within 24 hours
        /// of the first; after that check the install time is stored as -1, so it can fire at most
        /// once per stored install time.
        /// </summary>
        public static event Action OnSecondSessionOnInstallDayEvent;
        /// <summary>
        /// Raised at the end of TrackEvent with the same name and the same dictionary instance that
        /// the sinks received.
        /// </summary>
        public static event Action<string, Dictionary<string, object>> OnTrackedEvent;
        
        
        
        /// <summary>
        /// Set in Init: true for any environment other than Production, or whenever cheats are
        /// enabled.
        /// </summary>
        public static bool isTestMode { get; private set; }

        
        
        
        
        /// <summary>
        /// First quest reported through QuestStarted; while it is set, later starts are parked in
        /// _nextQuest instead.
        /// </summary>
        private QuestEventData _startedQuest;
        /// <summary>
        /// Quest started while _startedQuest was still set; TrackQuestEvent uses it for "available"
        /// events and then promotes a clone of it into _startedQuest.
        /// </summary>
        private QuestEventData _nextQuest;
        /// <summary>
        /// Clone of the most recent QuestStarted record; LocationUnlocked, the "passed" branch of
        /// TrackQuestEvent and the skin id lookup read from it.
        /// </summary>
        private QuestEventData _currentQuest;

        /// <summary>
        /// Fallback quest for TrackQuestEvent when it is called with a null quest; only set by
        /// QuestCompleted while _startedQuest exists.
        /// </summary>
        private Quest _lastCompletedQuest;
        /// <summary>
        /// Pending quest whose "passed" event is sent by ActionManagerFinished, which then clears
        /// it so it is reported only once.
        /// </summary>
        private Quest _lastCutsceneQuest;
        /// <summary>
        /// While true, TrackSavesDependentEvent defers events until the next OnSaveAllComplete;
        /// ResetTrackEventsOnSaveCompleteFlag clears it on that callback.
        /// </summary>
        private bool _trackEventsOnSaveComplete;
        /// <summary>
        /// Time of the last TrackEvent call as returned by DateTimeUtils.GetCurrentTime; written to
        /// the "lastTrackTime" pref on pause and quit.
        /// </summary>
        private int _lastEventTrackTimer;
        /// <summary>
        /// Guards TrackPlayerBalance so the balance event goes out once per controller instance,
        /// even though both SubscribeListeners and OnProgressLoaded can trigger it.
        /// </summary>
        private bool _balanceTracked;

        /// <summary>
        /// PlayerPrefs key holding the last level read through Level, used as the fallback when the
        /// game or storage is not ready.
        /// </summary>
        private const string KEY_SAVE_LEVEL_FOR_ANALYTICS = "LevelForAnalytics";
        
        /// <summary>
        /// Level as returned by GetMatch3Level(true) when the game and storage are ready; otherwise
        /// the stored fallback, with a missing or zero value read as level 1. Unlike Level it never
        /// writes the fallback.
        /// </summary>
        private int ActualLevel
        {
            get
            {
                if (GameController.HasInstance && StorageController.Instance.isReady)
                {
                    return GameController.Instance.GetMatch3Level(true);
                }

                var firstLevel = PlayerPrefs.GetInt(KEY_SAVE_LEVEL_FOR_ANALYTICS);
                if (firstLevel == 0)
                {
                    firstLevel = 1;
                }

                return firstLevel;
            }
        }
        
        /// <summary>
        /// Level from GetMatch3Level(false); every successful read also writes it to PlayerPrefs,
        /// so later reads before the game is ready (for example in Awake on the next launch) report
        /// the last known level instead of 1.
        /// </summary>
        private int Level
        {
            get
            {
                if (GameController.HasInstance && StorageController.Instance.isReady)
                {   
                    var level = GameController.Instance.GetMatch3Level(false);
                    PlayerPrefs.SetInt(KEY_SAVE_LEVEL_FOR_ANALYTICS, level);
                    return level;
                }

                var firstLevel = PlayerPrefs.GetInt(KEY_SAVE_LEVEL_FOR_ANALYTICS);
                    if (firstLevel == 0)
                    {
                        firstLevel = 1;
                    }

                    return firstLevel;
            }
        }
        
        /// <summary>
        /// Reads the Stars currency; reported as the second balance (cur_bal2 / curr_bal2) in
        /// several events.
        /// </summary>
        private int Keys
        {
            get { return GameController.Instance.GetCurrency(SoftCurrencyType.Stars); }
        }
        
        /// <summary>
        /// Coins balance, or 0 when no GameController exists yet.
        /// </summary>
        private int Coins
        {
            get { return !GameController.HasInstance ? 0 : GameController.Instance.GetCurrency(SoftCurrencyType.Coins); }
        }

        /// <summary>
        /// False when back-office analytics are disabled in the general settings or when there are
        /// no sinks, so events are dropped rather than sent to an empty or missing array.
        /// </summary>
        private bool CanTrack
        {
            get
            {
                if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
                {
                    return false;
                }
                if (_analyticsControllers == null)
                {
                    return false;
                }

                if (_analyticsControllers.Length == 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// USD total of bank purchases made during a blast level, stored in the save data so it
        /// persists with the player's save; it needs a ready StorageController and is sent as
        /// "gross" in level attempt events.
        /// </summary>
        private float BlastLevelDepositsGross
        {
            get => StorageController.Instance.SavesData.analyticsData.CurrentBlastLevelDepositsGross;
            set => StorageController.Instance.SavesData.analyticsData.CurrentBlastLevelDepositsGross = value;
        }

        /// <summary>
        /// Number of bank purchases counted into BlastLevelDepositsGross; incremented together with
        /// it and reset together with it.
        /// </summary>
        private int BlastLevelDepositsCount
        {
            get => 
                StorageController.Instance.SavesData.analyticsData.CurrentBlastLevelDepositsCount;  
            set => StorageController.Instance.SavesData.analyticsData.CurrentBlastLevelDepositsCount = value;
        }

        /// <summary>
        /// Type of the current level kept in PlayerPrefs under "Analytics_LevelType" and saved
        /// immediately on write; reads return Match2Type.Default when the key was never written.
        /// </summary>
        public static Match2Type LevelType
        {
            get
            {
                if (PlayerPrefs.HasKey("Analytics_LevelType"))
                {
                    return (Match2Type)PlayerPrefs.GetInt("Analytics_LevelType");
                }
                else
                {
                    return Match2Type.Default;
                }
            }
            set
            {
                PlayerPrefs.SetInt("Analytics_LevelType", (int)value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Keeps this object across scene loads, subscribes to game events now or once the game
        /// reports ready, hooks Facebook login and logout, and reports the current level to
        /// DevToDev; Init runs last whether or not analytics are disabled.
        /// </summary>
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            // Every subscription and DevToDev call here is skipped when analytics are disabled,
            // but the sinks are still initialised by Init below.
            if (!ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled) {
                if (GameController.HasInstance) {

                    SubscribeListeners();
                } else {

                    // GameController does not exist yet, so SubscribeListeners is deferred until
                    // it raises OnGameReady.
                    GameController.OnGameReady += SubscribeListeners;
                }

                FacebookActions.OnFbLogin += OnFbLogin;
                FacebookActions.OnFbLogout += OnFbLogOut;

                // Reading Level here also refreshes the stored fallback level when the game is
                // already ready.
                DevToDevAnalyticsController.CurrentLevel(Level);

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("current level", Level);
                DevToDevAnalyticsController.LogEvent("NATIVE CURRENT LEVEL", parameters);
            }

            Init();
        }

        /// <summary>
        /// Only the Facebook handlers are removed; they were only added in Awake when analytics
        /// were enabled, which is why the same flag gates the removal.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            FacebookActions.OnFbLogin -= OnFbLogin;
            FacebookActions.OnFbLogout -= OnFbLogOut;
        }

        /// <summary>
        /// On pause the last-track time is persisted so the next resume can close the old session;
        /// on resume CheckForNewSession decides whether a new session begins.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            if (isPaused)
            {
                PlayerPrefs.SetInt("lastTrackTime", _lastEventTrackTimer);
            }
            else
            {
                CheckForNewSession();
            }
        }

        /// <summary>
        /// Persists the last-track time so CheckForNewSession on the next launch can report the
        /// session that ended here.
        /// </summary>
        void OnApplicationQuit()
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            PlayerPrefs.SetInt("lastTrackTime", _lastEventTrackTimer);
        }

        [ContextMenu("ClearPlayerPrefs")]
        void ClearPlayerPrefs()
        {
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// Splits play into sessions from two stored times. With no session start yet it only
        /// starts one. Otherwise diff is the span from session start to the last tracked event:
        /// start 1000 and last track 2000 give 1000 &gt; 900, so a "session" event with start 1000,
        /// finish 2000, duration 1000 is sent and a new session starts now. At 900 or below the
        /// current session carries on.
        /// </summary>
        private void CheckForNewSession()
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            int lastTrackTime = PlayerPrefs.GetInt("lastTrackTime");
            int lastSessionStartTime = PlayerPrefs.GetInt("lastSessionStartTime");
            // A zero start means no session was ever recorded on this device (or the prefs were
            // cleared), so there is nothing to close.
            if (lastSessionStartTime == 0)
            {
                StartNewSession();
                return;
            }

            int diff = lastTrackTime - lastSessionStartTime;
            if (diff > 900) //15 минут
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("start", lastSessionStartTime);
                parameters.Add("finish", lastTrackTime);
                parameters.Add("duration", diff);
                TrackEvent("session", parameters);

                StartNewSession();
            }
        }

        /// <summary>
        /// Stores the current time as the session start that CheckForNewSession later compares
        /// against.
        /// </summary>
        private void StartNewSession()
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            PlayerPrefs.SetInt("lastSessionStartTime", DateTimeUtils.GetCurrentTime());
        }

        /// <summary>
        /// Hooks currency, progress-loaded and level-change events on GameController; runs once per
        /// launch, either from Awake or from OnGameReady.
        /// </summary>
        private void SubscribeListeners()
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
            GameController.Instance.ProgressLoaded += OnProgressLoaded;
            GameController.Instance.Mathc3LevelChanged += OnLevelChanged;

            // If progress finished loading before these subscriptions existed, the balance is sent
            // now; _balanceTracked keeps a later ProgressLoaded from sending it twice.
            if (GameController.Instance.IsProgressLoaded())
            {
                TrackPlayerBalance();
            }

            // Checks the install-day second session once GameController is available.
            ProcessStartGameSession();
        }

        private void OnProgressLoaded(GameEventArgs args)
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            TrackPlayerBalance();
        }

        /// <summary>
        /// Forwards the new level both as a DevToDev level-up and as a "NATIVE LEVEL UP" log event.
        /// </summary>
        private void OnLevelChanged(ValueChangedArgs<int> arg)
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            DevToDevAnalyticsController.LevelUp(arg.New);

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("new level", arg.New);
            DevToDevAnalyticsController.LogEvent("NATIVE LEVEL UP", parameters);
        }

        /// <summary>
        /// Turns a currency change into analytics from the difference New - Old. Coins 50 -&gt; 80
        /// gives +30 and goes to CoinsReceived; 80 -&gt; 50 gives -30 and goes to CoinsSpent with
        /// 30. For any other currency only increases are reported, as EARNED, and decreases send
        /// nothing.
        /// </summary>
        private void OnCurrencyChanged(SoftCurrencyType arg1, ValueChangedArgs<int> arg2)
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            int sum = arg2.New - arg2.Old;

            if (arg1 == SoftCurrencyType.Coins)
            {
                // A zero change falls into the else branch below and is reported as spending 0
                // coins.
                if (sum > 0)
                {
                    // The source is whatever GameController last recorded, so it must be set
                    // before the coins are added for the event to carry the right source.
                    CoinsReceived(GameController.Instance.LastCurrencySource, sum, Level);
                }
                else
                {
                    // Spending is attributed to the last purchased item id and category recorded
                    // on GameController at the time of the change.
                    string itemId = GameController.Instance.LastPurchasedItemId;
                    PurchaseCategory category = GameController.Instance.LastPurchasedItemCategory;
                    CoinsSpent(itemId, category.ToString(), Mathf.Abs(sum), Level);
                }
            }
            else
            {
                if (sum > 0)
                {
                    DevToDevAnalyticsController.CurrencyAccrual(sum, arg1.ToString(), AccrualType.EARNED);

                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("value", sum);
                    parameters.Add("currency", arg1.ToString());
                    parameters.Add("accrual type", AccrualType.EARNED.ToString());
                    DevToDevAnalyticsController.LogEvent("NATIVE CURRENCY ACCRUAL", parameters);
                }
            }
        }

        /// <summary>
        /// Makes this the singleton instance, logs the device ad id and test mode, gathers and
        /// initialises the sinks, then runs the session check; the sinks must be gathered before
        /// any TrackEvent call, including the "session" event CheckForNewSession may send.
        /// </summary>
        protected override void Init()
        {
            _instance = this;

            var advertiserId = IronSource.Agent.getAdvertiserId();
            DebugHelper.Log($"Device Ads Id: {advertiserId}", DebugLogType.DeviceInfo);

            var generalSettings = ResourceManager.GetGeneralSettings();
            // Test mode covers both non-production builds and production builds with cheats
            // enabled.
            isTestMode = ResourceManager.GetGeneralSettings().Environment != GeneralSettings.EEnvironment.Production || generalSettings.IsEnableCheats;
            DebugHelper.Log($"Is TestMode: {isTestMode}", DebugLogType.DeviceInfo);

            // Only components on this same GameObject are picked up; each one gets its own Init
            // before any event reaches it.
            _analyticsControllers = GetComponents<IAnalyticsController>();
            foreach (var controller in _analyticsControllers)
            {
                controller.Init();
            }

            CheckForNewSession();
            TrackTutorialSequenceEvent(1);
        }

        /// <summary>
        /// Passes the user id to every sink; nothing is sent when CanTrack is false.
        /// </summary>
        public void TrackGameUserId(string id)
        {
            if (!CanTrack)
            {
                return;
            }

            foreach (var controller in _analyticsControllers)
            {
                controller.TrackGameUserId(id);
            }
        }

        public void TrackTutorialSequenceEvent(int id)
        {
        }

        /// <summary>
        /// Sends "tutor_seq2" with the string step id, without the level or any deduplication.
        /// </summary>
        public void TrackTutorialSequenceEventNEW(string id)
        {
            if (!CanTrack)
            {
                return;
            }

            string eventName = "tutor_seq2";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("tutorial_step_id", id);
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Sends "special_event" with the task, action, level data and every reward collected in
        /// SpecialEventAnalyticsObject, then clears that object so the same rewards are not
        /// reported with the next event.
        /// </summary>
        public void TrackSpecialEvent(EventItem eventId, SpecialEventAction action)
        {
            if (!CanTrack)
            {
                return;
            }

            // "none" when no A/B variant is loaded; otherwise the group id from GameController.
            var abGroup = Match3Engine.LevelLoadController.CurrentABVariant == null ? "none" : GameController.Instance.GetABTestGroupId();

            var parameters = new Dictionary<string, object>
            {
                { "TaskId", eventId.id },
                { "TaskActionId", action.ToString() },
                { "LevelId", Level },
                { "LevelsTillNextReward", SpecialEventAnalyticsObject.levelsTillNextReward },
                { "TypeId", GetLevelTypeIdParam() },
                { "LevelVer", GetLevelVerParam() },
                { "LevelVerDate", GetLevelVerDateParam() },
                { "BundleVer", ResourceManager.GetGeneralSettings().BundleVersion },
                { "RewardStage", eventId is LineEvent.LineEventItem ? SpecialEventAnalyticsObject.rewardStageLine : SpecialEventAnalyticsObject.rewardStagePiggyBank },
                { "ABEventGroup", abGroup}
            };

            // Rewards become numbered pairs starting at 1: two rewards yield RewardId1,
            // RewardAmount1, RewardId2 and RewardAmount2.
            for (int i = 0; i < SpecialEventAnalyticsObject.rewards.Count; i++)
            {
                var reward = SpecialEventAnalyticsObject.rewards[i];
                parameters.Add(string.Format("RewardId{0}", i + 1), reward.id);
                parameters.Add(string.Format("RewardAmount{0}", i + 1), reward.amount);
            }
            
            TrackEvent("special_event", parameters);
            SpecialEventAnalyticsObject.Clear();
        }

        /// <summary>
        /// Sends "tournament_result" from the values held in TournamentAnalyticsObject; LevelId is
        /// 0 when no StorageController exists.
        /// </summary>
        public void TrackTournamentResult()
        {
            if (!CanTrack)
            {
                return;
            }

            // Each Winner field repeats the ranking when it is 10 or less and is 0 otherwise: a
            // weekly ranking of 7 is sent as WinnerW 7, a ranking of 25 as 0.
            var parameters = new Dictionary<string, object>
            {
                {"LevelId", StorageController.HasInstance ? Level : 0},
                {"GroupIdD", TournamentAnalyticsObject.group_id_d},
                {"GroupIdW", TournamentAnalyticsObject.group_id_w},
                {"GroupIdM", TournamentAnalyticsObject.group_id_m},
                {"TotalScore", TournamentAnalyticsObject.TotalScores},
                {"Ranking", TournamentAnalyticsObject.ranking_d},
                {"WinnerD", TournamentAnalyticsObject.ranking_d <= 10 ? TournamentAnalyticsObject.ranking_d : 0},
                {"WinnerW", TournamentAnalyticsObject.ranking_w <= 10 ? TournamentAnalyticsObject.ranking_w : 0},
                {"WinnerM", TournamentAnalyticsObject.ranking_m <= 10 ? TournamentAnalyticsObject.ranking_m : 0},
                {"reward_id_d", TournamentAnalyticsObject.reward_id_d},
                {"reward_id_w", TournamentAnalyticsObject.reward_id_w},
                {"reward_id_m", TournamentAnalyticsObject.reward_id_m}
            };

            TrackEvent("tournament_result", parameters);
        }

        /// <summary>
        /// Decides whether a tutorial sequence step still needs reporting: false without tracking,
        /// false once the "tracked_tutor_seq" pref for that id is positive, and for ids 2 and 3
        /// false when the cached local save shows a player who is not new or has already entered
        /// the game.
        /// </summary>
        public bool IsNeedTrackTutorialSequenceEvent(int id)
        {
            if (!CanTrack)
            {
                return false;
            }

            // The key is built by appending the id, so id 5 reads "tracked_tutor_seq5"; a missing
            // key reads as 0 and does not block.
            if (PlayerPrefs.GetInt("tracked_tutor_seq" + id) > 0)
            {
                return false;
            }
            
            // When no cached save is present, or its progress is null, ids 2 and 3 fall through
            // and return true.
            if (id == 2 || id == 3) //Cutscene sequence and tasks added sequence
            {
                if (GlobalStorageController.Instance.LocalStorage.HasCachedSavesData) //So this wont break delayed tries after cheat reset
                {
                    ProgressData progress = GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData;
                    if (progress != null)
                    {
                        if (!progress.IsNew() || progress.HasEnteredTheGameOnce == true)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same new-player test as the id 2 and 3 branch of IsNeedTrackTutorialSequenceEvent, but
        /// without the per-id PlayerPrefs check.
        /// </summary>
        public bool IsNeedTrackTutorialSequenceEventNEW()
        {
            if (!CanTrack)
            {
                return false;
            }

            if (GlobalStorageController.Instance.LocalStorage
                .HasCachedSavesData) //So this wont break delayed tries after cheat reset
            {
                var progress = GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData;
                if (progress != null)
                {
                    if (!progress.IsNew() || progress.HasEnteredTheGameOnce == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        //index of event is the same as index on backoffice
        public void TrackTutorialMechanicEvent(int id)
        {
            if (!CanTrack)
            {
                return;
            }

            string eventName = "tutor_mechanics";

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            // The caller's index is mapped through Constants.TutorMechanicEventIDs before sending;
            // an id outside that table throws instead of sending.
            int actualId = Constants.TutorMechanicEventIDs[id];
            parameters.Add("tutorial_step_id", actualId);
            parameters.Add("level_id", Level);
            
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Test purchases are dropped here, so callers can pass every purchase through and rely on
        /// this check.
        /// </summary>
        public void TrackIAP(Dictionary<string, object> parameters, bool testPurchase = false)
        {
            if (!CanTrack || testPurchase)
            {
                return;
            }

            string eventName = "Buy_IAP";
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Builds the "level_attempts2" event for the attempt that just ended, reading goals and
        /// progress from SessionAssistant, boosters from both SessionAssistant and GameController,
        /// and the deposit total from the save data.
        /// </summary>
        public void TrackLevelAttempts()
        {
            if (!CanTrack)
            {
                return;
            }

            Match3Level.FieldData fieldData = FieldAssistant.main.fieldData;

            List<int> tilesKeys = new List<int>();
            Dictionary<int, int> goals = new Dictionary<int, int>();
            Dictionary<int, int> tilesReceived = new Dictionary<int, int>();

            //player goals
            foreach (CollectingTask task in SessionAssistant.logic.TaskList)
            {
                // Task order decides the goal slots: the first four tasks become goal_1..goal_4
                // and tiles_rec_1..tiles_rec_4, and unused slots are sent as 0. Two tasks with the
                // same TargetId would make Dictionary.Add throw.
                tilesKeys.Add(task.TargetId);
                goals.Add(task.TargetId, task.Need);
                // A completed task reports its full Need rather than Collected, so overshooting
                // the goal is not reported.
                tilesReceived.Add(task.TargetId, !task.Complete ? task.Collected : task.Need);
            }

            int lvlId = GameController.Instance.GetMatch3Level(true);
            int stepsLim = LevelLoadController.currLevelBalance.movesLimit;

            var iapHistory = StorageController.Instance.IAPHistory;
            var runBoosters = SessionAssistant.logic.PrelevelBoosters;
            var addBoosters = SessionAssistant.logic.PurchasableBoostersUsed;
            var addBoostersBought = SessionAssistant.Instance.PurchasedBoosters;
            // A new depositor had no deposits when the session started and has at least one now.
            bool newDepositor = SessionAssistant.Instance.IapDepositsOnSessionStart == 0 && iapHistory.GetTotalDepositsCount() > 0;

            // Only the incremented collect-occupants mechanic is detected; when it is absent the
            // value becomes "none".
            string dynamicMechanics = string.Empty;
            if (fieldData.collectOccupants != null && fieldData.collectOccupants.incremented)
            {
                dynamicMechanics += "occupant";
            }

            dynamicMechanics = GetNoneIfEmpty(dynamicMechanics);

            // Collected coins are only reported for completed levels; a failed attempt sends 0.
            var curr1 = !SessionAssistant.logic.IsComplete ? 0 : SessionAssistant.logic.CollectedCoinsCount;

            int curr2 = 0;
            if (SessionAssistant.logic.IsComplete)
            {
                // && binds tighter than ||, so this reads Default || (Safe && stars needed): a
                // completed default level always reports 1, a completed safe level only while a
                // quest still needs stars.
                if (LevelType == Match2Type.Default || LevelType == Match2Type.Safe && GameController.Instance.NeedStarsToFinishAnyQuest())
                {
                    curr2 = 1;
                }
            }

            // Same A/B group rule as the other events: "none" when no variant is loaded.
            var abGroup = Match3Engine.LevelLoadController.CurrentABVariant == null ? "none" : GameController.Instance.GetABTestGroupId();
            var parameters = new Dictionary<string, object>()
            {
                {"bundle_ver", ResourceManager.GetGeneralSettings().BundleVersion},
                {"level_ver", GetLevelVerParam()},
                {"abgroup", abGroup},
                {"is_tutorial", SessionAssistant.Instance.IsTutorialTry ? 1 : 0},
                {"level_type", GetLevelTypeParam()},
                {"level_type_id", GetLevelTypeIdParamOld()},
                {"level_id", lvlId},
                {"goal_1", tilesKeys.Count > 0 ? goals[tilesKeys[0]] : 0},
                {"goal_2", tilesKeys.Count > 1 ? goals[tilesKeys[1]] : 0},
                {"goal_3", tilesKeys.Count > 2 ? goals[tilesKeys[2]] : 0},
                {"goal_4", tilesKeys.Count > 3 ? goals[tilesKeys[3]] : 0},
                {"dynamic_mechanics", dynamicMechanics},
                {"steps_lim", stepsLim},
                {"tiles_rec_1", tilesKeys.Count > 0 ? tilesReceived[tilesKeys[0]] : 0},
                {"tiles_rec_2", tilesKeys.Count > 1 ? tilesReceived[tilesKeys[1]] : 0},
                {"tiles_rec_3", tilesKeys.Count > 2 ? tilesReceived[tilesKeys[2]] : 0},
                {"tiles_rec_4", tilesKeys.Count > 3 ? tilesReceived[tilesKeys[3]] : 0},
                {"x_booster", SessionAssistant.Instance.CannonShotsCount},
                {"timer_bomb_fail", SessionAssistant.logic.IsFailedFromTimerBomb ? 1 : 0},
                {"completed", SessionAssistant.logic.IsComplete ? 1 : 0},
                {"adsteps", SessionAssistant.logic.AdditionalMovesPurchases},
                {"boosts_onlvl", SessionAssistant.logic.PurchasableBoostersUsed.Count},
                {"boosts_beforelvl", SessionAssistant.logic.PrelevelBoosters.Count},
                {"unused_steps_add", SessionAssistant.Instance.UnusedMovesCount},
                {"gold_value", SessionAssistant.Instance.usedGoldValue},
                {"coins_spent", SessionAssistant.coinsSpent},
                {"curr1_received", curr1.ToString()},
                {"curr2_received", curr2.ToString()},
                {"new_depositor", newDepositor ? 1 : 0},
                {"is_depositor", StorageController.Instance.IAPHistory.IsDepositor() ? 1 : 0},
                {"gross", BlastLevelDepositsGross.ToString()},
                {"booster_1", runBoosters.Count(type => type == BoosterType.Bomb_line)},
                {"booster_2", runBoosters.Count(type => type == BoosterType.Bomb_Cross)},
                {"booster_3", runBoosters.Count(type => type == BoosterType.Tornado)},
                {"booster_4", addBoosters.Count(type => type == BoosterType.Lasso)},
                {"booster_5", addBoosters.Count(type => type == BoosterType.MowingMachine)},
                {"booster_6", addBoosters.Count(type => type == BoosterType.Bull)},
                {"booster_7", addBoosters.Count(type => type == BoosterType.Mole)},
                {"booster_8", addBoosters.Count(type => type == BoosterType.Mill)},
                
                {"booster_add1", GameController.Instance.PrelevelBoostersPurchased.Count(type => type == BoosterType.Bomb_line)},
                {"booster_add2", GameController.Instance.PrelevelBoostersPurchased.Count(type => type == BoosterType.Bomb_Cross)},
                {"booster_add3", GameController.Instance.PrelevelBoostersPurchased.Count(type => type == BoosterType.Tornado)},
                {"booster_add4", addBoostersBought.Count(type => type == BoosterType.Lasso)},
                {"booster_add5", addBoostersBought.Count(type => type == BoosterType.MowingMachine)},
                {"booster_add6", addBoostersBought.Count(type => type == BoosterType.Bull)},
                {"booster_add7", addBoostersBought.Count(type => type == BoosterType.Mole)},
                {"booster_add8", addBoostersBought.Count(type => type == BoosterType.Mill)}
            };
                
            TrackEvent("level_attempts2", parameters);
        }

        /// <summary>
        /// Sends a level attempt straight to BackOffice as a typed LevelAttemptInfo instead of
        /// through the sinks, then clears LevelAttemptsAnalyticsObject so the next attempt starts
        /// with empty goal data.
        /// </summary>
        public void TrackNativeLevelAttempts()
        {
            // Collected amounts are keyed by task target; the goal slots below look them up by the
            // keys in LevelAttemptsAnalyticsObject.tileKeys, so every key there must also be a
            // current task target or the lookup throws.
            Dictionary<int, int> tilesReceived = new Dictionary<int, int>();

            //player goals
            foreach (CollectingTask task in SessionAssistant.logic.TaskList)
            {
                tilesReceived.Add(task.TargetId, !task.Complete ? task.Collected : task.Need);
            }

            // Level comes from LevelLoadController here rather than from GameController as in
            // TrackLevelAttempts.
            int lvlId = LevelLoadController.CurrentLevel;
            int stepsLim = LevelLoadController.currLevelBalance.movesLimit;

            var iapHistory = StorageController.Instance.IAPHistory;
            bool newDepositor = SessionAssistant.Instance.IapDepositsOnSessionStart == 0 && iapHistory.GetTotalDepositsCount() > 0;

            // Unlike the dictionary events, a missing A/B variant is sent as null rather than
            // "none".
            var abGroup = Match3Engine.LevelLoadController.CurrentABVariant == null ? null : GameController.Instance.GetABTestGroupId();

            // Goal values come from tileNeeds in LevelAttemptsAnalyticsObject, indexed by the
            // first four tileKeys, with 0 for slots beyond its count.
            LevelAttemptInfo parameters = new LevelAttemptInfo()
            {
                ABGroup = abGroup,
                AddSteps = SessionAssistant.logic.AdditionalMovesPurchases,
                LevelId = lvlId,
                BundleVersion = ResourceManager.GetGeneralSettings().BundleVersion,
                BoostsBeforeLvl = SessionAssistant.logic.PrelevelBoosters.Count,
                BoostsOnLvl = SessionAssistant.logic.PurchasableBoostersUsed.Count,
                CoinsSpent = SessionAssistant.coinsSpent,
                Completed = SessionAssistant.logic.IsComplete,
                GameUserId = GameServer.Instance.GetActualId,
                Goal1 = LevelAttemptsAnalyticsObject.tileKeys.Count > 0 ? LevelAttemptsAnalyticsObject.tileNeeds[LevelAttemptsAnalyticsObject.tileKeys[0]] : 0,
                Goal2 = LevelAttemptsAnalyticsObject.tileKeys.Count > 1 ? LevelAttemptsAnalyticsObject.tileNeeds[LevelAttemptsAnalyticsObject.tileKeys[1]] : 0,
                Goal3 = LevelAttemptsAnalyticsObject.tileKeys.Count > 2 ? LevelAttemptsAnalyticsObject.tileNeeds[LevelAttemptsAnalyticsObject.tileKeys[2]] : 0,
                Goal4 = LevelAttemptsAnalyticsObject.tileKeys.Count > 3 ? LevelAttemptsAnalyticsObject.tileNeeds[LevelAttemptsAnalyticsObject.tileKeys[3]] : 0,
                GoldValue = SessionAssistant.Instance.usedGoldValue,
                Gross = BlastLevelDepositsGross,
                IsTutorial = SessionAssistant.Instance.IsTutorialTry,
                LevelVer = GetLevelVerParam(),
                LevelVerDate = DateTimeUtils.ParseIntDate(LevelLoadController.currLevelBalance.levelDate),
                NewDepositor = newDepositor,
                StepsLim = stepsLim,
                TilesRec1 = LevelAttemptsAnalyticsObject.tileKeys.Count > 0 ? tilesReceived[LevelAttemptsAnalyticsObject.tileKeys[0]] : 0,
                TilesRec2 = LevelAttemptsAnalyticsObject.tileKeys.Count > 1 ? tilesReceived[LevelAttemptsAnalyticsObject.tileKeys[1]] : 0,
                TilesRec3 = LevelAttemptsAnalyticsObject.tileKeys.Count > 2 ? tilesReceived[LevelAttemptsAnalyticsObject.tileKeys[2]] : 0,
                TilesRec4 = LevelAttemptsAnalyticsObject.tileKeys.Count > 3 ? tilesReceived[LevelAttemptsAnalyticsObject.tileKeys[3]] : 0,
                TypeId = GetLevelTypeIdParam(),
                UnusedSteps = SessionAssistant.Instance.UnusedMovesCount,
                IsDepositorClient = StorageController.Instance.IAPHistory.IsDepositor()
            };

            BackOffice.LevelAttempt(parameters);

            // The summary string is always built, but it is only written to the log when
            // back-office logs are enabled.
            var log = string.Format("ABGroup: {0}\nAddSteps: {1}\nLevelId: {2}\nBundleVersion: {3}\nBoostsBeforeLvl: {4}\nBoostsOnLvl: {5}\nCoinsSpent: {6}\nCompleted: {7}\nGameUserId: {8}\nGoal1: {9}\nGoal2: {10}\nGoal3: {11}\nGoal4: {12}\nGoldValue: {13}\nGross: {14}\nIsTutorial: {15}\nLevelVer: {16}\nLevelVerDate: {17}\nNewDepositor: {18}\nStepsLim: {19}\nTilesRec1: {20}\nTilesRec2: {21}\nTilesRec3: {22}\nTilesRec4: {23}\nTypeId: {24}\nUnusedSteps: {25}\nIsDepositorClient: {26}",
                parameters.ABGroup, parameters.AddSteps, parameters.LevelId, parameters.BundleVersion, parameters.BoostsBeforeLvl, parameters.BoostsOnLvl, parameters.CoinsSpent, parameters.Completed, GameServer.Instance.GetActualId, parameters.Goal1, parameters.Goal2, parameters.Goal3, parameters.Goal4, parameters.GoldValue, parameters.Gross, parameters.IsTutorial, parameters.LevelVer, parameters.LevelVerDate, parameters.NewDepositor, parameters.StepsLim, parameters.TilesRec1, parameters.TilesRec2, parameters.TilesRec3, parameters.TilesRec4, parameters.TypeId, parameters.UnusedSteps, parameters.IsDepositorClient);

            if (ResourceManager.GetGeneralSettings().BackOfficeLogsEnabled)
            {
                Debug.Log("BackOffice Native LevelAttempts" + System.Environment.NewLine + log);
            }

            // Cleared after sending so goal data from this attempt does not leak into the next
            // one.
            LevelAttemptsAnalyticsObject.Clear();
        }

        /// <summary>
        /// Sends "level_setup" with the level settings and one probability per chip colour slot.
        /// </summary>
        public void TrackLevelSetup()
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            int stepsLim = LevelLoadController.currLevelBalance.movesLimit;
            int lvlId = LevelLoadController.CurrentLevel;

            var chips = FieldAssistant.main.fieldData.chipSet;
            // Six slots, one per chip number 0..5; colours absent from the chip set stay 0, and a
            // chip number outside 0..5 throws.
            var ratios = new int[6];

            foreach (var chip in chips)
            {
                // A chip number that appears twice keeps the probability of the later entry.
                ratios[chip.num] = chip.probability;
            }

            var eventName = "level_setup";
            var abGroup = Match3Engine.LevelLoadController.CurrentABVariant == null ? "none" : GameController.Instance.GetABTestGroupId();
            var parameters = new Dictionary<string, object>()
            {
                {"bundle_ver", ResourceManager.GetGeneralSettings().BundleVersion},
                {"level_ver", GetLevelVerParam()},
                {"level_type", GetLevelTypeParam()},
                {"level_type_id", GetLevelTypeIdParamOld()},
                {"abgroup", abGroup},
                {"steps_lim", stepsLim},
                {"is_tutorial",  SessionAssistant.Instance.IsTutorialTry ? 1 : 0},
                {"level_id", lvlId}
            };

            // Slots become ratio0..ratio5 in order.
            for (int i = 0; i < ratios.Length; i++)
            {
                parameters.Add("ratio"+i, ratios[i]);
            }

            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Sends the "balance" event with booster counts, friends, depositor state, level and both
        /// currency balances, at most once per controller instance.
        /// </summary>
        private void TrackPlayerBalance()
        {
            if (!CanTrack)
            {
                return;
            }

            if (_balanceTracked)
            {
                return;
            }

            // Set before the event is built, so a failure while building it still prevents a
            // retry.
            _balanceTracked = true;

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            AddBoosterParams(parameters);
            
            // -1 marks a player who is not logged in to Facebook, distinct from a logged-in player
            // with 0 friends.
            parameters.Add("friends", FacebookActions.IsFacebookLoggedIn() ? FacebookActions.FriendsCounts : -1);
            parameters.Add("is_depositor", StorageController.Instance.IAPHistory.IsDepositor());
            parameters.Add("level_id", Level);
            parameters.Add("cur_bal1", Coins);
            parameters.Add("cur_bal2", Keys);

            TrackEvent("balance", parameters);
        }

        /// <summary>
        /// Sends "reward"; source_type_id is "Level" during a match session and "Location"
        /// otherwise, and the event may be deferred until saving completes.
        /// </summary>
        public void TrackReward(string rewardId, string categoryId, int amount)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("reward_id", rewardId);
            parameters.Add("category_id", categoryId);
            parameters.Add("source_type_id", GetSourceTypeId());
            parameters.Add("amount", amount);
            parameters.Add("level_id", Level);

            TrackSavesDependentEvent("reward", parameters);
        }

        /// <summary>
        /// Sends "unsync" comparing the level and both currencies of the two saves, together with
        /// the labels SaveConflictResolved computed.
        /// </summary>
        public void TrackUnsync(SavesMainData lastData, SavesMainData newData, string unsyncCoins, string unsyncLevel, bool isDepositor)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("level_new", newData.level);
            parameters.Add("level_last", lastData.level);
            parameters.Add("currency1_new", newData.coins);
            parameters.Add("currency1_last", lastData.coins);
            parameters.Add("currency2_new", newData.stars);
            parameters.Add("currency2_last", lastData.stars);
            parameters.Add("unsync_coins", unsyncCoins);
            parameters.Add("unsync_level_main", unsyncLevel);
            parameters.Add("is_depositor", isDepositor);

            TrackEvent("unsync", parameters);
        }

        /// <summary>
        /// Sends "shop" with the item, amount spent, currency type and category exactly as the
        /// caller passes them.
        /// </summary>
        public void TrackShopPurchase(string itemId, int spent, string currencyType, string category)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("item_id", itemId);
            parameters.Add("spent", spent);
            parameters.Add("curr_type", currencyType);
            parameters.Add("category", category);

            TrackEvent("shop", parameters);
        }

        /// <summary>
        /// Sends "coins_spent"; the level and spent parameters passed in are not used, the level
        /// comes from ActualLevel and the balance is read after the spend.
        /// </summary>
        public void CoinsSpent(string itemId, string category, int spent, int level)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("item_id", itemId);
            parameters.Add("category", category);
            parameters.Add("coins_spent", spent);
            parameters.Add("level_id", ActualLevel);
            parameters.Add("coins_balance", Coins);
            parameters.Add("level_type", GetLevelTypeParam());
            parameters.Add("level_type_id", GetLevelTypeIdParamOld());

            TrackSavesDependentEvent("coins_spent", parameters);
        }

        /// <summary>
        /// Reports received coins twice: to DevToDev as SOLD for bank purchases or EARNED
        /// otherwise, each with a matching "NATIVE CURRENCY ACCRUAL" log event, and as
        /// "coins_received" through TrackSavesDependentEvent.
        /// </summary>
        public void CoinsReceived(CurrencySource source, int coinsReceived, int level)
        {
            if (!CanTrack)
            {
                return;
            }


            // Category defaults to "Level" inside a match session and "Location" outside; the bank
            // source overrides it with "IAP".
            string realm = SessionAssistant.HasInstance ? "Level" : "Location";
            if (source == CurrencySource.Bank)
            {
                realm = "IAP";
                
                DevToDevAnalyticsController.CurrencyAccrual(coinsReceived, "Coins", AccrualType.SOLD);

                Dictionary<string, object> p = new Dictionary<string, object>();
                p.Add("value", coinsReceived);
                p.Add("currency", "Coins");
                p.Add("accrual type", AccrualType.SOLD.ToString());
                DevToDevAnalyticsController.LogEvent("NATIVE CURRENCY ACCRUAL", p);
            }
            else
            {
                DevToDevAnalyticsController.CurrencyAccrual(coinsReceived, "Coins", AccrualType.EARNED);

                Dictionary<string, object> p = new Dictionary<string, object>();
                p.Add("value", coinsReceived);
                p.Add("currency", "Coins");
                p.Add("accrual type", AccrualType.EARNED.ToString());
                DevToDevAnalyticsController.LogEvent("NATIVE CURRENCY ACCRUAL", p);
            }

            // The level parameter passed in is not used; level_id comes from ActualLevel and
            // coins_balance already includes the received coins.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("source_id", source.ToString());
            parameters.Add("category", realm);
            parameters.Add("coins_received", coinsReceived);
            parameters.Add("level_id", ActualLevel);
            parameters.Add("coins_balance", Coins);
            parameters.Add("level_type", GetLevelTypeParam());
            parameters.Add("level_type_id", GetLevelTypeIdParamOld());

            TrackSavesDependentEvent("coins_received", parameters);
        }

        /// <summary>
        /// Sends "location" with the given action, deferring it like the other save-dependent
        /// events.
        /// </summary>
        private void TrackLocationEvent(string locationId, string actionId)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("location_id", locationId);
            parameters.Add("action_id", actionId);
            parameters.Add("level_id", Level);

            TrackSavesDependentEvent("location", parameters);
        }

        /// <summary>
        /// When the flag is set, the event is deferred to the next OnSaveAllComplete. The handler
        /// removes itself when it runs, so it fires once. The parameters dictionary is captured
        /// by reference, so the values sent are the ones it holds at that time.
        /// </summary>
        private void TrackSavesDependentEvent(string eventName, Dictionary<string, object> parameters)
        {
            // The flag is cleared by ResetTrackEventsOnSaveCompleteFlag, which was subscribed
            // earlier, so on the next OnSaveAllComplete both the reset and every handler queued
            // here run.
            if (_trackEventsOnSaveComplete)
            {
                Action handler = null;
                handler = () =>
                {
                    StorageController.Instance.OnSaveAllComplete -= handler;
                    TrackEvent(eventName, parameters);
                };
                StorageController.Instance.OnSaveAllComplete += handler;
            }
            else
            {
                TrackEvent(eventName, parameters);
            }
        }

        /// <summary>
        /// Starts deferring save-dependent events until the next OnSaveAllComplete; a second call
        /// while the flag is still set changes nothing and does not subscribe the reset again.
        /// </summary>
        public void SetTrackEventsOnSaveCompleteFlag()
        {
            if (_trackEventsOnSaveComplete)
            {
                return;
            }

            _trackEventsOnSaveComplete = true;
            StorageController.Instance.OnSaveAllComplete += ResetTrackEventsOnSaveCompleteFlag;
        }
    
        /// <summary>
        /// Ends deferral; handlers queued before it still fire from the same OnSaveAllComplete.
        /// </summary>
        private void ResetTrackEventsOnSaveCompleteFlag()
        {
            _trackEventsOnSaveComplete = false;
        }
    
        /// <summary>
        /// Failed logins are ignored; a success sends "fb_connect" to the sinks plus a DevToDev
        /// social connect and its "NATIVE SOCIAL CONNECT" log event.
        /// </summary>
        private void OnFbLogin(bool succes)
        {
            if (!CanTrack)
            {
                return;
            }

            if (!succes)
            {
                return;
            }
            
            string eventName = "fb_connect";

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("level_id", Level);

            TrackEvent(eventName, parameters);

            DevToDevAnalyticsController.SocialNetworkConnect(SocialNetwork.Facebook);

            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("SocialNetwork", "Facebook");
            DevToDevAnalyticsController.LogEvent("NATIVE SOCIAL CONNECT", p);
        }

        /// <summary>
        /// Sends "FB_disconnect" with the current level.
        /// </summary>
        public void OnFbLogOut()
        {
            if (!CanTrack)
            {
                return;
            }

            string eventName = "FB_disconnect";

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("level_id", Level);

            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Sends "rate_app" with the screen and the trigger, using the key spelling "trigered_by".
        /// </summary>
        public void TrackRateApp(string screenId, string trigeredBy)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"screen_id", screenId},
                {"trigered_by", trigeredBy},
                {"level_id", Level}
            };
            
            TrackEvent("rate_app", parameters);
        }

        /// <summary>
        /// Sends "ad" with the ad outcome and reward details, the depositor state and the provider
        /// name.
        /// </summary>
        public void TrackShowAds(string target, int end, string reward_type, int rewardAmount, string source_type_id, AdsProvider adsProvider)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"target", target},
                {"end", end},
                {"reward_type", reward_type},
                {"reward", rewardAmount},
                {"source_type_id", source_type_id},
                {"is_depositor", StorageController.Instance.IAPHistory.IsDepositor()},
                {"ads_provider", adsProvider.ToString()},
                {"level_id",Level}
            };
            
            TrackEvent("ad", parameters);
        }

        /// <summary>
        /// Sends "share" with the level the caller passes in rather than Level, then reports a
        /// Facebook post to DevToDev whatever the share type is.
        /// </summary>
        public void TrackShare(string type, string screenSource, string triggeredBy, int level)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"type", type},
                {"screen_source", screenSource},
                {"trig_by", triggeredBy},
                {"level_id", level},
                {"level_type", GetLevelTypeParam()},
                {"level_type_id", GetLevelTypeIdParamOld()}
            };
            
            TrackEvent("share", parameters);
            
            DevToDevAnalyticsController.SocialNetworkPost(SocialNetwork.Facebook, triggeredBy);

            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("trig_by", triggeredBy);
            p.Add("SocialNetwork", "Facebook");
            DevToDevAnalyticsController.LogEvent("NATIVE SHARE", p);
        }

        /// <summary>
        /// Sends "ask_lives" with both balances, depositor state, the current hearts and the friend
        /// counts.
        /// </summary>
        public void TrackAskLives(int selectedFriendsAmount, int totalFriendsInGame, int messageLifes)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"level_id", Level},
                {"curr_bal1", Coins},
                {"curr_bal2", Keys},
                {"is_depositor", StorageController.Instance.IAPHistory.IsDepositor()},
                {"lives_balance", StorageController.Instance.Progress.Hearts},
                {"selected", selectedFriendsAmount},
                {"friends", totalFriendsInGame},
                {"message_lifes", messageLifes}
            };
            
            TrackEvent("ask_lives", parameters);
        }
        
        /// <summary>
        /// Sends "send_lives"; same fields as "ask_lives" except hearts and message_lifes.
        /// </summary>
        public void TrackSendLives(int selectedFriendsAmount, int totalFriendsInGame)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"level_id", Level},
                {"curr_bal1", Coins},
                {"curr_bal2", Keys},
                {"is_depositor", StorageController.Instance.IAPHistory.IsDepositor()},
                {"selected", selectedFriendsAmount},
                {"friends", totalFriendsInGame}
            };
            
            TrackEvent("send_lives", parameters);
        }

        /// <summary>
        /// Sends "redirect" with the game name through TrackEvent.
        /// </summary>
        public void TrackRedirect(string gameName)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { "game_name", gameName}
            };

            TrackEvent("redirect", parameters);
        }

        /// <summary>
        /// Passes the deep link to every sink.
        /// </summary>
        public void TrackInviteReceived(string deepLink)
        {
            foreach(var analyticsController in _analyticsControllers)
            {
                analyticsController.InviteReceived(deepLink);
            }
        }

        /// <summary>
        /// When a quest is current, marks it as having unlocked a location and sends an
        /// "event_quest" "passed" event for it; the "location" "opened" event is sent either way.
        /// </summary>
        public void LocationUnlocked(string locationId)
        {
            if (!CanTrack)
            {
                return;
            }

            // This is the same object as _currentQuest, so the flag set below stays visible to
            // later TrackQuestEvent calls.
            QuestEventData passedQuestData = _currentQuest;

            if (passedQuestData != null)
            {
                passedQuestData.LocationUnlocked = true;

                Dictionary<string, object> parameters = new Dictionary<string, object>();

                string questType = "simple";

                int spendCoins = 0;
                int spendStars = 0;

                switch (passedQuestData.CurrencyTypeForPass)
                {
                    case SoftCurrencyType.Coins:
                        spendCoins = passedQuestData.SpentCurrencyForPass;
                        break;
                    case SoftCurrencyType.Stars:
                        spendStars = passedQuestData.SpentCurrencyForPass;
                        break;
                }

                // cur_pass is 1 only when coins were spent to pass; spending stars alone leaves it
                // 0. For example 40 coins gives cur_pass 1, cur_spent1 40, cur_spent2 0.
                var curPassed = 0;

                if (spendCoins > 0)
                {
                    curPassed = 1;
                }

                parameters.Add("cur_pass", curPassed);
                parameters.Add("cur_spent1", spendCoins);
                parameters.Add("cur_spent2", spendStars);
                parameters.Add("skin_id", GetCurrentBuildingSkinId());
                parameters.Add("cur_bal1", GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
                parameters.Add("cur_bal2", GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
                parameters.Add("location_unlocked", passedQuestData.LocationUnlocked);
                parameters.Add("task_action_id", "passed");
                parameters.Add("task_id", passedQuestData.Id);
                parameters.Add("level_id", Level);
                parameters.Add("task_type", questType);

                TrackSavesDependentEvent("event_quest", parameters);
            }

            TrackLocationEvent(locationId, "opened");
        }

        /// <summary>
        /// Sends the "location" event with action "restored".
        /// </summary>
        public void LocationRestored(string locationId)
        {
            if (!CanTrack)
            {
                return;
            }

            TrackLocationEvent(locationId, "restored");
        }

        /// <summary>
        /// Sends "event_quest" for a quest action. The quest falls back to _lastCompletedQuest, and
        /// the spend data comes from _currentQuest or, for "available", from _nextQuest; a pending
        /// _nextQuest is promoted once the event is sent.
        /// </summary>
        public void TrackQuestEvent(string actionType, Quest quest)
        {
            if (!CanTrack)
            {
                return;
            }

            // If both the argument and _lastCompletedQuest are null, the EventsQuest read below
            // throws.
            Quest targetQuest = quest ?? _lastCompletedQuest;
            QuestEventData questData = _currentQuest;

            // An "available" event describes the quest queued behind the started one, so its data
            // comes from _nextQuest when one is waiting.
            if (actionType == "available" && _nextQuest != null) 
                questData = _nextQuest;

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            string questType = "simple";

            if (targetQuest.EventsQuest)
            {
                questType = "event";
            }

            // Spend and skin details are added only for "passed"; they come from questData, so a
            // "passed" call needs a current quest record.
            if (actionType == "passed")
            {
                int spendCoins = 0;
                int spendStars = 0;

                switch (questData.CurrencyTypeForPass)
                {
                    case SoftCurrencyType.Coins:
                        spendCoins = questData.SpentCurrencyForPass;
                        break;
                    case SoftCurrencyType.Stars:
                        spendStars = questData.SpentCurrencyForPass;
                        break;
                }

                int curPassed = 0;

                if (spendCoins > 0)
                {
                    curPassed = 1;
                }

                parameters.Add("cur_pass", curPassed);
                parameters.Add("cur_spent1", spendCoins);
                parameters.Add("cur_spent2", spendStars);
                parameters.Add("skin_id", GetCurrentBuildingSkinId());
                parameters.Add("location_unlocked", questData.LocationUnlocked);
            }

            parameters.Add("cur_bal1", GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            parameters.Add("cur_bal2", GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
            parameters.Add("task_action_id", actionType);
            parameters.Add("task_id", targetQuest.Id);
            parameters.Add("level_id", Level);
            parameters.Add("task_type", questType);

            TrackSavesDependentEvent("event_quest", parameters);

            // After any action the waiting quest becomes the started one (as a clone) and the
            // queue is emptied, so a later "available" event falls back to _currentQuest.
            if (_nextQuest != null)
            {
                _startedQuest = _nextQuest.Clone() as QuestEventData;
                _nextQuest = null;
            }
        }

        /// <summary>
        /// Skin chosen for the current quest, as stored by BuildingCustomized, or "none" when no
        /// quest is current or no skin was chosen.
        /// </summary>
        private string GetCurrentBuildingSkinId()
        {
            string id = "none";

            if (_currentQuest != null && !string.IsNullOrEmpty(_currentQuest.SelectedSkinId))
            {
                id = _currentQuest.SelectedSkinId;
            }

            return id;
        }

        /// <summary>
        /// Records a started quest with the currency and amount spent to pass it. The first one
        /// fills _startedQuest; while that is set, each new start overwrites _nextQuest.
        /// </summary>
        public void QuestStarted(string id, SoftCurrencyType currency, int count)
        {
            if (!CanTrack)
            {
                return;
            }

            QuestEventData newQuestStarted = new QuestEventData();

            newQuestStarted.Id = id;
            newQuestStarted.CurrencyTypeForPass = currency;
            newQuestStarted.SpentCurrencyForPass = count;

            if (_startedQuest != null)
                _nextQuest = newQuestStarted;
            else
                _startedQuest = newQuestStarted;

            // A clone, so later changes to _currentQuest (skin, location flag) do not reach the
            // started or queued records, which BuildingCustomized updates on their own.
            _currentQuest = (QuestEventData)newQuestStarted.Clone();
        }

        /// <summary>
        /// Remembers the completed quest for TrackQuestEvent and ActionManagerFinished, but only
        /// once a quest start has been recorded.
        /// </summary>
        public void QuestCompleted(Quest quest)
        {
            if (!CanTrack)
            {
                return;
            }

            if (_startedQuest != null)
            {
                _lastCompletedQuest = quest;
                _lastCutsceneQuest = quest;
            }

            switch (quest.Id)
            {
                case "L1Q9SetTitleName":
                    TrackTutorialSequenceEvent(14);
                    break;
                case "L1Q2CleanUp_Tut":
                    TrackTutorialSequenceEvent(8);
                    break;
                case "L1Q1FixTheBridge_Tut":
                    TrackTutorialSequenceEvent(6);
                    break;
            }

        }

        /// <summary>
        /// Labels each field of the chosen save against the local values: chosen coins 100 against
        /// local 150 gives "lower", 200 gives "higher", 150 gives "equal"; the level is labelled
        /// the same way. The result is sent through TrackUnsync.
        /// </summary>
        public void SaveConflictResolved(SaveUserData localState, SaveUserData serverState, SavesMainData selectedMainData,
            int localCoins, int localLevel, bool localSaveChosen, SavesMainData localMainData)
        {
            string unsyncCoins = string.Empty;
            string unsyncLevel = string.Empty;

            if (selectedMainData.coins == localCoins)
            {
                unsyncCoins = "equal";
            }
            else
            {
                unsyncCoins = selectedMainData.coins <= localCoins ? "lower" : "higher";
            }

            if (selectedMainData.level == localLevel)
            {
                unsyncLevel = "equal";
            }
            else
            {
                unsyncLevel = selectedMainData.level <= localLevel ? "lower" : "higher";
            }

            // Depositor state comes from whichever save was chosen; a server save without IAP data
            // counts as a non-depositor.
            bool isDepositor = false;
            if (localSaveChosen)
            {
                isDepositor = localState.iapData.IAPHistory.IsDepositor();
            }
            else if (serverState.iapData != null)
            {
                isDepositor = serverState.iapData.IAPHistory.IsDepositor();
            }

            TrackUnsync(localMainData, selectedMainData, unsyncCoins, unsyncLevel, isDepositor);
        }

        /// <summary>
        /// Sends "LootBox"; each numeric argument left at 0 is omitted rather than sent as 0, while
        /// level_id is always added.
        /// </summary>
        public void TrackLootBox(int actionId = 0, int counter = 0, List<ProductData> rewards = null, int buyResult = 0, int duplicate = 0)
        {
            if (!CanTrack)
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (actionId != 0)
                parameters.Add("action_Id", actionId);

            if (counter != 0)
                parameters.Add("lootbox_counter", counter);

            if (buyResult != 0)
                parameters.Add("buy_result", buyResult);

            if (duplicate != 0)
                parameters.Add("duplicate", duplicate);

            // Each reward fills item_id_slot1, item_id_slot2, and so on with its source id and
            // count joined by an underscore.
            if(rewards != null)
            {
                for (int i = 0; i < rewards.Count; i++)
                {
                    parameters.Add(string.Format("item_id_slot{0}", i + 1), string.Format("{0}_{1}", rewards[i].product.Source.Id, rewards[i].product.Count));
                }
            }
            
            parameters.Add("level_id", Level);
            TrackEvent("LootBox", parameters);
        }

        /// <summary>
        /// Sends the deferred "passed" event for the quest recorded by QuestCompleted, then, for
        /// grouped quests, an "available" event for the follow-up quest, and clears the record so
        /// this happens once.
        /// </summary>
        public void ActionManagerFinished()
        {
            if (_lastCutsceneQuest != null)
            {
                // Sent first; this call also promotes any waiting _nextQuest, so the "available"
                // event below reads _currentQuest.
                TrackQuestEvent("passed", _lastCutsceneQuest);

                if (!string.IsNullOrEmpty(_lastCutsceneQuest.GroupId))
                {
                    // Only the first quest started on finish is considered.
                    string questOnFinish = _lastCutsceneQuest.QuestsOnFinish.FirstOrDefault();

                    Quest occupantQuest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(questOnFinish);

                    // The follow-up is reported only when it exists and belongs to the same group
                    // as the finished quest.
                    if (occupantQuest != null && occupantQuest.GroupId == _lastCutsceneQuest.GroupId)
                        MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackQuestEvent("available", occupantQuest);
                }
                    
                _lastCutsceneQuest = null;
            }
        }

        /// <summary>
        /// Stores the skin label on both the started quest and the current quest, because they are
        /// separate copies.
        /// </summary>
        public void BuildingCustomized(string questId, BuildingSkinOption skin, Building building)
        {
            if (!CanTrack)
            {
                return;
            }

            string customizingData = GetBuildingCustomizedString(skin, building);

            if (_startedQuest != null)
            {
                _startedQuest.SelectedSkinId = customizingData;
            }

            if(_currentQuest != null)
            {
                _currentQuest.SelectedSkinId = customizingData;
            }
        }

        /// <summary>
        /// Builds a label from the skin's one-based position in the building's SkinOptions values
        /// and its name: the second option named "Red" gives "[2]Red". A skin not found there has
        /// index -1 and yields "[0]" plus its name.
        /// </summary>
        public static string GetBuildingCustomizedString(BuildingSkinOption skin, Building building)
        {
            int skinIndex = building.SkinOptions.Values.ToList().IndexOf(skin);

            string customizingData = string.Format("[{0}]{1}", skinIndex + 1, skin.Name);

            return customizingData;
        }

        public void AccountEntered()
        {
        }

        public void SynchronizationDisplayed()
        {
        }

        public void TrackProfileBeforeSynchronization()
        {
        }

        public void TrackProfileAfterSynchronization()
        {
        }

        public void SyncLowerLevelSelected()
        {
        }
        public void SyncHigherLevelSelected()
        {
        }
        public void SyncLowerCoinsSelected()
        {
        }

        public void SyncHigherCoinsSelected()
        {
        }

        public void TrackPlayLevel()
        {
        }
    
        public void CompleteNormalLevel(Dictionary<string, object> data)
        {
        }

        public void TrackBlastDepositors(int succes)
        {
        }
        public void TrackDepositors(int succes)
        {
        }
        public void TrackUseBooster(string id, int amount)
        {
        }

        public void BuyBoosterBeforeBlast(string id, int coinsSpent)
        {
        }
        public void BuyBoosterInBlast(string id, int coinsSpent)
        {
        }

        public void TrackEarnCoins(int coins)
        {
        }
        public void TrackSpendCoins(int coins)
        {
        }
        public void TrackOfferAvaliable(Dictionary<string, object> data)
        {
        }

        public void TrackNewQuest(string id)
        {
        }

        public void QuestCompleted(string id)
        {
        }

        public void LocationXdayXfinished(string locationId, int day)
        {
        }

        #region Connect/Disconnect

        private void ConnectToFacebookAtStart(string fbId)
        {
        }
        private void ConnectToFacebookFromAnother(string fbId)
        {
        }

        public void DisconnectFacebook(string fbId)
        {
        }
        #endregion

        #region AskForLives
        public void OpenAskForLives(int used)
        {
        }
        public void AskForLivesFriendsSelected(int friendsSelectedCount)
        {
        }
        public void AskForLivesAllFriendsUsed(int friendsSelectedCount)
        {
        }
        public void LivesReceived(int amount)
        {
        }
        #endregion
        #region SendLives
        public void SendLivesUsed(int used)
        {
        }
        public void SendLivesFriendsSelected(int friendsSelectedCount)
        {
        }
        public void SendLivesAllFriendsSelected(int friendsSelectedCount)
        {
        }
        #endregion

        #region RateApp
        public void RateAppFromPopup()
        {
        }
        public void RateAppFromSettings()
        {
        }
        #endregion

        /// <summary>
        /// Adds a bank purchase to the blast-level deposit totals, but only while a match session
        /// exists or the level task window is buying a booster; purchases elsewhere are not
        /// counted.
        /// </summary>
        public void HandleBankPurchase(IAPProduct iapProduct)
        {
            if (!CanTrack)
            {
                return;
            }

            var taskWindow = UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel");

            bool buyInSessionAssistant = MonoSingleton<SessionAssistant>.HasInstance;
            bool buyInTaskWindow = taskWindow && taskWindow.IsBuyingBooster;
            if (buyInSessionAssistant || buyInTaskWindow)
            {
                BlastLevelDepositsGross += iapProduct.PriceUSD;
                BlastLevelDepositsCount += 1;
            }
        }

        /// <summary>
        /// Zeros both deposit totals in the save data.
        /// </summary>
        public void ResetBlastLevelDeposits()
        {
            BlastLevelDepositsCount = 0;
            BlastLevelDepositsGross = 0;
        }

        /// <summary>
        /// Version of the loaded level's balance, or 0 when no LevelLoadController exists.
        /// </summary>
        public static int GetLevelVerParam()
        {
            return !LevelLoadController.HasInstance ? 0 : LevelLoadController.currLevelBalance.levelVersion;
        }
        
        /// <summary>
        /// Converts the level's integer date to Unix time; 0 when no LevelLoadController exists.
        /// </summary>
        public static int GetLevelVerDateParam()
        {
            if (!LevelLoadController.HasInstance)
            {
                return 0;
            }

            var date = DateTimeUtils.ParseIntDate(LevelLoadController.currLevelBalance.levelDate);
            return DateTimeUtils.DateTimeToUnixTime(date);
        }
        
        /// <summary>
        /// Text form of LevelType; the event type is sent with a capital "E", and any other value
        /// maps to "none".
        /// </summary>
        public static string GetLevelTypeParam()
        {
            switch (LevelType)
            {
                case Match2Type.Default:
                    return "default";
                case Match2Type.Safe:
                    return "safe";
                case Match2Type.Event:
                    return "Event";
            }

            return "none";
        }

        public static string GetLevelTypeIdParamOld()
        {
            return "default";
        }
        
        /// <summary>
        /// Numeric form of LevelType: Safe is 2, Event is 3, and every other value is 1.
        /// </summary>
        public static int GetLevelTypeIdParam()
        {
            if (LevelType == Match2Type.Safe) return 2;
            if (LevelType == Match2Type.Event) return 3;
            else return 1;
        }
        /// <summary>
        /// Copies booster counts from progress slots 8..15 into keys 1..8 with the given prefix, so
        /// slot 8 becomes booster_1 and slot 15 becomes booster_8; the array must hold at least 16
        /// entries, and a key already in the dictionary makes Add throw.
        /// </summary>
        public static void AddBoosterParams(Dictionary<string, object> parameters, string prefix = "booster_")
        {
            int[] boosters = GameController.Instance.GetProgress().Boosters;

            for (int i = 8; i < 16; i++)
            {
                int key = (i - 8) + 1;
                parameters.Add(prefix + key, boosters[i]);
            }
        }

        /// <summary>
        /// "Level" while a match session exists, otherwise "Location".
        /// </summary>
        public static string GetSourceTypeId()
        {
            return SessionAssistant.HasInstance ? "Level" : "Location";
        }
        
        /// <summary>
        /// Every event passes through here: each sink receives it, the send time is stored as the
        /// last-track time for session splitting, and OnTrackedEvent subscribers get the same name
        /// and dictionary.
        /// </summary>
        private void TrackEvent(string name, Dictionary<string, object> parameters)
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            foreach (var analyticsController in _analyticsControllers)
            {
                analyticsController.TrackCustomEvent(name, parameters);
            }

            // Written to PlayerPrefs on every event as well as on pause and quit, so the stored
            // time stays current even if the app is killed without a pause.
            _lastEventTrackTimer = DateTimeUtils.GetCurrentTime();
            PlayerPrefs.SetInt("lastTrackTime", _lastEventTrackTimer);
                    
            Action<string, Dictionary<string, object>> onTrackedEvent = OnTrackedEvent;
            onTrackedEvent?.Invoke(name, parameters);
        }
        
        /// <summary>
        /// Writes an event and its non-null parameters to the Unity log; nothing is sent to any
        /// sink.
        /// </summary>
        public static void LogEvent(string eventName, Dictionary<string, object> parameters)
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            Debug.Log(string.Format("EVENT '{0}' PARAMS:", eventName));
            
            string str = string.Empty;
            foreach (KeyValuePair<string, object> p in parameters)
            {
                if (p.Value != null)
                {
                    str += string.Format("{0} : {1}; {2}", p.Key, p.Value.ToString(), Environment.NewLine);
                }
            }
            
            Debug.Log(str);
        }
        
        /// <summary>
        /// Tracks the first two starts of an install with one pref: 0 means no start yet, any other
        /// positive value is the first start time, and -1 means the check is done. The second start
        /// compares times: install 1000 and now 50000 give 49000 &lt; 86400, so the event fires.
        /// </summary>
        private void ProcessStartGameSession()
        {
            if (ResourceManager.GetGeneralSettings().IsBOAnalyticsDisabled)
            {
                return;
            }

            int installTime = PlayerPrefs.GetInt("rblast_install_time", 0);
            if (installTime == -1)
            {
                return;
            }

            // First start: only the time is recorded and saved.
            if (installTime == 0)
            {
                PlayerPrefs.SetInt("rblast_install_time", DateTimeUtils.GetCurrentTime());
                PlayerPrefs.Save();
                return;
            }

            // Marked done and saved before the comparison, so the event is raised at most once
            // even if a subscriber throws.
            PlayerPrefs.SetInt("rblast_install_time", -1);
            PlayerPrefs.Save();
            
            int diff = DateTimeUtils.GetCurrentTime() - installTime;
            if (diff < 86400) //24 hours
            {
                OnSecondSessionOnInstallDayEvent?.Invoke();
            }
        }

        /// <summary>
        /// Turns null or empty text into "none" so the parameter is always a non-empty string.
        /// </summary>
        private static string GetNoneIfEmpty(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                s = "none";
            }
            
            return s;
        }
    }
}
