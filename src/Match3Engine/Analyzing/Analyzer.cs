/*
 * Adjusts chip spawn weights at the start of a level once the player has failed it often enough.
 * StartLevel checks the failure count against the level balance's dm threshold. It then asks a
 * pattern for each main-task target, in task order, for a solution. The first solution found is
 * applied to ChipSet and the search stops. If none applies, the default target's pattern lowers
 * the lightest chip instead. Patterns are built once per target id and cached for the component's
 * lifetime.
 */
using System.Collections.Generic;
using Match3Engine.Analyzing.Commands;
using Match3Engine.Analyzing.Patterns;
using UnityEngine;

namespace Match3Engine.Analyzing
{
    public class Analyzer : LevelMiniLogic
    {
        private FieldAssistant _field;

        /// <summary>
        /// Target ids recognised by GetNewPattern. Ids 0 to 6 get a pattern that multiplies that
        /// chip's weight by 1.5, and ids 21 to 24 get the bomb pattern.
        /// </summary>
        private readonly int _pumpkinId = 0;
        private readonly int _barrelId = 1;
        private readonly int _tomatoId = 2;
        private readonly int _eggplantId = 3;
        private readonly int _cheezeId = 4;
        private readonly int _watermelonId = 5;
        private readonly int _nutId = 6;

        private readonly int _bombR0Id = 21;
        private readonly int _bombR1Id = 22;
        private readonly int _bombR2Id = 23;
        private readonly int _bombR3Id = 24;
        
        /// <summary>
        /// This is not a task id. It is the fallback key that maps to CorrectBerryMinWeightPattern
        /// when no task target yields a solution.
        /// </summary>
        private readonly int _defaultTarget = -1;
        
        /// <summary>
        /// Keyed by target id. Only non-null patterns are stored, so unknown ids are rebuilt, and
        /// come back null, on every lookup.
        /// </summary>
        private Dictionary<int, IPattern<ISolution>> _cachedPaternlist;

        private readonly int[] dm2df = { 62, 80, 45, 56, 95, 50, 78, 42, 38, 58, 73, 65, 40, 35, 74, 90, 25, 60, 30, 75 };

        private void Awake()
        {
            _complete = true;
            _cachedPaternlist = new Dictionary<int, IPattern<ISolution>>();
        }

        private void OnDestroy()
        {
            _cachedPaternlist.Clear();
        }

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            // The component is kept reporting complete after each initialization.
            _complete = true;
        }

        public override void ResetAll()
        {
            base.ResetAll();
            // The base ResetAll clears _complete, so it is set back to true afterwards to keep
            // IsComplete true.
            _complete = true;
        }

        public void StartLevel()
        {
            if (UnnormalizeLevel())
            {              
                Debug.Log("Normalize level.");

                var logic = SessionAssistant.logic;
                var taskList = logic.GetMainTaskList();
                bool isChange = false;

                // At most one adjustment per call: the loop stops at the first target whose
                // pattern produces and applies a solution.
                for (int i = 0; i < taskList.Count && !isChange; ++i)
                {
                    isChange = AnalizeTarget(taskList[i].TargetId);
                }
                
                // Fallback when no task target matched, including an empty task list. It lowers
                // the weight of the lightest simple chip if it qualifies.
                if (!isChange)
                {
                    AnalizeTarget(_defaultTarget);
                }
                
                Debug.Log("Normalize level. done: " + isChange);
            }
        }

        private bool AnalizeTarget(int targetId)
        {
            var pattern = GetPattern(targetId);

            // An unknown target id gives a null pattern, and a pattern whose condition fails gives
            // a null solution. Both report false, so StartLevel keeps searching.
            if (pattern != null)
            {
                var solution = pattern.Match();
                if (solution != null)
                {
                    solution.Do();
                    return true;
                }
            }

            return false;
        }
        private IPattern<ISolution> GetPattern(int targetId)
        {
            if (_cachedPaternlist.ContainsKey(targetId))
            {
                return _cachedPaternlist[targetId];
            }
            else
            {
                var iPattern = GetNewPattern(targetId);
                if (iPattern != null)
                {
                    _cachedPaternlist.Add(targetId, iPattern);
                }

                return iPattern;
            }
        }

        private IPattern<ISolution> GetNewPattern(int targetId)
        {
            if (targetId == _pumpkinId)
            {
                return new CorrectBerryWeightPattern(_pumpkinId, new CorrectBerryWeightCommand(_pumpkinId, 1.5f));
            }
            else if (targetId == _barrelId)
            {
                return new CorrectBerryWeightPattern(_barrelId, new CorrectBerryWeightCommand(_barrelId, 1.5f));
            }
            else if (targetId == _tomatoId)
            {
                return new CorrectBerryWeightPattern(_tomatoId, new CorrectBerryWeightCommand(_tomatoId, 1.5f));
            }
            else if (targetId == _eggplantId)
            {
                return new CorrectBerryWeightPattern(_eggplantId, new CorrectBerryWeightCommand(_eggplantId, 1.5f));
            }
            else if (targetId == _cheezeId)
            {
                return new CorrectBerryWeightPattern(_cheezeId, new CorrectBerryWeightCommand(_cheezeId, 1.5f));
            }
            else if (targetId == _watermelonId)
            {
                return new CorrectBerryWeightPattern(_watermelonId, new CorrectBerryWeightCommand(_watermelonId, 1.5f));
            }
            else if (targetId == _nutId)
            {
                return new CorrectBerryWeightPattern(_nutId, new CorrectBerryWeightCommand(_nutId, 1.5f));
            }
            else if (targetId == _bombR0Id)
            {
                return new CorrectBombWeightPattern();
            }
            else if (targetId == _bombR1Id)
            {
                return new CorrectBombWeightPattern();
            }
            else if (targetId == _bombR2Id)
            {
                return new CorrectBombWeightPattern();
            }
            else if (targetId == _bombR3Id)
            {
                return new CorrectBombWeightPattern();
            }
            else if (targetId == _defaultTarget)
            {
                return new CorrectBerryMinWeightPattern();
            }
            
            return null;
        }

        /// <summary>
        /// A true result means the level gets adjusted.
        /// </summary>
        private bool UnnormalizeLevel()
        {
            int levelFail = MonoSingleton<SessionAssistant>.Instance.LevelFailsOnStart;
            // Without balance data no adjustment is made.
            if (LevelLoadController.currLevelBalance == null)
            {
                Debug.LogError($"[UnnormalizeLevel]  LevelLoadController.currLevelBalance is null");
                return false;
            }
            
            int expected = LevelLoadController.currLevelBalance.dm;

            // A non-positive dm disables the adjustment. Otherwise the fail count must reach it:
            // dm 3 with 3 fails gives true, with 2 fails false.
            return 0 < expected && expected <= levelFail;
        }

        private int Expected(int curr)
        {
            if (curr <= 0)
            {
                return -1;
            }

            if (curr > 80) return 8;
            else if (curr > 75) return 4;
            else if (curr > 65) return 3;
            else if (curr > 50) return 2;
            else return 1;
        }

        private int Dm2Df(int dm)
        {
            if (dm > 0 && dm <= dm2df.Length)
            {
                return dm2df[dm - 1];
            }

            return -1;
        }
    }
}
