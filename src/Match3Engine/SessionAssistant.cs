using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using EventManager = Match3Engine.Core.EventSystem.EventManager;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// The session of one level. StartSession sets up the level logic (moves, goals, mini-logics)
    /// on this object; a move (a tap on a group in SlotForChip) then matches, destroys, lets the
    /// field fall and refill, and the counters here (animate, matching, gravity of moving chips,
    /// ...) tell everyone when the field has settled. When a move has settled, the moves-changed
    /// and completed-move events run once and the goals are checked: the level logic decides win
    /// or loss. The level's task logics (the standard one and those of the running events) are
    /// registered for the session and say what the level's end opens.
    /// </summary>
    public class SessionAssistant : MonoSingleton<SessionAssistant>
    {
        public static int EventCount;
        public static int coinsSpent;
        public static GameObject fue;
        public static readonly List<GameObject> ObjectsToDestroyOnSessionStart = new List<GameObject>();

        public static Action OnSessionStart;
        public static Action OnNextSessionStart;
        public static Action OnNextSessionEnd;
        public static Action OnLogicInitialized;
        public static Action OnCompletedMove;
        public static Action OnMovesCountWasChanged;
        public static Action OnBoosterUsed;
        public static Action<int> OnLevelWasStartedFirstTime;
        public static Action<int> TutorWasCompleted;

        /// <summary>
        /// Seconds without a move before the hint shows.
        /// </summary>
        public const float HintDelay = 5f;

        /// <summary>
        /// PlayerPrefs key (with mode and level) set once a level has been started.
        /// </summary>
        public const string LevelStartedKey = "Match3LevelStarted_";

        /// <summary>
        /// Resources folder of the levels' tutorials (FUESettingsItem assets).
        /// </summary>
        public const string TutorialsPath = "Match3/FUE";

        public int animate;
        public int matching;
        public int processing;
        public int transporting;
        public int timerBomb;
        public int honey;
        public int changes;
        public int CannonBomb;
        public int CannonShotsCount;
        public int usedGoldValue;
        public int IapDepositsOnSessionStart;
        public int LevelFailsOnStart;
        public bool showHint = true;
        public bool IsTutorialTry;
        public Dictionary<int, bool> impuls = new Dictionary<int, bool>();
        public List<BoosterType> PurchasedBoosters = new List<BoosterType>();

        private static CollectLevelLogic _logic;
        private readonly List<Action> _nextMoveActions = new List<Action>();
        private readonly List<IMatch3TaskLogic> _taskLogics = new List<IMatch3TaskLogic>();
        private float _animateUntil;
        private float _lastHintTime;
        private int _movementId;
        private int _lastMoves;
        private bool _paused;
        private bool _moveInProgress;
        private bool _analyticsSent;
        private bool _hintAllowed = true;
        private bool _hintShown;
        private bool _logicStarted;

        public static SessionAssistant main { get { return Instance; } }

        public static CollectLevelLogic logic
        {
            get
            {
                if (!_logic && HasInstance)
                    _logic = Instance.GetComponent<CollectLevelLogic>();
                return _logic;
            }
        }

        public static int MovesCount
        {
            get { return logic ? logic.MovesCount : 0; }
            set
            {
                if (logic)
                    logic.MovesCount = value;
            }
        }

        public static bool IsPlaying
        {
            get { return HasInstance && logic && logic.IsPlaying && !logic.IsFinished && !Instance._paused; }
        }

        public bool isPlaying { get { return IsPlaying; } }

        public static bool IsFueActive { get { return fue != null; } }

        public int UnusedMovesCount { get { return logic && MovesCount != int.MaxValue ? Mathf.Max(0, MovesCount) : 0; } }

        /// <summary>
        /// Called before a level's field is built: clears what the previous level left (counters,
        /// pending actions, its logic's mini-logics and boosters, the objects marked to go when
        /// the next session starts).
        /// </summary>
        public static void Reset()
        {
            EventCount = 0;
            coinsSpent = 0;
            LevelAttemptsAnalyticsObject.Clear();
            // A new session is about to start: what the last level marked for it goes now, before
            // the new field is built.
            if (OnNextSessionStart != null)
            {
                OnNextSessionStart();
                OnNextSessionStart = null;
            }
            DestroyMarkedObjects();
            if (!HasInstance)
                return;
            var s = Instance;
            // The previous level's logic is stopped and its mini-logics and boosters go, so the
            // next Initialize starts from a clean object.
            if (s._logicStarted && logic)
            {
                logic.ResetAll();
                foreach (var task in logic.TaskList.ToArray())
                {
                    logic.RemoveTask(task);
                    task.Dispose();
                }
                foreach (var m in s.GetComponents<LevelMiniLogic>())
                    Destroy(m);
                foreach (var b in s.GetComponents<BoosterBase>())
                    Destroy(b);
            }
            s._logicStarted = false;
            // The HUD's goals, level and moves of the last level go with it.
            if (HUDController.HasInstance)
                HUDController.ResetToInitialState();
            s.animate = s.matching = s.processing = s.transporting = s.timerBomb = s.honey = 0;
            s.CannonBomb = s.CannonShotsCount = s.usedGoldValue = 0;
            s.impuls.Clear();
            s.PurchasedBoosters.Clear();
            s._nextMoveActions.Clear();
            s._paused = false;
            // The locks of the last level's stop (its loop's and the pause's) go with it.
            ControlAssistant.UnlockInput(true);
            s._moveInProgress = false;
            s._analyticsSent = false;
        }

        private static void DestroyMarkedObjects()
        {
            foreach (var go in ObjectsToDestroyOnSessionStart)
                if (go)
                    Destroy(go);
            ObjectsToDestroyOnSessionStart.Clear();
        }

        public void StartSession()
        {
            RegisterTaskLogics();
            var fd = FieldAssistant.main.fieldData;
            var l = logic;
            if (!l)
                l = _logic = gameObject.AddComponent<CollectLevelLogic>();
            l.Initialize(fd);
            _logicStarted = true;
            HUDController.SetLevelNum(LevelLoadController.CurrentLevel);
            // Leaving the level from here on costs a life (charged at the next start if the game
            // is left mid-play).
            if (StorageController.HasInstance)
                StorageController.Instance.Match3LevelStarted(true);
            StartTutorial();
            _lastMoves = MovesCount;
            _lastHintTime = Time.time;
            _paused = false;
            if (OnLogicInitialized != null)
                OnLogicInitialized();
            if (OnSessionStart != null)
                OnSessionStart();
            if (AnalyticsController.HasInstance)
                AnalyticsController.Instance.TrackLevelStart(GameController.Instance.GetMatch3Level());
            LevelAttemptsAnalyticsObject.AddTasks();
            if (RanchoBlastAnalyticsController.HasInstance)
                RanchoBlastAnalyticsController.Instance.TrackLevelSetup();
            IsTutorialTry = false;
            string startedKey = LevelStartedKey + LevelLoadController.Match2Type + "_" + LevelLoadController.CurrentLevel;
            if (PlayerPrefs.GetInt(startedKey, 0) == 0)
            {
                PlayerPrefs.SetInt(startedKey, 1);
                if (OnLevelWasStartedFirstTime != null)
                    OnLevelWasStartedFirstTime(LevelLoadController.CurrentLevel);
            }
        }

        /// <summary>
        /// The level's tutorial: the first tutorial item under Resources/Match3/FUE with a step for
        /// this level runs its mechanic on an object of the session (which the level's finish
        /// removes); FUEController skips one already done unless it repeats.
        /// </summary>
        private void StartTutorial()
        {
            var type = LevelLoadController.Match2Type;
            var key = LevelLoadController.LevelKey ?? string.Empty;
            var level = LevelLoadController.CurrentLevel;
            var abGroup = LevelLoadController.CurrentABGroupId ?? string.Empty;
            if (fue != null)
                Destroy(fue);
            foreach (var item in Resources.LoadAll<FUE.FUESettingsItem>(TutorialsPath))
            {
                if (!item.steps.Exists(x => x.condition.IsEqual(type, key, level) && x.condition.abGroup == abGroup))
                    continue;
                fue = new GameObject("FUE");
                fue.transform.SetParent(transform);
                fue.AddComponent<FUEController>().StartTutor(item.key, item.GetMechanic(level, type, key, abGroup), item.shouldRepeat);
                return;
            }
        }

        /// <summary>
        /// The standard logic and the running events' logics, in order of priority, replace those
        /// of the previous session.
        /// </summary>
        private void RegisterTaskLogics()
        {
            QuitTaskLogics();
            _taskLogics.Add(new StandardTaskLogic());
            if (GameController.HasInstance && GameController.Instance.EventController != null)
                _taskLogics.AddRange(GameController.Instance.EventController.GetMatch3TaskLogics());
            _taskLogics.Sort();
            EventManager.AddHandlers(_taskLogics);
            foreach (var t in _taskLogics)
                t.StartLevel();
        }

        private void QuitTaskLogics()
        {
            foreach (var t in _taskLogics)
                t.QuitLevel();
            EventManager.RemoveHandlers(_taskLogics);
            _taskLogics.Clear();
        }

        protected override void OnDestroy()
        {
            QuitTaskLogics();
            base.OnDestroy();
        }

        public void PauseSession()
        {
            _paused = true;
            ControlAssistant.LockInput();
        }

        /// <summary>
        /// Play goes on after a stop (moves or time bought in a fail window): the level's loop
        /// watches the moves or time again, the field and HUD come back and the stop's input locks
        /// (the loop's and the pause's) go.
        /// </summary>
        public void ContinueSession()
        {
            _paused = false;
            ControlAssistant.UnlockInput(true);
            if (logic)
                logic.SoftRestart();
            HUDController.ShowField();
            RestartHint();
        }

        public void EndSession()
        {
            _paused = true;
            if (IsTutorialTry && logic && logic.IsComplete && TutorWasCompleted != null)
                TutorWasCompleted(LevelLoadController.CurrentLevel);
            TrySendAnalytics();
            if (OnNextSessionEnd != null)
            {
                OnNextSessionEnd();
                OnNextSessionEnd = null;
            }
        }

        /// <summary>
        /// Hands the level's attempt (goals, moves, boosters, the result) to the game's analytics,
        /// once a session; the level's own end events are sent where it is won or given up.
        /// </summary>
        public void TrySendAnalytics()
        {
            if (_analyticsSent || !logic)
                return;
            _analyticsSent = true;
            if (RanchoBlastAnalyticsController.HasInstance)
            {
                RanchoBlastAnalyticsController.Instance.TrackLevelAttempts();
                RanchoBlastAnalyticsController.Instance.TrackNativeLevelAttempts();
            }
        }

        public void TrackPurchasedBooster(BoosterType type, int count)
        {
            for (int i = 0; i < count; i++)
                PurchasedBoosters.Add(type);
        }

        public static void BoosterUsed()
        {
            if (OnBoosterUsed != null)
                OnBoosterUsed();
        }

        public void SelectBoosterChip(IBoostApplierChip chip)
        {
            if (logic)
                logic.SelectBooster(chip.GetConnectedBooster(), chip);
        }

        public void AddNextMoveAction(Action action)
        {
            _nextMoveActions.Add(action);
        }

        public void After(float seconds, Action action)
        {
            StartCoroutine(AfterRoutine(seconds, action));
        }

        private IEnumerator AfterRoutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        /// <summary>
        /// Keeps the field counted as animating for the given seconds from now.
        /// </summary>
        public static void AnimateForSeconds(float seconds)
        {
            if (HasInstance)
                Instance._animateUntil = Mathf.Max(Instance._animateUntil, Time.time + seconds);
        }

        public int GetMovementID()
        {
            return ++_movementId;
        }

        /// <summary>
        /// Starts the wait for the hint again; with showHintAfter false, hints stay off until the
        /// next restart that allows them.
        /// </summary>
        public void RestartHint(bool showHintAfter = true)
        {
            _lastHintTime = Time.time;
            _hintAllowed = showHintAfter;
            if (_hintShown)
                ShowBombHints(false);
        }

        /// <summary>
        /// The hint after a pause: bombs that touch other bombs show that they would blast
        /// together.
        /// </summary>
        private void ShowBombHints(bool show)
        {
            _hintShown = show;
            if (!FieldAssistant.main)
                return;
            foreach (var bomb in FieldAssistant.main.allBombs)
            {
                var chip = bomb ? bomb.GetChip() : null;
                if (chip)
                    bomb.comboHintShow = show && chip.parentSlot && chip.parentSlot.slot.FindWayForPowerup(Chip.PowerupType.Bomb) != null;
            }
        }

        private static bool AnyChipMoving()
        {
            return FieldAssistant.main && FieldAssistant.main.allChips.Any(c => c && c.IsMoving);
        }

        private static bool AnyChipMatching()
        {
            return FieldAssistant.main && FieldAssistant.main.allChips.Any(c => c && (c.destroing || (c.ChipBehaviour && c.ChipBehaviour.matching)));
        }

        private bool Busy()
        {
            return animate > 0 || matching > 0 || processing > 0 || transporting > 0 || Time.time < _animateUntil;
        }

        /// <summary>
        /// Gravity runs unless the session is paused or chips are being moved by a transporter.
        /// </summary>
        public bool CanIGravity()
        {
            return !_paused && transporting == 0;
        }

        /// <summary>
        /// New chips are made only once every match of the move has ended.
        /// </summary>
        public bool CanIGravity2()
        {
            return CanIGravity() && matching == 0 && !AnyChipMatching();
        }

        /// <summary>
        /// The field is still: nothing animates, matches, moves or waits to be refilled.
        /// </summary>
        public bool CanIWait()
        {
            if (Busy() || AnyChipMoving() || AnyChipMatching())
                return false;
            return FieldAssistant.main == null || !FieldAssistant.main.allSlotGenerators.Any(g => g && !g.slot.GetChip() && !g.slot.GetBlock() && !g.slot.GetHoney());
        }

        public bool CanIMatch()
        {
            return IsPlaying && !ControlAssistant.IsInputLocked && CanIWait();
        }

        public bool CanIBlast()
        {
            return CanIMatch();
        }

        /// <summary>
        /// A tap may start a move while earlier chips still fall, but not during matches,
        /// animations or with input locked.
        /// </summary>
        public bool CanIBlast2()
        {
            return IsPlaying && !ControlAssistant.IsInputLocked && !Busy() && !AnyChipMatching();
        }

        public bool CanIFinish()
        {
            return CanIWait() && timerBomb == 0 && CannonBomb == 0;
        }

        /// <summary>
        /// Whether a booster or level event may put something else in this slot's place.
        /// </summary>
        public static bool CanReplaceChip(Slot slot, bool simple, bool withoutTransporters, bool withLocked = false)
        {
            if (!slot || slot.GetBlock() || slot.GetHoney() || slot.GetBlister() || slot.GetBigToyPart() || slot.GetBeehivePart())
                return false;
            if (!withLocked && slot.GetLock())
                return false;
            if (withoutTransporters && slot.GetTransporter())
                return false;
            var chip = slot.GetChip();
            if (!chip || chip.destroing || chip.lockReplace || chip.powerup != Chip.PowerupType.Empty)
                return false;
            return !simple || Utils.IsStandardTile(chip.id);
        }

        /// <summary>
        /// After every frame: when a move has settled, the queued next-move actions run, the
        /// move events fire and the goals are checked.
        /// </summary>
        private void LateUpdate()
        {
            if (!logic || !logic.IsPlaying)
                return;
            if (FUEController.fueInProgress != null)
                IsTutorialTry = true;
            int moves = MovesCount;
            if (moves != _lastMoves)
            {
                _lastMoves = moves;
                _moveInProgress = true;
                if (OnMovesCountWasChanged != null)
                    OnMovesCountWasChanged();
            }
            if (!CanIWait())
                return;
            if (_moveInProgress)
            {
                _moveInProgress = false;
                var actions = _nextMoveActions.ToList();
                _nextMoveActions.Clear();
                foreach (var a in actions)
                    a();
                if (OnCompletedMove != null)
                    OnCompletedMove();
                logic.CheckComplete();
            }
            if (showHint && _hintAllowed && !_hintShown && Time.time - _lastHintTime > HintDelay)
                ShowBombHints(true);
        }
    }
}
