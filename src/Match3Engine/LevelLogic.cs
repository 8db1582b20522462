/*
 * Runs one match-3 level session on its GameObject. Initialize reads the current level balance to
 * set the move or time limit and the rewards, attaches one mini-logic component per configured
 * goal plus booster components, and starts either the move-watching or the countdown coroutine.
 * That coroutine waits for the first move, then for moves or time to run out, locks input and,
 * unless the level is complete, runs fail routines supplied by IMatch3TaskLogic listeners.
 * Completion through CheckComplete or SetComplete runs FinishLevelRoutine, which turns leftover
 * moves or time into bombs, detonates them, adds coins and hands rewards to listeners. Booster
 * selection is kept locally and mirrored into GameController when it exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Match3Engine.Analyzing;
using UnityEngine;
using ChipType = Match3Engine.Constants.ChipType;
using Assets.Scripts.Core;
using Assets.Scripts.Utilities;
using EventBus;
using Match3Engine.Core.EventSystem;
using EventManager = Match3Engine.Core.EventSystem.EventManager;
using UnityEngine.Events;

namespace Match3Engine
{
    public class LevelLogic : MonoBehaviour
    {
        /// <summary>
        /// Starts true; Initialize sets it true again and ResetAll sets it false.
        /// </summary>
        protected bool _playing = true;
        protected int _score;
        protected int _energy;
        protected float _timeLeft;
        protected int _movesCount;
        protected int _eventsCount;
        protected int _failsCount;
        protected int _additionalMovesPurchases;
        protected bool _complete;
        protected bool _failed;
        protected bool _failedFromTimerBomb;
        protected bool _finished;
        protected bool _timerSession;
        protected bool _spendingEnergy;
        /// <summary>
        /// Cap for _energy in AddCannonEnergy; the energy bar shows _energy divided by this value.
        /// Initialize restores 9 whenever it is zero, so the bar division never uses zero after
        /// Initialize.
        /// </summary>
        protected int _maxEnergyForRainbow = 9;
        /// <summary>
        /// Overwritten in FinishLevelRoutine with the Coins reward count, so this starting value is
        /// not what the player gets.
        /// </summary>
        protected int _rewardForLevelComplete = 50;
        /// <summary>
        /// Chip acting as a booster source; set by SelectBooster and dropped after a successful
        /// ApplyChipBooster or in ClearSelectedBoosters.
        /// </summary>
        private IBoostApplierChip _selectedBoosterSourceChip;
        /// <summary>
        /// Filled by Initialize. When the balance has its own reward list, this field holds that
        /// same list object, so count changes made here are seen through the balance as well.
        /// </summary>
        protected List<Match3Level.LevelReward> _rewards = new List<Match3Level.LevelReward>();

        private BoosterType _selectedBoosterType;

        /// <summary>
        /// Locally selected booster types; SelectBooster checks Contains first, so each type
        /// appears at most once.
        /// </summary>
        private List<BoosterType> _selectedBoosters = new List<BoosterType>();
        /// <summary>
        /// Boosters placed on the field before play, by the prelevel routine and buff spawns;
        /// ResetAll clears it.
        /// </summary>
        private List<BoosterType> _prelevelBoosters = new List<BoosterType>();
        /// <summary>
        /// Boosters applied successfully through ApplyBoost, Beehive excluded.
        /// </summary>
        private List<BoosterType> _purchasableBoostersUsed = new List<BoosterType>();

        /// <summary>
        /// Coin total for the finish screen: FinishLevelRoutine seeds it with the base Coins
        /// reward, each coin flown from a bomb after completion adds one, and the MainLevels buff
        /// multiplies it.
        /// </summary>
        protected int _collectedCoinsCount;
        /// <summary>
        /// Handles of the running move or countdown coroutine, kept so SoftRestart,
        /// FinishLevelRoutine and the timer-bomb fail can stop it.
        /// </summary>
        protected Coroutine _mainRoutineRef;
        protected Coroutine _timerRoutineRef;
        /// <summary>
        /// Built by InitMinilogics; it stays null until Initialize runs, and OnDestroy, ResetAll
        /// and IsAllMiniLogicsComplete all iterate it.
        /// </summary>
        protected List<LevelMiniLogic> miniLogics;

        /// <summary>
        /// Move count at session start; the routines treat any change from it as the first move.
        /// Timer sessions use int.MaxValue.
        /// </summary>
        protected int _startMovesCount;
        /// <summary>
        /// MovesCount value for the current explosion chain; bombs reported while MovesCount still
        /// equals it belong to the same chain.
        /// </summary>
        private int _lastExplChainMovesCount;
        /// <summary>
        /// Sum of the chain's bomb positions, divided by the chain length when the chain ends to
        /// place the popup at their average.
        /// </summary>
        private Vector3 _explosionChainPos;
        private int _explosionChainLength;

        /// <summary>
        /// When set, FinishLevelRoutine stops right after analytics, the event counter and tutorial
        /// cleanup, before any input lock or reward work.
        /// </summary>
        internal bool __debugMode;

        /// <summary>
        /// Setting the value also pushes it to the HUD; code that must skip the HUD update writes
        /// _timeLeft directly.
        /// </summary>
        public virtual float TimeLeft
        {
            get { return _timeLeft; }
            set
            {
                _timeLeft = value;
                HUDController.SetTimeLeft(_timeLeft);
            }
        }

        /// <summary>
        /// Setting the value also pushes it to the HUD; Initialize writes _movesCount first and
        /// then assigns through here so the HUD matches.
        /// </summary>
        public virtual int MovesCount
        {
            get { return _movesCount; }
            set
            {
                _movesCount = value;
                HUDController.SetMovesCount(_movesCount);
            }
        }

        public virtual int EventCount
        {
            get { return _eventsCount; }
            set { _eventsCount = value; }
        }
        /// <summary>
        /// Multiplier for the coin total and base reward in FinishLevelRoutine when the MainLevels
        /// buff is active.
        /// </summary>
        public int CoinsMult { get { return 2; } }
        /// <summary>
        /// Grows by one each time moves or time run out without completion and on each timer-bomb
        /// fail.
        /// </summary>
        public int FailsCount
        {
            get { return _failsCount; }
        }
        public virtual bool IsPlaying
        {
            get { return _playing; }
        }
        public virtual bool IsComplete
        {
            get { return _complete; }
        }
        public virtual bool IsFailed
        {
            get
            {
                return _failed;
            }
        }
        public virtual bool IsFinished
        {
            get { return _finished; }
        }
        /// <summary>
        /// Set after every mini logic has run FinishLogic at the end of FinishLevelRoutine;
        /// ResetAll clears it.
        /// </summary>
        public bool AllLogicsFinished { get; private set; }
        /// <summary>
        /// Captured from GameController just before the level is marked complete there.
        /// </summary>
        public int LosingStreakBeforeLvlComplete { get; private set; }

        /// <summary>
        /// Set once by ProcessFirstMove; both countdown routines wait on it before counting down.
        /// </summary>
        public bool IsFirstMoveMaked { get; private set; }
        public event UnityAction OnFirstMoveMaked;

        /// <summary>
        /// Time.time at the first move, used for analytics play time; it stays zero until a first
        /// move is made.
        /// </summary>
        public float AnalyticsStartTime { get; private set; }

        public bool IsFailedFromTimerBomb { get { return _failedFromTimerBomb; } }
        public int AdditionalMovesPurchases { get { return _additionalMovesPurchases; } }
        public List<BoosterType> PurchasableBoostersUsed { get { return _purchasableBoostersUsed; } }
        public int CollectedCoinsCount { get { return _collectedCoinsCount; } }

        public List<BoosterType> PrelevelBoosters
        {
            get { return _prelevelBoosters; }
        }

        public IBoostApplierChip SelectedBoosterSourceChip { get { return _selectedBoosterSourceChip; } }

        /// <summary>
        /// Sends nothing in Safe mode or without an analytics instance. It runs at the start of
        /// FinishLevelRoutine, before leftover moves are converted, so MovesCount is the number of
        /// moves left; it is reported only while no fail has happened, otherwise 0. Example: 7
        /// moves left and 0 fails reports 7, the same after one extra-moves continue reports 0.
        /// Play time is truncated, so 93.8 seconds since the first move reports 93.
        /// </summary>
        public void TrackLevelCompleted()
        {
            if (LevelLoadController.Match2Type == Match2Type.Safe)
                return;

            if (AnalyticsController.HasInstance)
            {
                int lvlNum = GameController.Instance.GetMatch3Level();
                int movesUsed = _failsCount == 0 ? MovesCount : 0;
                float playTime = Time.time - AnalyticsStartTime;

                AnalyticsController.Instance.TrackLevelCompleted(lvlNum, movesUsed, (int)playTime);
            }
        }

        /// <summary>
        /// Same guards and play-time truncation as TrackLevelCompleted, without a move figure.
        /// </summary>
        public void TrackLevelFailed()
        {
            if (LevelLoadController.Match2Type == Match2Type.Safe)
                return;

            if (AnalyticsController.HasInstance)
            {
                int lvlNum = GameController.Instance.GetMatch3Level();
                float playTime = Time.time - AnalyticsStartTime;

                AnalyticsController.Instance.TrackLevelFailed(lvlNum, (int)playTime);
            }
        }

        /// <summary>
        /// Removes the mini-logic components that InitMinilogics added to this GameObject.
        /// </summary>
        void OnDestroy()
        {
            foreach (var logic in miniLogics)
            {
                Destroy(logic);
            }
        }

        /// <summary>
        /// Builds the reward list from the balance. Example: levelReward 30 with a list holding
        /// Coins 20 makes that entry 50; an empty list gives Coins 30 plus Stars 1; no balance at
        /// all gives Coins 50 and leaves the move and time limits unchanged. The order matters:
        /// mini logics and boosters are created before the countdown coroutine starts.
        /// </summary>
        public virtual void Initialize(Match3Level.FieldData fd)
        {
            var lb = LevelLoadController.currLevelBalance;
            // A retry initializes the same logic again; its rewards start afresh.
            _rewards = new List<Match3Level.LevelReward>();
            if (lb != null)
            {
                _movesCount = lb.movesLimit;
                _timeLeft = lb.timeLimit;
                if (_maxEnergyForRainbow == 0) _maxEnergyForRainbow = 9;
                if (lb.levelRewards.Count > 0)
                {
                    _rewards = lb.levelRewards;

                    var coins = lb.levelRewards.Find(x => x.type == SoftCurrencyType.Coins);
                    if (coins != null)
                    {
                        coins.count = coins.count + lb.levelReward;
                    }
                    else
                    {
                        _rewards.Add(new Match3Level.LevelReward
                        {
                            type = SoftCurrencyType.Coins,
                            count = lb.levelReward
                        });
                    }
                }
                else
                {
                    _rewards.Add(new Match3Level.LevelReward
                    {
                        type = SoftCurrencyType.Coins,
                        count = lb.levelReward
                    });

                    _rewards.Add(new Match3Level.LevelReward
                    {
                        type = SoftCurrencyType.Stars,
                        count = 1
                    });
                }
            }
            else
            {
                _maxEnergyForRainbow = 9;
                _rewards.Add(new Match3Level.LevelReward
                {
                    type = SoftCurrencyType.Coins,
                    count = 50,
                });
            }

            // A timer session needs a time limit and no move limit: time 60 with moves 0 counts
            // down, while time 60 with moves 20 plays on moves.
            _timerSession = _timeLeft > 0 && !(_movesCount > 0);
            _eventsCount++;
            _playing = true;

            InitMinilogics(fd);
            InitBoosters();

            if (_timerSession)
            {
                TimeLeft = _timeLeft;
                // int.MaxValue means a timer session never runs out of moves; the first-move check
                // in TimerRoutine still compares against this value.
                MovesCount = _startMovesCount = int.MaxValue;
                _timerRoutineRef = StartCoroutine(TimerRoutine());
            }
            else
            {
                MovesCount = _startMovesCount = _movesCount;
                _mainRoutineRef = StartCoroutine(MainRoutine());
            }

            HUDController.SetTimeLimitMode(_timerSession);
        }

        /// <summary>
        /// Checks the field data for each goal and adds one mini logic component per goal present,
        /// each initialized with the field data and, for multi-variant goals, the chip type it
        /// tracks. The Analyzer is always appended last.
        /// </summary>
        void InitMinilogics(Match3Level.FieldData fd)
        {
            miniLogics = new List<LevelMiniLogic>();

            bool hasHoney = false;
            // Stops at the first cell with coral above zero; hasHoney is overwritten per cell, so
            // only that stopping value decides whether honey logic is added.
            foreach (Match3Level.LineData line in fd.lines)
            {
                foreach (Match3Level.CellData cell in line.cells)
                {
                    hasHoney = cell.coral > 0;
                    if (hasHoney)
                        break;
                }
                if (hasHoney)
                    break;
            }
            if (hasHoney)
            {
                HoneyMiniLogic HoneyLogic = gameObject.AddComponent<HoneyMiniLogic>();
                HoneyLogic.Initialize(fd);
                miniLogics.Add(HoneyLogic);
            }

            if (fd.collectToy1 != null)
            {
                ToyMiniLogic ToyLogic = gameObject.AddComponent<ToyMiniLogic>();
                ToyLogic.Initialize(fd, ChipType.Toy_1);
                miniLogics.Add(ToyLogic);
            }
            if (fd.collectToy2 != null)
            {
                ToyMiniLogic ToyLogic = gameObject.AddComponent<ToyMiniLogic>();
                ToyLogic.Initialize(fd, ChipType.Toy_2);
                miniLogics.Add(ToyLogic);
            }
            if (fd.collectToy3 != null)
            {
                ToyMiniLogic ToyLogic = gameObject.AddComponent<ToyMiniLogic>();
                ToyLogic.Initialize(fd, ChipType.Toy_3);
                miniLogics.Add(ToyLogic);
            }
            if (fd.collectToy4 != null)
            {
                ToyMiniLogic ToyLogic = gameObject.AddComponent<ToyMiniLogic>();
                ToyLogic.Initialize(fd, ChipType.Toy_4);
                miniLogics.Add(ToyLogic);
            }
            if (fd.collectToy5 != null)
            {
                ToyMiniLogic ToyLogic = gameObject.AddComponent<ToyMiniLogic>();
                ToyLogic.Initialize(fd, ChipType.Toy_5);
                miniLogics.Add(ToyLogic);
            }
            if (fd.collectToy6 != null)
            {
                ToyMiniLogic ToyLogic = gameObject.AddComponent<ToyMiniLogic>();
                ToyLogic.Initialize(fd, ChipType.Toy_6);
                miniLogics.Add(ToyLogic);
            }

            if (fd.collectSlice1 != null)
            {
                SlicesMiniLogic SlicesLogic = gameObject.AddComponent<SlicesMiniLogic>();
                SlicesLogic.Initialize(fd, ChipType.Slice_1);
                miniLogics.Add(SlicesLogic);
            }
            if (fd.collectSlice2 != null)
            {
                SlicesMiniLogic SlicesLogic = gameObject.AddComponent<SlicesMiniLogic>();
                SlicesLogic.Initialize(fd, ChipType.Slice_2);
                miniLogics.Add(SlicesLogic);
            }
            if (fd.collectSlice3 != null)
            {
                SlicesMiniLogic SlicesLogic = gameObject.AddComponent<SlicesMiniLogic>();
                SlicesLogic.Initialize(fd, ChipType.Slice_3);
                miniLogics.Add(SlicesLogic);
            }
            if (fd.collectSlice4 != null)
            {
                SlicesMiniLogic SlicesLogic = gameObject.AddComponent<SlicesMiniLogic>();
                SlicesLogic.Initialize(fd, ChipType.Slice_4);
                miniLogics.Add(SlicesLogic);
            }

            if (fd.collectSkyLantern0 != null)
            {
                SkyLanternsMiniLogic SkyLogic = gameObject.AddComponent<SkyLanternsMiniLogic>();
                SkyLogic.Initialize(fd, ChipType.SkyLanterns_0);
                miniLogics.Add(SkyLogic);
            }
            if (fd.collectSkyLantern1 != null)
            {
                SkyLanternsMiniLogic SkyLogic = gameObject.AddComponent<SkyLanternsMiniLogic>();
                SkyLogic.Initialize(fd, ChipType.SkyLanterns_1);
                miniLogics.Add(SkyLogic);
            }
            if (fd.collectSkyLantern2 != null)
            {
                SkyLanternsMiniLogic SkyLogic = gameObject.AddComponent<SkyLanternsMiniLogic>();
                SkyLogic.Initialize(fd, ChipType.SkyLanterns_2);
                miniLogics.Add(SkyLogic);
            }
            if (fd.collectSkyLantern3 != null)
            {
                SkyLanternsMiniLogic SkyLogic = gameObject.AddComponent<SkyLanternsMiniLogic>();
                SkyLogic.Initialize(fd, ChipType.SkyLanterns_3);
                miniLogics.Add(SkyLogic);
            }
            if (fd.collectSkyLantern4 != null)
            {
                SkyLanternsMiniLogic SkyLogic = gameObject.AddComponent<SkyLanternsMiniLogic>();
                SkyLogic.Initialize(fd, ChipType.SkyLanterns_4);
                miniLogics.Add(SkyLogic);
            }
            if (fd.collectSkyLantern5 != null)
            {
                SkyLanternsMiniLogic SkyLogic = gameObject.AddComponent<SkyLanternsMiniLogic>();
                SkyLogic.Initialize(fd, ChipType.SkyLanterns_5);
                miniLogics.Add(SkyLogic);
            }
            if (fd.collectSkyLanternAll != null)
            {
                SkyLanternsMiniLogic SkyLogic = gameObject.AddComponent<SkyLanternsMiniLogic>();
                SkyLogic.Initialize(fd, ChipType.SkyLanterns_All);
                miniLogics.Add(SkyLogic);
            }

            if (fd.trashChips != null)
            {
                NutsMiniLogic NutLogic = gameObject.AddComponent<NutsMiniLogic>();
                NutLogic.Initialize(fd);
                miniLogics.Add(NutLogic);
            }

            if (fd.timerBombs != null)
            {
                TimerBombsMiniLogic TBombLogic = gameObject.AddComponent<TimerBombsMiniLogic>();
                TBombLogic.Initialize(fd);
                miniLogics.Add(TBombLogic);
            }

            // Unlike the other goals, treasures also need a non-empty array.
            if (fd.treasures != null && fd.treasures.Length > 0)
            {
                HiddenElemMiniLogic HEMLogic = gameObject.AddComponent<HiddenElemMiniLogic>();
                HEMLogic.Initialize(fd);
                miniLogics.Add(HEMLogic);
            }
            if (fd.jellyfishOptions != null)
            {
                LizardMiniLogic lizardLogic = gameObject.AddComponent<LizardMiniLogic>();
                lizardLogic.Initialize(fd);
                miniLogics.Add(lizardLogic);
            }

            if (fd.helpBonusChips != null)
            {
                FireworkMiniLogic fireworksLogic = gameObject.AddComponent<FireworkMiniLogic>();
                fireworksLogic.Initialize(fd);
                miniLogics.Add(fireworksLogic);
            }

            // Tournament logic is added only when a GameController exists and reports tournaments
            // active.
            if (GameController.HasInstance && GameController.Instance.TournamentsActive)
            {
                TournamentMiniLogic tournamentLogic = gameObject.AddComponent<TournamentMiniLogic>();
                tournamentLogic.Initialize(fd);
                miniLogics.Add(tournamentLogic);
            }

            var analyzer = gameObject.AddComponent<Analyzer>();
            miniLogics.Add(analyzer);
        }

        /// <summary>
        /// Adds a booster component for each type GameController reports unlocked, then starts the
        /// prelevel spawn routine, which reads booster counts from GameController. Without
        /// GameController all six components are added and no prelevel spawns happen. ApplyBoost
        /// later looks these components up with GetComponent, so a locked type has no component to
        /// apply.
        /// </summary>
        void InitBoosters()
        {
            if (GameController.HasInstance)
            {
                if (!GameController.Instance.IsBoosterLocked(BoosterType.Lasso))
                    gameObject.AddComponent<BoosterLasso>();
                if (!GameController.Instance.IsBoosterLocked(BoosterType.MowingMachine))
                    gameObject.AddComponent<BoosterMowingMachine>();
                if (!GameController.Instance.IsBoosterLocked(BoosterType.Bull))
                    gameObject.AddComponent<BoosterBull>();
                if (!GameController.Instance.IsBoosterLocked(BoosterType.Mole))
                    gameObject.AddComponent<BoosterMole>();
                if (!GameController.Instance.IsBoosterLocked(BoosterType.Mill))
                    gameObject.AddComponent<BoosterMill>();
                if (!GameController.Instance.IsBoosterLocked(BoosterType.Beehive))
                    gameObject.AddComponent<BoosterBeehive>();

                StartCoroutine(ApplyPrelevelPowerupsRoutine());
            }
            else
            {
                gameObject.AddComponent<BoosterLasso>();
                gameObject.AddComponent<BoosterMowingMachine>();
                gameObject.AddComponent<BoosterBull>();
                gameObject.AddComponent<BoosterMole>();
                gameObject.AddComponent<BoosterMill>();
                gameObject.AddComponent<BoosterBeehive>();
            }

            HUDController.ResetBoosterButtons();
            HUDController.ShowBoosterButtonPanel();
        }

        /// <summary>
        /// Returns the first mini logic of type T, or null when none was created for this level.
        /// </summary>
        public T GetMiniLogic<T>() where T : LevelMiniLogic
        {
            return miniLogics.Find(x => x is T) as T;
        }

        /// <summary>
        /// StopAllCoroutines also ends prelevel spawns, chain watchers and any finish routine
        /// started by this component. Mini logics are reset in place rather than recreated, and the
        /// reward list is left for Initialize to rebuild.
        /// </summary>
        public virtual void ResetAll()
        {
            StopAllCoroutines();

            _score = 0;
            _timeLeft = 0;
            _movesCount = 0;
            _eventsCount = 0;
            _failsCount = 0;
            _energy = 0;
            _additionalMovesPurchases = 0;

            _purchasableBoostersUsed.Clear();
            _prelevelBoosters.Clear();

            _playing = false;
            _complete = false;
            _failed = false;
            _failedFromTimerBomb = false;
            _finished = false;

            SlotGenerator.ResetEvents();

            foreach (var logic in miniLogics)
            {
                logic.ResetAll();
            }

            AllLogicsFinished = false;
        }

        /// <summary>
        /// Returns true for an empty list, since no mini logic reports incomplete.
        /// </summary>
        protected bool IsAllMiniLogicsComplete()
        {
            foreach (var logic in miniLogics)
            {
                if (!logic.IsComplete)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Starts finishing only once; FinishLevelRoutine also checks _finished itself.
        /// </summary>
        public void CheckComplete()
        {
            if (IsComplete && !IsFinished)
            {
                StartCoroutine(FinishLevelRoutine());
            }
        }

        /// <summary>
        /// Runs at most once per session: it records the analytics start time, fires
        /// OnFirstMoveMaked, then drops all handlers, so subscribers added afterwards are never
        /// called. The countdown routines call it, and ApplyBoost passes it to boosters as a
        /// callback.
        /// </summary>
        protected void ProcessFirstMove()
        {
            if (IsFirstMoveMaked)
                return;

            IsFirstMoveMaked = true;

            AnalyticsStartTime = Time.time;
            if (OnFirstMoveMaked != null)
                OnFirstMoveMaked();
            OnFirstMoveMaked = null;
        }

        /// <summary>
        /// The base class collects nothing and reports false.
        /// </summary>
        public virtual bool Collect(CollectItemData data)
        {
            return false;
        }

        /// <summary>
        /// After completion, each reported chip flies one coin to the collect panel unless in Safe
        /// mode. Before completion, only BombBase chips count: each feeds the explosion-chain
        /// tracking, and when energy is positive the bomb's own Energy value sets how many effects
        /// fly, while the energy argument is the amount added to the bar.
        /// </summary>
        public virtual void CollectEnergy(int energy, ChipBehaviour chipBeh = null)
        {
            if (IsComplete)
            {
                if (LevelLoadController.Match2Type != Match2Type.Safe)
                    CollectCoinsFromBombs(chipBeh.transform, 1);
            }
            else
            {
                if (chipBeh is BombBase)
                {
                    CheckForExplosionChain(chipBeh as BombBase);

                    int type = (chipBeh as BombBase).Energy;
                    if (energy > 0)
                        StartCoroutine(CollectEnergyFromBombs(chipBeh.transform, type, energy));
                }
            }
        }

        /// <summary>
        /// A bomb reported under a new MovesCount starts a chain of length 1; further bombs under
        /// the same count add their positions. The watcher coroutine starts only when the length
        /// reaches exactly 2, so each chain gets one watcher. Example: three bombs in one move give
        /// lengths 1, 2, 3 and one watcher.
        /// </summary>
        private void CheckForExplosionChain(BombBase bomb)
        {
            if (MovesCount != _lastExplChainMovesCount)
            {
                _lastExplChainMovesCount = MovesCount;
                _explosionChainLength = 1;
                _explosionChainPos = bomb.transform.position;
            }
            else
            {
                _explosionChainPos += bomb.transform.position;
                _explosionChainLength++;

                if (_explosionChainLength == 2)
                    StartCoroutine(ExplosionChainRoutine(MovesCount));
            }
        }

        /// <summary>
        /// Polls every 0.055 seconds. Growth of the chain while MovesCount is unchanged takes the
        /// newer sum and length and resets the idle counter; four polls in a row without growth,
        /// about 0.22 seconds, end the wait. Example: bombs at x 0, 2 and 4 sum to 6, divided by 3
        /// gives x 2 and length 3; a chain of 7 shows length 5 because of the clamp.
        /// </summary>
        IEnumerator ExplosionChainRoutine(int movesCount)
        {
            int chainPrevLength = _explosionChainLength;
            Vector3 explosionPos = _explosionChainPos;
            int checks = 0;

            while (true)
            {
                yield return new WaitForSeconds(0.055f);

                if (chainPrevLength < _explosionChainLength && MovesCount == movesCount)
                {
                    explosionPos = _explosionChainPos;
                    chainPrevLength = _explosionChainLength;
                    checks = 0;
                }
                else if (++checks > 3)
                {
                    break;
                }
            }

            OnExplosionChainEnd(explosionPos / (float)chainPrevLength, Mathf.Clamp(chainPrevLength, 0, 5));
        }

        public void OnExplosionChainEnd(Vector3 pos, int length)
        {
            HUDController.ShowExplosionChainPopup(pos, length);
        }

        /// <summary>
        /// Refuses to apply the source chip onto its own slot. The source stays selected when the
        /// chip reports failure and is cleared only after success.
        /// </summary>
        public virtual bool ApplyChipBooster(Slot slot)
        {
            if (SelectedBoosterSourceChip == null)
                return false;

            Chip chip = slot.GetChip();
            if (chip != null && chip.ChipBehaviour == (ChipBehaviour)SelectedBoosterSourceChip)
                return false;

            bool res = SelectedBoosterSourceChip.ApplyBoostOnSlot(slot, true);
            if (!res)
                return false;

            _selectedBoosterSourceChip = null;
            return true;
        }

        /// <summary>
        /// A booster is used only if its type is in the local selected list and its component was
        /// added by InitBoosters; otherwise the method returns false. When the booster reports
        /// success, the type is recorded as a purchasable use, except Beehive, and its single-unit
        /// price is added to the session's used gold.
        /// </summary>
        public virtual bool ApplyBoost(BoosterType boost, Slot slot)
        {
            if (slot == null)
                return false;

            BoosterBase booster = null;

            if (boost == BoosterType.Beehive && IsBoosterSelected(boost))
            {
                booster = GetComponent<BoosterBeehive>();
            }
            else if (boost == BoosterType.Lasso && IsBoosterSelected(boost))
            {
                booster = GetComponent<BoosterLasso>();
            }
            else if (boost == BoosterType.MowingMachine && IsBoosterSelected(boost))
            {
                booster = GetComponent<BoosterMowingMachine>();
            }
            else if (boost == BoosterType.Bull && IsBoosterSelected(boost))
            {
                booster = GetComponent<BoosterBull>();
            }
            else if (boost == BoosterType.Mole && IsBoosterSelected(boost))
            {
                booster = GetComponent<BoosterMole>();
            }
            else if (boost == BoosterType.Mill && IsBoosterSelected(boost))
            {
                booster = GetComponent<BoosterMill>();
            }

            if (booster == null)
                return false;

            bool res = booster.ApplyBoost(slot, ProcessFirstMove);
            if (res)
            {
                if (boost != BoosterType.Beehive)
                    _purchasableBoostersUsed.Add(boost);

                if (GameController.Instance != null)
                    SessionAssistant.Instance.usedGoldValue += GameController.Instance.GetBoosterPriceForOne(boost);
            }
            return true;
        }

        /// <summary>
        /// An ExtraBundle places its bombs on the field, grants Lasso stock, extends timer bombs,
        /// then adds time or moves according to the session type. Play continues only if the new
        /// total is positive, and extra-moves purchases are counted only in move sessions. Example:
        /// BombLineCount 3 places powerup types 1, 2, 1 because the toggle alternates.
        /// </summary>
        public virtual bool ApplyGoods(Goods goods)
        {
            if (goods is ExtraBundle)
            {
                var bundle = goods as ExtraBundle;

                if (bundle.BombLineCount > 0)
                    Achievements.Instance.TrackTakeBooster(BoosterType.Bomb_line);

                if (bundle.BombCrossCount > 0)
                    Achievements.Instance.TrackTakeBooster(BoosterType.Bomb_Cross);

                if (bundle.TornadoCount > 0)
                    Achievements.Instance.TrackTakeBooster(BoosterType.Tornado);

                if (bundle.LassoCount > 0)
                    Achievements.Instance.TrackTakeBooster(BoosterType.Lasso);

                bool toggle = false;
                for (int i = 0; i < bundle.BombLineCount; i++)
                {
                    if (toggle)
                    {
                        FieldAssistant.main.ReplaceRandomChipToPowerup(2, true);
                        toggle = false;
                    }
                    else
                    {
                        FieldAssistant.main.ReplaceRandomChipToPowerup(1, true);
                        toggle = true;
                    }
                }
                for (int i = 0; i < bundle.BombCrossCount; i++)
                {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(3, true);
                }
                for (int i = 0; i < bundle.TornadoCount; i++)
                {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(4, true);
                }
                // Lasso goes into the stored booster stock rather than onto the field, so the HUD
                // buttons are refreshed to show the new count.
                if (bundle.LassoCount > 0)
                {
                    GameController.Instance.AddBooster(BoosterType.Lasso, bundle.LassoCount, CurrencySource.None);
                    HUDController.RefreshBoosterButtons();
                }

                if (bundle.TimerBombMoves > 0)
                    AddExtraMovesForTimerBombs(bundle.TimerBombMoves);

                if (_timerSession)
                {
                    TimeLeft += bundle.TimeAdd;
                    if (TimeLeft > 0)
                        SessionAssistant.Instance.ContinueSession();
                }
                else
                {
                    MovesCount += bundle.MovesCount;
                    if (MovesCount > 0)
                    {
                        SessionAssistant.Instance.ContinueSession();
                        _additionalMovesPurchases++;
                    }
                }

                return true;
            }

            if (goods is ExtraTime)
            {
                TimeLeft += (goods as ExtraTime).Count;
                if (TimeLeft > 0)
                    SessionAssistant.Instance.ContinueSession();

                return true;
            }

            if (goods is ExtraMoves)
            {
                MovesCount += (goods as ExtraMoves).Count;
                if (MovesCount > 0)
                {
                    SessionAssistant.Instance.ContinueSession();
                    _additionalMovesPurchases++;
                }

                return true;
            }
            // After moving the lizards down, play continues only if the lizard logic no longer
            // reports failure; this branch then falls through to the final return false.
            if (goods is ReturnLizards)
            {
                // Find returns a component, so Unity's object-to-bool conversion acts as the null
                // check here.
                if (miniLogics.Find(x => x is LizardMiniLogic))
                {
                    LizardMiniLogic _lizardLogic = miniLogics.Find(x => x is LizardMiniLogic) as LizardMiniLogic;
                    _lizardLogic.MoveLizardsDown((goods as ReturnLizards).Count);

                    if (!_lizardLogic.IsFailed)
                        SessionAssistant.Instance.ContinueSession();
                }
            }

            return false;
        }

        /// <summary>
        /// Booster availability is read before any wait, so the stock and selection at start decide
        /// what spawns. The routine then waits for the field to show, for tutorial conditions and
        /// for the session to allow blasting, and keeps input locked from the first spawn until the
        /// last.
        /// </summary>
        IEnumerator ApplyPrelevelPowerupsRoutine()
        {
            bool canSpawnLine = GameController.Instance.GetBoosterCount(BoosterType.Bomb_line) > 0
                && GameController.Instance.IsBoosterSelected(BoosterType.Bomb_line);

            bool canSpawnCross = GameController.Instance.GetBoosterCount(BoosterType.Bomb_Cross) > 0
                && GameController.Instance.IsBoosterSelected(BoosterType.Bomb_Cross);

            bool canSpawnTornado = GameController.Instance.GetBoosterCount(BoosterType.Tornado) > 0
                && GameController.Instance.IsBoosterSelected(BoosterType.Tornado);

            yield return new WaitForSeconds(0.25f);

            yield return new WaitUntil(() => FieldCamera.Instance.IsFieldShown);

            yield return new WaitForSeconds(0.25f);

            yield return new WaitUntil(() => FUEController.fueInProgress == null || !FUEController.fueInProgress.IsEnded);

            yield return new WaitUntil(() => SessionAssistant.Instance.CanIBlast());

            ControlAssistant.LockInput();

            if(GameController.Instance.IsBuffActive(BuffType.AdditionalSteps)) 
            {
                yield return new WaitForSeconds(0.5f);
                AddMovesBoosterOnLevelStart();
            }
                

            // The stock is not spent here: the booster is placed and its price added to used gold,
            // while the achievement, the stock use and the deselection wait for the next move
            // action. If UseBooster reports false, the type stays selected.
            if (canSpawnLine)
            {
                _prelevelBoosters.Add(BoosterType.Bomb_line);

                AudioAssistant.Shot("PrelevelBoosterCharge", 0.5f);
                SessionAssistant.Instance.usedGoldValue += GameController.Instance.GetBoosterPriceForOne(BoosterType.Bomb_line);
                Chip chip = FieldAssistant.main.ReplaceRandomChipToPowerup(1, true);
                // The chip art stays hidden for the 0.5 second spawn effect, then reappears.
                chip.artRoot.SetActive(false);
                PoolManager.Instance.CiderSpawnEffect_Pool.GetObject().Spawn(null, chip.transform.position);

                yield return new WaitForSeconds(0.5f);

                chip.artRoot.SetActive(true);

                SessionAssistant.Instance.AddNextMoveAction(() => {
                    Achievements.Instance.TrackTakeBooster(BoosterType.Bomb_line);
                    if (GameController.Instance.UseBooster(BoosterType.Bomb_line))
                        GameController.Instance.DeselectBooster(BoosterType.Bomb_line);
                });

                yield return new WaitForSeconds(0.25f);
            }

            if (canSpawnCross)
            {
                _prelevelBoosters.Add(BoosterType.Bomb_Cross);

                AudioAssistant.Shot("PrelevelBoosterCharge", 0.5f);
                SessionAssistant.Instance.usedGoldValue += GameController.Instance.GetBoosterPriceForOne(BoosterType.Bomb_Cross);
                Chip chip = FieldAssistant.main.ReplaceRandomChipToPowerup(3, true);
                chip.artRoot.SetActive(false);
                PoolManager.Instance.ScarecrowSpawnEffect_Pool.GetObject().Spawn(null, chip.transform.position);

                yield return new WaitForSeconds(0.5f);

                chip.artRoot.SetActive(true);

                SessionAssistant.Instance.AddNextMoveAction(() => {
                    Achievements.Instance.TrackTakeBooster(BoosterType.Bomb_Cross);
                    if (GameController.Instance.UseBooster(BoosterType.Bomb_Cross))
                        GameController.Instance.DeselectBooster(BoosterType.Bomb_Cross);
                });

                yield return new WaitForSeconds(0.25f);
            }

            if (canSpawnTornado)
            {
                _prelevelBoosters.Add(BoosterType.Tornado);

                AudioAssistant.Shot("PrelevelBoosterCharge", 0.5f);
                SessionAssistant.Instance.usedGoldValue += GameController.Instance.GetBoosterPriceForOne(BoosterType.Tornado);
                Chip chip = FieldAssistant.main.ReplaceRandomChipToPowerup(4, true);
                chip.artRoot.SetActive(false);
                PoolManager.Instance.TornadoSpawnEffect_Pool.GetObject().Spawn(null, chip.transform.position);

                yield return new WaitForSeconds(0.5f);

                chip.artRoot.SetActive(true);

                SessionAssistant.Instance.AddNextMoveAction(() => {
                    Achievements.Instance.TrackTakeBooster(BoosterType.Tornado);
                    if (GameController.Instance.UseBooster(BoosterType.Tornado))
                        GameController.Instance.DeselectBooster(BoosterType.Tornado);
                });

                yield return new WaitForSeconds(0.25f);
            }

            // Buff boosters spawn only after the purchased ones; SpawnAdditionalBoosters throws
            // for any type other than line, cross or tornado.
            if (GameController.Instance.IsBuffActive(BuffType.AdditionalBoosters))
            {
                yield return StartCoroutine(SpawnAdditionalBoosters(GameController.Instance.BuffsSettings.additionalBoosters));
            }

            ControlAssistant.UnlockInput(false);
        }

        /// <summary>
        /// The buff's extra moves are added in the callback after the reward animation, not
        /// immediately, so MovesCount stays unchanged until the animation ends.
        /// </summary>
        private void AddMovesBoosterOnLevelStart()
        {
            var rewardDisplayer = UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer");
            var UIProgressPanel = HUDController.GetProgressPanel();
            rewardDisplayer.SendPlusThreeMoves(UIProgressPanel.MovesCountRect, GameController.Instance.BuffsSettings.additionalSteps,
                () => 
                { 
                    MovesCount += GameController.Instance.BuffsSettings.additionalSteps;
                    UIProgressPanel.PlaySplashOnAddMoves();
                }
                );
        }

        /// <summary>
        /// Skips timer bombs that have already been destroyed.
        /// </summary>
        public void AddExtraMovesForTimerBombs(int add)
        {
            foreach (var bomb in FieldAssistant.main.allTimerBombs)
            {
                if (bomb)
                    bomb.AddExtraMoves(add);
            }
        }

        /// <summary>
        /// Example: with a cap of 9, energy 7 plus 4 gives 9 and a full bar; energy 3 shows a bar
        /// at about 0.33.
        /// </summary>
        public void AddCannonEnergy(int energy)
        {
            _energy = Mathf.Min(_maxEnergyForRainbow, _energy + energy);

            HUDController.GetEnergyBar().Value = (float)_energy / (float)_maxEnergyForRainbow;
        }

        public void SpentBeehiveEnergy()
        {
            _energy = 0;

            HUDController.GetEnergyBar().Value = 0;
        }

        /// <summary>
        /// Starts the fail only once; later calls do nothing until ResetFailFromTimerBomb clears
        /// the flag.
        /// </summary>
        public void FailLevelFromTimerExplosion()
        {
            if (IsFailedFromTimerBomb)
                return;

            _failedFromTimerBomb = true;

            StartCoroutine(FailFromTimerExplosionRoutine());
        }

        public void ResetFailFromTimerBomb()
        {
            _failedFromTimerBomb = false;
        }

        /// <summary>
        /// The first loop yields while the move count is still the starting value and calls
        /// ProcessFirstMove as soon as it changes. After that it polls each frame until moves reach
        /// zero, locks input and waits until the session allows finishing. If the level is not
        /// complete, moves are set to zero, a fail is counted and the fail flow starts; if it is
        /// complete, this routine simply ends.
        /// </summary>
        protected virtual IEnumerator MainRoutine()
        {
            while (!IsFirstMoveMaked)
            {
                if (_movesCount == _startMovesCount)
                    yield return 0;
                else
                    ProcessFirstMove();
            }
            while (MovesCount > 0)
            {
                yield return 0;
            }

            // lock input
            ControlAssistant.LockInput();
            yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIFinish(), 0.5f));

            if (!IsComplete)
            {
                MovesCount = 0;
                _failsCount++;
                _mainRoutineRef = null;
                StartCoroutine(NoMovesRoutine());
            }
        }

        /// <summary>
        /// Same first-move wait as MainRoutine, then removes 0.1 seconds after each 0.1 second wait
        /// until the time is used up, followed by the same finish check and fail counting.
        /// </summary>
        protected virtual IEnumerator TimerRoutine()
        {
            while (!IsFirstMoveMaked)
            {
                if (_movesCount == _startMovesCount)
                    yield return 0;
                else
                    ProcessFirstMove();
            }

            WaitForSeconds wait_100 = new WaitForSeconds(0.1f);
            while (TimeLeft > 0)
            {
                yield return wait_100;
                TimeLeft -= 0.1f;
            }

            // lock input
            ControlAssistant.LockInput();
            yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIFinish(), 0.5f));

            if (!IsComplete)
            {
                _timeLeft = 0;
                _failsCount++;
                _timerRoutineRef = null;
                StartCoroutine(NoTimeRoutine());
            }
        }

        /// <summary>
        /// Uses collect panel slot 14; without that slot no coins fly. Each coin gets a random
        /// launch direction, and its value is added only when its flight ends, when the slot also
        /// bounces.
        /// </summary>
        private void CollectCoinsFromBombs(Transform trans, int coinsCount)
        {
            if (trans == null)
                return;

            UICollectTaskInfo taskSlot = HUDController.GetCollectPanelSlot(14);
            if (taskSlot)
            {
                for (int i = 0; i < coinsCount; i++)
                {
                    GameObject eff = PoolManager.Instance.FlyCoin_Pool.GetObject().Spawn(null, trans.position).gameObject;
                    float flyAnimLength = AnimationAssistant.main.CollectCoinFlyTo(eff.transform, taskSlot.GetPos(), Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(0, 360)) * 2, 8f);
                    StartCoroutine(AddCollectSlotValueRoutine(eff, 14, 1, flyAnimLength));
                    SessionAssistant.Instance.After(flyAnimLength, () =>
                    {
                        PanelCollectingTask.BounceTaskSlot(taskSlot.transform);
                        PoolManager.Instance.FinGoalChip_Pool.GetObject().Spawn(null, taskSlot.GetPos());
                    });
                }
            }
        }

        /// <summary>
        /// Does nothing after the level finishes or when Beehive is locked. It spawns count fly
        /// effects, waits for the longest one, never less than 0.5 seconds, and only then adds the
        /// energy, so the bar fills after the effects arrive. Each effect despawns 0.25 seconds
        /// after its own animation.
        /// </summary>
        IEnumerator CollectEnergyFromBombs(Transform t, int count, int energy)
        {
            if (t == null)
                yield break;

            if (IsFinished)
                yield break;

            if(GameController.Instance && GameController.Instance.IsBoosterLocked(BoosterType.Beehive))
                yield break;

            Vector3 effPoint = HUDController.GetEnergyBar().GetCollectPoint();
            float maxDuration = 0.5f;
            for (int i = 0; i < count; i++)
            {
                var eff = PoolManager.Instance.FlyEnergy_Pool.GetObject().Spawn(null, t.position);
                var seq = AnimationAssistant.main.CollectEnergyFlyTo(eff.transform, effPoint, i);
                float d = seq.Duration();
                if (d > maxDuration)
                    maxDuration = d;

                eff.Invoke("Despawn", d + 0.25f);
            }

            yield return new WaitForSeconds(maxDuration);

            AddCannonEnergy(energy);
        }

        /// <summary>
        /// Adds the coins only after the flight delay, updates slot 14's number, then shrinks the
        /// coin for 0.25 seconds and destroys it.
        /// </summary>
        IEnumerator AddCollectSlotValueRoutine(GameObject go, int slotId, int count, float delay)
        {
            WaitForSeconds wait = new WaitForSeconds(delay);
            yield return wait;

            _collectedCoinsCount += count;
            AudioAssistant.Shot(Constants.CoinsAddSounds[1], 0.5f);
            HUDController.SetCollectPanelSlotData(slotId, _collectedCoinsCount);

            float destroyDur = 0.25f;
            go.transform.DOScale(0.65f, destroyDur);
            yield return new WaitForSeconds(destroyDur);
            go.transform.DOKill();
            Destroy(go);
        }

        /// <summary>
        /// Restarts the countdown for the current session type. IsFirstMoveMaked stays set, so the
        /// new routine starts counting at once instead of waiting for another first move.
        /// </summary>
        public virtual void SoftRestart()
        {
            if (_mainRoutineRef != null)
                StopCoroutine(_mainRoutineRef);
            if (_timerRoutineRef != null)
                StopCoroutine(_timerRoutineRef);

            if (_timerSession)
                _timerRoutineRef = StartCoroutine(TimerRoutine());
            else
                _mainRoutineRef = StartCoroutine(MainRoutine());
        }

        /// <summary>
        /// Counts a fail, pauses the session, hides the field and opens the out-of-moves window
        /// with its timer-bomb flag set, then stops the move routine so it cannot start a second
        /// fail flow.
        /// </summary>
        protected virtual IEnumerator FailFromTimerExplosionRoutine()
        {
            ControlAssistant.LockInput();
            yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIFinish(), 0.5f));

            _failsCount++;

            yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 0.5f));

            SessionAssistant.Instance.PauseSession();

            yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

            var outOfMovesWindow = UIMainController.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
            outOfMovesWindow.SetData(SessionAssistant.logic.GetMainTaskList(), SessionAssistant.logic.FailsCount, true);
            outOfMovesWindow.OpenWindow();

            if (_mainRoutineRef != null)
                StopCoroutine(_mainRoutineRef);
            _mainRoutineRef = null;
        }

        /// <summary>
        /// Gathers one NoMovesRoutine from each IMatch3TaskLogic listener and runs them one after
        /// another, each waiting for the previous to end.
        /// </summary>
        protected virtual IEnumerator NoMovesRoutine()
        {
            yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 0.5f));

            SessionAssistant.Instance.PauseSession();

            yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

            var noMovesRoutines = new List<IEnumerator>();
            EventManager.Notify<IMatch3TaskLogic>(x => noMovesRoutines.Add(x.NoMovesRoutine()));

            for (int i = 0; i < noMovesRoutines.Count; i++)
            {
                IEnumerator noMovesRoutine = noMovesRoutines[i];
                yield return StartCoroutine(noMovesRoutine);
            }
        }

        protected virtual IEnumerator NoTimeRoutine()
        {
            yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 0.5f));

            SessionAssistant.Instance.PauseSession();

            yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

            var noTimeRoutines = new List<IEnumerator>();
            EventManager.Notify<IMatch3TaskLogic>(x => noTimeRoutines.Add(x.NoTimeRoutine()));

            for (int i = 0; i < noTimeRoutines.Count; i++)
            {
                IEnumerator noTimeRoutine = noTimeRoutines[i];
                yield return StartCoroutine(noTimeRoutine);
            }
        }

        /// <summary>
        /// Runs once, guarded by _finished. Listeners may change _rewards before conversion;
        /// Initialize puts a Coins entry in every branch, and its count becomes the base reward.
        /// Leftover moves or time then become bombs whose coins raise the total. Example: base 50
        /// plus 6 bomb coins gives 56; with the MainLevels buff that becomes 112, with base 100, so
        /// bonus1Count is 100 and bonus2Count 12. Listeners then get the final rewards, mini logics
        /// finish, and the listeners' finish routines run one after another.
        /// </summary>
        protected IEnumerator FinishLevelRoutine()
        {
            if (_finished) yield break;
            _finished = true;

            Debug.Log("FinishLevelRoutine");

            TrackLevelCompleted();

            SessionAssistant.EventCount++;

            if (SessionAssistant.fue != null)
                Destroy(SessionAssistant.fue);

            // debug mode - exit flow
            if (__debugMode)
                yield break;

            // lock input
            ControlAssistant.LockInput();

            AllDeselectBoosters();

            if (GameController.HasInstance)
                GameController.Instance.OnBustersClear = null;

            if (StorageController.HasInstance)
            {
                StorageController.Instance.Match3LevelStarted(false);
                StorageController.Instance.SaveAll();
            }

            EventManager.Notify<IMatch3TaskLogic>(x => x.SendRewardsBeforeConvert(_rewards));

            Match3Level.LevelReward coins = _rewards.Find(x => x.type == SoftCurrencyType.Coins);
            Match3Level.LevelReward star = _rewards.Find(x => x.type == SoftCurrencyType.Stars);
            _rewardForLevelComplete = coins.count;

            _collectedCoinsCount = _rewardForLevelComplete;
            // Outside Safe mode the HUD switches to a single coin slot 14, which bomb coins fly to
            // during conversion.
            if (LevelLoadController.Match2Type != Match2Type.Safe)
            {
                HUDController.ResetProgress();
                HUDController.AddSlotToCollectPanel(14);
                HUDController.SetCollectPanelSlotData(14, _collectedCoinsCount);

                if (HUDController.Instance.ProgressPanel != null)
                    HUDController.Instance.ProgressPanel.SetGoalsText("BlastGameUI.Bonus");
            }

            UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup").CloseWindow();
            UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster").ButtonCloseAction();

            // The countdown must stop before conversion, since conversion lowers MovesCount or
            // TimeLeft itself.
            if (_timerSession)
            {
                StopCoroutine(_timerRoutineRef);
                _timerRoutineRef = null;

                if (LevelLoadController.Match2Type != Match2Type.Safe)
                    yield return StartCoroutine(ConvertLeftTimeToPowerups());
            }
            else
            {
                StopCoroutine(_mainRoutineRef);
                _mainRoutineRef = null;
                yield return StartCoroutine(ConvertLastMovesToPowerups());
            }

            yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 1));

            yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

            AudioAssistant.Shot("YouWin", 0.5f);

            FieldCamera.Instance.HideField();

            if (GameController.HasInstance && GameController.Instance.IsBuffActive(BuffType.MainLevels))
            {
                _collectedCoinsCount *= CoinsMult;
                _rewardForLevelComplete *= CoinsMult;
            }

            SessionAssistant.Instance.EndSession();

            // Writes the final coin total, after any multiplier, into the reward entry before
            // GameController records the completion.
            _rewards.FirstOrDefault(reward => reward.type == SoftCurrencyType.Coins).count = _collectedCoinsCount;
            int lvlNum = 0;

            if (GameController.HasInstance)
            {
                LosingStreakBeforeLvlComplete = GameController.Instance.GetLosingStreakValue();
                GameController.Instance.CompleteMatch3Level(_rewards);
                StorageController.Instance.SaveAll();
                lvlNum = GameController.Instance.GetMatch3Level();
            }

            if (LevelLoadController.Match2Type == Match2Type.Main)
                SocialServices.PostLevelToLeaderBoard(lvlNum);

            // Levels with hidden elements unlock a random journal photo fragment, if
            // GetRandomPhotoFragment returns one.
            if (miniLogics.Find(x => x is HiddenElemMiniLogic))
            {
                var photo = GameController.Instance.Journal.GetRandomPhotoFragment();
                if (photo != null)
                    GameController.Instance.Journal.UnlockPhotoFragment(photo);
            }

            coins.count = _collectedCoinsCount;

            if (LevelLoadController.Match2Type != Match2Type.Safe && Achievements.HasInstance)
            {
                Achievements.Instance.TrackLevelComplete(lvlNum);
                // A missing Stars entry counts as 1.
                Achievements.Instance.TrackCollectHorseshoe(star == null ? 1 : star.count);
                Achievements.Instance.TrackEarnGold(coins.count);
            }

            if (Achievements.HasInstance && StorageController.HasInstance)
                Achievements.Instance.TrackLevelWithOutFail(StorageController.Instance.Progress.WinningStreak);

            var rewardsData = new RewardsData 
            {   
                rewards = _rewards, 
                levelNum = lvlNum, 
                bonus1Count = _rewardForLevelComplete, 
                bonus2Count = _collectedCoinsCount - _rewardForLevelComplete,
                timerSession = _timerSession
            };

            EventManager.Notify<IMatch3TaskLogic>(x => x.SendRewardsAfterConvert(_rewards));
            EventManager.Notify<IMatch3TaskLogic>(x => x.SendRewardsData(rewardsData));

            foreach (var miniLogic in miniLogics)
                miniLogic.FinishLogic();     

            AllLogicsFinished = true;

            EventBusCommon.Publish(new EventAfterLevelFinish());

            var finishRoutines = new List<IEnumerator>();
            EventManager.Notify<IMatch3TaskLogic>(x => finishRoutines.Add(x.FinishLevelRoutine()));

            for (int i = 0; i < finishRoutines.Count; i++)
            {
                IEnumerator finishRoutine = finishRoutines[i];
                yield return StartCoroutine(finishRoutine);
            }
        }

        /// <summary>
        /// Waits until the field is idle and detonates any bombs already on it. Each batch places
        /// min(moves, chip count) bombs 0.1 seconds apart; each spends one move even when no slot
        /// is found. Radius is 1, 2 or 3, and the powerup appears 0.6 seconds later. After 1.1
        /// seconds every bomb is detonated. Example: 12 moves and 8 chips give a batch of 8, then
        /// one of 4.
        /// </summary>
        protected virtual IEnumerator ConvertLastMovesToPowerups()
        {
            while (!SessionAssistant.Instance.CanIWait())
                yield return 0;

            yield return StartCoroutine(CollapseAllPowerups());

            int count = 0;
            WaitForSeconds wait_500 = new WaitForSeconds(1.1f);
            WaitForSeconds wait_100 = new WaitForSeconds(0.1f);
            while (MovesCount > 0)
            {
                count = Mathf.Min(MovesCount, FieldAssistant.main.allChips.Count);
                while (count > 0)
                {
                    count--;
                    MovesCount -= 1;
                    Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true);
                    if (slot)
                    {
                        AudioAssistant.Shot("CreateBomb", 0.5f);
                        EffectBase eff = PoolManager.Instance.BombAppearEffect_Pool.GetObject().Spawn(null, slot.transform.position);
                        eff.transform.position = slot.transform.position;
                        StartCoroutine(AddPowerupWithDelay(slot.x, slot.y, UnityEngine.Random.Range(1, 4), 0.6f));
                    }
                    yield return wait_100;
                }

                yield return wait_500;
                yield return StartCoroutine(CollapseAllPowerups());
            }
        }

        /// <summary>
        /// Time is cut to whole seconds, and each bomb uses five seconds, the last one taking
        /// whatever remains. Example: 23.7 becomes 23, ceil(23 / 5) gives 5 bombs, and time goes
        /// 18, 13, 8, 3, 0.
        /// </summary>
        protected virtual IEnumerator ConvertLeftTimeToPowerups()
        {
            yield return StartCoroutine(CollapseAllPowerups());

            int count = 0;
            WaitForSeconds wait_500 = new WaitForSeconds(1.1f);
            WaitForSeconds wait_100 = new WaitForSeconds(0.1f);
            TimeLeft = (int)TimeLeft;

            while (TimeLeft > 0)
            {
                count = Mathf.Min(Mathf.CeilToInt(TimeLeft / 5f), FieldAssistant.main.allChips.Count);
                while (count > 0)
                {
                    count--;
                    TimeLeft = Mathf.Max(0, TimeLeft - 5);
                    if (TimeLeft < 1)
                        TimeLeft = 0;
                    Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true);
                    if (slot)
                    {
                        EffectBase eff = PoolManager.Instance.BombAppearEffect_Pool.GetObject().Spawn(null, slot.transform.position);
                        eff.transform.position = slot.transform.position;
                        StartCoroutine(AddPowerupWithDelay(slot.x, slot.y, UnityEngine.Random.Range(1, 4), 0.6f));
                    }
                    yield return wait_100;
                }

                yield return wait_500;
                yield return StartCoroutine(CollapseAllPowerups());
            }
        }

        /// <summary>
        /// Waits before adding the powerup so it appears after the spawn effect has started.
        /// </summary>
        protected virtual IEnumerator AddPowerupWithDelay(int x, int y, int radius, float delay)
        {
            yield return new WaitForSeconds(delay);
            FieldAssistant.main.AddPowerup(x, y, radius);
        }

        /// <summary>
        /// Repeats until no bombs remain, so bombs created by earlier blasts are detonated too.
        /// Each round counts a session event, orders bombs with a random comparison, clears every
        /// powerupCombo flag first, then destroys them 0.15 seconds apart.
        /// </summary>
        protected virtual IEnumerator CollapseAllPowerups()
        {
            while (!SessionAssistant.Instance.CanIWait())
                yield return 0;

            List<Chip> bombs = FindBombs();
            while (bombs.Count > 0)
            {
                SessionAssistant.EventCount++;

                bombs.Sort((a, b) => Random.value > 0.5f ? 0 : 1);

                for (int i = 0; i < bombs.Count; i++)
                    if (bombs[i])
                        bombs[i].powerupCombo = false;

                for (int i = 0; i < bombs.Count; i++)
                {
                    if (bombs[i])
                    {
                        bombs[i].DestroyChip();
                        yield return new WaitForSeconds(0.15f);
                    }
                }
                yield return new WaitForSeconds(0.1f);

                bombs = FindBombs();
            }

            yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 0.1f));
        }

        /// <summary>
        /// Collects the chips of every regular and cannon bomb still alive on the field.
        /// </summary>
        List<Chip> FindBombs()
        {
            List<Chip> res = new List<Chip>();
            foreach (var chip in FieldAssistant.main.allBombs)
            {
                if (chip)
                    res.Add(chip.GetChip());
            }

            foreach (var cannonBomb in FieldAssistant.main.allCannonBombs)
            {
                if (cannonBomb)
                    res.Add(cannonBomb.GetChip());
            }
            return res;
        }
        /// <summary>
        /// Spawns each configured entry count times, one after another.
        /// </summary>
        IEnumerator SpawnAdditionalBoosters(List<BuffsSettings.Boosters> boosters)
        {
            foreach (var booster in boosters)
            {
                for (int i = 0; i < booster.count; i++)
                    yield return StartCoroutine(SpawnAdditionalBooster(booster.boosterType));
            }
        }
        /// <summary>
        /// Same visual sequence as the purchased prelevel spawns, but with no price, achievement or
        /// stock use.
        /// </summary>
        IEnumerator SpawnAdditionalBooster(BoosterType boosterType)
        {
             _prelevelBoosters.Add(boosterType);
            AudioAssistant.Shot("PrelevelBoosterCharge", 0.5f);
            Chip chip = FieldAssistant.main.ReplaceRandomChipToPowerup(GetExploidTypeByBoosterType(boosterType), true);
            chip.artRoot.SetActive(false);
            SpawnEffectByBoosterType(boosterType, chip); 
            yield return new WaitForSeconds(0.5f);
            chip.artRoot.SetActive(true);
            yield return new WaitForSeconds(0.25f);
        }

        /// <summary>
        /// Gives the powerup codes that ReplaceRandomChipToPowerup receives for the same boosters
        /// in the prelevel routine; any other type throws.
        /// </summary>
        int GetExploidTypeByBoosterType(BoosterType boosterType) => boosterType switch
            {
                BoosterType.Bomb_line  =>  1,
                BoosterType.Bomb_Cross =>  3,
                BoosterType.Tornado    =>  4,
                _ => throw new System.Exception("Didn`t implement exploidType for booster type: " + boosterType.ToString())
            };

        /// <summary>
        /// An unsupported type only logs an error and shows no effect.
        /// </summary>
        void SpawnEffectByBoosterType(BoosterType boosterType, Chip chip)
        {
            switch(boosterType)
            {
                case BoosterType.Bomb_line:
                    PoolManager.Instance.CiderSpawnEffect_Pool.GetObject().Spawn(null, chip.transform.position);
                    break;
                case BoosterType.Bomb_Cross:
                    PoolManager.Instance.ScarecrowSpawnEffect_Pool.GetObject().Spawn(null, chip.transform.position);
                    break;
                case BoosterType.Tornado:
                    PoolManager.Instance.TornadoSpawnEffect_Pool.GetObject().Spawn(null, chip.transform.position);
                    break;
                default:
                    Debug.LogError("Didn`t implement effect for booster type: " + boosterType.ToString());
                    break;
            }
        }
        /// <summary>
        /// The source chip is told to cancel before the reference is dropped.
        /// </summary>
        public void ClearSelectedBoosters()
        {
            _selectedBoosters.Clear();

            if (_selectedBoosterSourceChip != null)
                _selectedBoosterSourceChip.HandleCancelSelection();
            _selectedBoosterSourceChip = null;

            if (GameController.HasInstance)
                GameController.Instance.ClearSelectedBoosters();
        }

        /// <summary>
        /// A new source replaces the previous one without calling its cancel handler; passing null
        /// clears it. Several types can be selected at once.
        /// </summary>
        public void SelectBooster(BoosterType type, IBoostApplierChip source = null)
        {
            _selectedBoosterSourceChip = source;
            _selectedBoosterType = type;
            if (!_selectedBoosters.Contains(type))
            {
                _selectedBoosters.Add(type);
            }

            if (GameController.HasInstance)
                GameController.Instance.SelectBooster(type);
        }

        public void DeselectBooster(BoosterType type)
        {
            _selectedBoosters.Remove(type);

            if (GameController.HasInstance)
                GameController.Instance.DeselectBooster(type);
        }

        /// <summary>
        /// Mirrors deselection into GameController only; the local selected list keeps its entries.
        /// </summary>
        public void AllDeselectBoosters()
        {
            foreach (var b in _selectedBoosters)
            {
                if (GameController.HasInstance)
                    GameController.Instance.DeselectBooster(b);
            }
        }

        public bool IsBoosterSelected(BoosterType type)
        {
            return _selectedBoosters.Contains(type);
        }

        /// <summary>
        /// Unlike CheckComplete this does not check IsComplete; the _finished guard in
        /// FinishLevelRoutine still stops a second run.
        /// </summary>
        public void SetComplete()
        {
            StartCoroutine(FinishLevelRoutine());
        }

    }
}
