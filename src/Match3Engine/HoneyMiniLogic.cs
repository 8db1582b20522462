/*
 * Spreads honey over the board: each time the remaining move count drops while honey is present,
 * it picks one free neighbouring Berry slot at random and places a new honey there. Spreading is
 * skipped on any move that reduced the honey count. Initialize shares the field's live occupant
 * list rather than copying it, registers an optional Honey collect task, and starts MainRoutine.
 * The routine compares the move and honey counts against values saved on the previous pass. It
 * raises SessionAssistant.honey while a spread is pending and lowers it afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Level;
using UnityEngine;

namespace Match3Engine
{
    public class HoneyMiniLogic : LevelMiniLogic
    {
        /// <summary>
        /// Candidate target slots, rebuilt on every spread. A slot next to two honey tiles is added
        /// twice, so it is twice as likely to be picked.
        /// </summary>
        private List<Slot> _avalableHoneyMoveSlots = new List<Slot>();

        /// <summary>
        /// Move count seen on the last pass; a drop below it counts as a spend of moves.
        /// </summary>
        private int _prevMovesCount;

        /// <summary>
        /// Honey count seen on the last pass. An unchanged count after a move means no honey was
        /// cleared, which is the condition for spreading.
        /// </summary>
        private int _prevHoneyCount;

        /// <summary>
        /// Same list object as FieldAssistant.main.allOccupant, so removals and spawns on the field
        /// show up here without refreshing.
        /// </summary>
        private List<Honey> _cachedHoneyList;

        /// <summary>
        /// True when the level data defines collectOccupants, meaning honey is also a collect goal.
        /// </summary>
        private bool _plague;

        /// <summary>
        /// When set together with _plague, every spread raises the Honey task's Need by one, so new
        /// honey also has to be collected.
        /// </summary>
        private bool _incremented;

        private CollectLevelLogic _collectLogic;

        public override void Initialize(FieldData fd)
        {
            base.Initialize(fd);
            _complete = true;
            // Seed the baseline so the first comparison in MainRoutine does not treat the starting
            // move count as a spend.
            _prevMovesCount = SessionAssistant.MovesCount;
            // With no honey on the board at start, no list is cached and the routine is never
            // started, so honey can never spread in this level.
            if (FieldAssistant.main.allOccupant.Count > 0)
            {
                _cachedHoneyList = FieldAssistant.main.allOccupant;
                _prevHoneyCount = _cachedHoneyList.Count;
                _plague = fd.collectOccupants != null;
                if (_plague)
                {
                    _incremented = fd.collectOccupants.incremented;
                    _collectLogic = SessionAssistant.logic;
                    if (_collectLogic != null)
                    {
                        _collectLogic.AddTask(new PanelCollectingTask(OccupantContainer.OccupantType.Honey, fd.collectOccupants.need));
                    }
                }
                StartCoroutine(MainRoutine());
            }
        }

        public override void ResetAll()
        {
            base.ResetAll();
            // Clears the shared pending-spread counter along with the saved baselines.
            MonoSingleton<SessionAssistant>.Instance.honey = 0;
            _prevMovesCount = 0;
            _prevHoneyCount = 0;
        }

        protected override IEnumerator MainRoutine()
        {
            // Guards a run where Initialize found no honey.
            if (_cachedHoneyList == null)
            {
                yield break;
            }
            while (true)
            {
                if (SessionAssistant.MovesCount <= 0)
                {
                    yield return 0;
                }
                // Once a pass has recorded zero honey, the loop ends for good, so cleared honey
                // never comes back.
                if (_prevHoneyCount == 0)
                {
                    break;
                }
                // A rise in moves, for example from added moves, only moves the baseline up and
                // never triggers a spread.
                if (SessionAssistant.MovesCount > _prevMovesCount)
                {
                    _prevMovesCount = SessionAssistant.MovesCount;
                }
                if (SessionAssistant.MovesCount < _prevMovesCount && !SessionAssistant.logic.IsFinished)
                {
                    MonoSingleton<SessionAssistant>.Instance.honey++;
                    // Wait for the board to settle before the honey count is compared, so
                    // clearings caused by this move have been applied. Example: 5 honey before the
                    // move and 4 after settling gives no spread.
                    yield return new WaitWhile(() => !SessionAssistant.main.CanIWait());
                    if (_cachedHoneyList.Count == _prevHoneyCount)
                    {
                        _avalableHoneyMoveSlots.Clear();
                        yield return Utils.WaitFor(SessionAssistant.main.CanIWait);
                        foreach (Honey item in _cachedHoneyList)
                        {
                            Side[] straightSides = Utils.straightSides;
                            foreach (Side side in straightSides)
                            {
                                // Keep only a neighbour that exists, holds no honey, and has a
                                // chip.
                                if (!(item.slot[side] != null) || !(item.slot[side].GetHoney() == null) || !(item.slot[side].GetChip() != null))
                                {
                                    continue;
                                }
                                // Skip chips whose shell blocks.
                                if (item.slot[side].GetChip().shell != null && item.slot[side].GetChip().shell.blocker)
                                {
                                    continue;
                                }
                                if (item.slot[side].waitChip > 0 || item.slot[side].GetChip().chipType == "Lizard")
                                {
                                    continue;
                                }
                                if (item.slot[side].GetChip().chipType != "Berry")
                                {
                                    continue;
                                }
                                if (item.slot[side].GetLock() != null || item.slot[side].GetBlister() != null)
                                {
                                    continue;
                                }
                                // This check concerns the source honey, not the neighbour. A
                                // locked honey tile does not spread to any side.
                                if (item.GetLockPower() > 0)
                                {
                                    continue;
                                }
                                _avalableHoneyMoveSlots.Add(item.slot[side]);
                            }
                        }
                        // Moves are checked again because several frames have passed during the
                        // waits.
                        if (_avalableHoneyMoveSlots.Count > 0 && SessionAssistant.MovesCount < _prevMovesCount)
                        {
                            // Random.Range with int arguments excludes the upper bound, so the
                            // index is 0 to Count-1.
                            int index = Random.Range(0, _avalableHoneyMoveSlots.Count);
                            Slot destSlot = _avalableHoneyMoveSlots[index];
                            FieldAssistant.main.GetNewHoney(destSlot.x, destSlot.y, destSlot.transform.position);
                            AudioAssistant.Shot("GroundSpawn", 0.5f);
                            if (_plague && _incremented)
                            {
                                _collectLogic = SessionAssistant.logic;
                                if (_collectLogic != null)
                                {
                                    CollectingTask task = _collectLogic.GetTask(OccupantContainer.OccupantType.Honey);
                                    if (task != null)
                                    {
                                        task.Need++;
                                    }
                                }
                            }
                            yield return null;
                            yield return new WaitForSeconds(0.1f);
                            MonoSingleton<SessionAssistant>.Instance.RestartHint();
                            // Every branch ends by lowering the counter raised at the start of
                            // this move.
                            MonoSingleton<SessionAssistant>.Instance.honey--;
                        }
                        else
                        {
                            MonoSingleton<SessionAssistant>.Instance.honey--;
                        }
                    }
                    else
                    {
                        MonoSingleton<SessionAssistant>.Instance.honey--;
                    }
                    // The new baseline means each decrease in moves triggers at most one spread.
                    _prevMovesCount = SessionAssistant.MovesCount;
                }
                // Stored each frame so the next move is compared with the count just before it.
                _prevHoneyCount = _cachedHoneyList.Count;
                yield return 0;
            }
        }
    }
}
