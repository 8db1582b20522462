/*
 * Runs the board boost sequences of a match-3 field: turning randomly chosen chips into a chip of
 * a given id, and detonating one bomb or a pair of bombs in line, cross, random, square, diamond
 * or mask patterns. Static entry points start coroutines on the singleton instance. Bomb
 * activation locks input, picks a pattern routine from the runtime types of the bombs, and each
 * pattern routine collects target slots and feeds them to DoActionForSlot with pauses between
 * steps. The SessionAssistant counters matching and animate are raised when most sequences start
 * and lowered at their end, so each increment only balances if its coroutine runs to the last
 * line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Match3Engine
{
    public class BoostManager : MonoSingleton<BoostManager>
    {
        /// <summary>
        /// Public color field, so it can be set in the Unity inspector.
        /// </summary>
        public Color ConvertChipLightColor;
        
        #region Public Methods

        /// <summary>
        /// Does nothing when no instance exists; otherwise the conversion runs as a coroutine owned
        /// by the singleton, so it stops if that object is disabled or destroyed.
        /// </summary>
        public static void ApplyChipConvert(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            if (HasInstance)
            {
                Instance.StartCoroutine(Instance.ChipConvertRoutine(pos, centerX, centerY, chipId, pointsCount));
            }
        }

        /// <summary>
        /// Same entry shape as ApplyChipConvert, but runs the well variant, which excludes well ids
        /// and tolerates fewer spawn positions than chosen slots.
        /// </summary>
        public static void ApplyChipConvertWell(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            if (HasInstance)
            {
                Instance.StartCoroutine(Instance.ChipConvertRoutineWell(pos, centerX, centerY, chipId, pointsCount));
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Picks up to pointsCount random slots, spawns a new chip of chipId at pos[n] for each,
        /// flies it onto its slot, fades and hides the old chip, then puts the new chip in the
        /// slot. pos needs at least as many entries as slots chosen, because it is indexed with
        /// counter++ and no bound check.
        /// </summary>
        protected IEnumerator ChipConvertRoutine(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            Slot center = FieldAssistant.main.GetSlot(centerX, centerY);
            // Leaving here happens before matching++, so an invalid center leaves the counter
            // untouched.
            if (center == null) yield break;

            Dictionary<Slot, Chip> usedSlots = new Dictionary<Slot, Chip>();
            List<GameObject> particles = new List<GameObject>();
            List<int> ids = new List<int>();


            // Chips whose id matches any flowerbed id are never converted; duplicates are dropped
            // so the list holds each id once.
            List<MonoBehaviour> flowerbeds = FieldAssistant.main.GetCachedItems(typeof(Flowerbed));
            foreach (Flowerbed flowerbed in flowerbeds)
            {
                if (!ids.Contains(flowerbed.Id))
                {
                    ids.Add(flowerbed.Id);
                }
            }

            // i only moves when a usable slot is found; the loop ends early once GetRandomSlot
            // finds no usable slot.
            for (int i = 0; i < pointsCount;)
            {
                Slot maskSlot = FieldAssistant.main.GetRandomSlot(
                    (slot) => { return (!usedSlots.ContainsKey(slot) && slot.GetChip() && (ids.IndexOf(slot.GetChip().id) == -1) && NonCollectionItem(slot.GetChip())); },
                    (slot) => { return SessionAssistant.CanReplaceChip(slot, true, false, false); }
                );

                // A null slot ends the search, so fewer than pointsCount slots may be converted. A
                // slot whose chip fails the check does not advance i, so the loop tries again.
                if (maskSlot != null)
                {
                    Chip chipI = maskSlot.GetChip();
                    if ((chipI) && (NonCollectionItem(chipI)))
                    {
                        // The value stays null until the new chip is created below; the key set is
                        // the list of target slots.
                        usedSlots.Add(maskSlot, null);
                        i++;
                    }
                }
                else
                {
                    break;
                }
            }

            // Raised before any animation starts and lowered only after the final 0.5 s wait at
            // the end of the routine.
            MonoSingleton<SessionAssistant>.Instance.matching++;
            
            int counter = 0;
            // The keys are copied because the loop writes values into usedSlots, and that change
            // is not allowed while enumerating the dictionary itself.
            List<Slot> keys = new List<Slot>(usedSlots.Keys);
            
            foreach (Slot targetSlot in keys)
            {
                usedSlots[targetSlot] = FieldAssistant.main.GetNewSimpleChip(targetSlot.x, targetSlot.y, pos[counter++].position, chipId);
                var spriteRenderer = usedSlots[targetSlot].GetComponentInChildren<SpriteRenderer>();
                // Lifts the flying chip 50 sorting steps above the board while it flies; the same
                // 50 is removed once it sits in its slot.
                spriteRenderer.sortingOrder += 50;
                GameObject particle = MonoSingleton<PoolManager>.Instance.FlyParticle_Pool.GetObject().Spawn(null, transform.position).gameObject;
                // With worldPositionStays false the particle keeps its local values under the new
                // chip, so it travels with the chip during the flight.
                particle.transform.SetParent(usedSlots[targetSlot].transform, false);
                particles.Add(particle);
            }

            // The longest flight sets the timing for the fade step. For example, flights of 0.7 s
            // and 0.9 s give a wait of 0.9 - 0.2 = 0.7 s.
            float maxDuration = 0;
            foreach (var chipFromSlot in usedSlots)
            {
                float duration = AnimationAssistant.main.CollectElemFlyTo(chipFromSlot.Value.transform, chipFromSlot.Key.transform.position, Utils.Rotate2DVec(Vector3.up * 0.5f, Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, 8);
                if (duration > maxDuration)
                {
                    maxDuration = duration;
                }
            }

            // The fade starts 0.2 s before the last chip lands, so the old chip is already fading
            // as the new one arrives.
            yield return new WaitForSeconds(maxDuration - 0.2f);

            foreach (var slotChip in usedSlots)
            {
                // At this point GetChip still returns the old chip, because SetChip with the new
                // chip only happens further down.
                if (slotChip.Key.GetChip())
                {
                    slotChip.Key.GetChip().GetComponentInChildren<SpriteRenderer>().DOColor(Color.clear, 0.4f);
                }
            }

            // The old chip is hidden 0.3 s into its 0.4 s fade.
            yield return new WaitForSeconds(0.3f);

            foreach (var gameObject in particles)
            {
                Destroy(gameObject.gameObject);
            }

            foreach (var slotChip in usedSlots)
            {
                if (slotChip.Key.GetChip())
                {
                    slotChip.Key.GetChip().HideChip();
                }

                // The slot only takes ownership of the new chip here, after the flight; until then
                // the new chip is not referenced by the slot.
                slotChip.Key.SetChip(slotChip.Value);
                var spriteRenderer = slotChip.Value.GetComponentInChildren<SpriteRenderer>();
                spriteRenderer.sortingOrder -= 50;
            }

            yield return new WaitForSeconds(0.5f);

            MonoSingleton<SessionAssistant>.Instance.matching--;
        }

        /// <summary>
        /// True when the game logic does not treat the chip id as a collection item; used both in
        /// the slot filter and in the recheck after a slot is picked.
        /// </summary>
        bool NonCollectionItem(Chip chip)
        {
            return !SessionAssistant.logic.CollectionItem(chip.id);
        }

        /// <summary>
        /// Same flow as ChipConvertRoutine, with two differences: well ids are excluded instead of
        /// flowerbed ids and there is no collection-item filter, and spawn positions are
        /// bounds-checked against pos.
        /// </summary>
        protected IEnumerator ChipConvertRoutineWell(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            Slot center = FieldAssistant.main.GetSlot(centerX, centerY);
            if (center == null) yield break;

            Dictionary<Slot, Chip> usedSlots = new Dictionary<Slot, Chip>();
            List<GameObject> particles = new List<GameObject>();
            List<int> ids = new List<int>();

            List<MonoBehaviour> wells = FieldAssistant.main.GetCachedItems(typeof(Well));
            foreach (Well well in wells)
            {
                if (!ids.Contains(well.Id))
                {
                    ids.Add(well.Id);
                }
            }

            // Ends early when GetRandomSlot returns null; a returned slot without a chip does not
            // advance i.
            for (int i = 0; i < pointsCount;)
            {
                Slot maskSlot = FieldAssistant.main.GetRandomSlot(
                    (slot) => { return (!usedSlots.ContainsKey(slot) && slot.GetChip() && (ids.IndexOf(slot.GetChip().id) == -1)); },
                    (slot) => { return SessionAssistant.CanReplaceChip(slot, true, false, false); }
                );
                if (maskSlot != null)
                {
                    Chip chipI = maskSlot.GetChip();
                    if (chipI)
                    {
                        usedSlots.Add(maskSlot, null);
                        i++;
                    }
                }
                else
                {
                    break;
                }
            }

            MonoSingleton<SessionAssistant>.Instance.matching++;
            int counter = 0;
            List<Slot> keys = new List<Slot>(usedSlots.Keys);
            // Logging only runs when DebugMode2 is on in the general settings.
            if (ResourceManager.GetGeneralSettings().DebugMode2)
            {
                Debug.Log(pos.Length);
            }

            foreach (Slot targetSlot in keys)
            {
                // Slots beyond pos.Length get no new chip. For example, with 5 slots chosen and 3
                // positions, the last 2 slots in key order are removed and keep their chips.
                if (counter < pos.Length)
                {
                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                    {
                        Debug.Log(pos[counter].position);
                    }

                    usedSlots[targetSlot] = FieldAssistant.main.GetNewSimpleChip(targetSlot.x, targetSlot.y, pos[counter].position, chipId);
                    var spriteRenderer = usedSlots[targetSlot].GetComponentInChildren<SpriteRenderer>();
                    spriteRenderer.sortingOrder += 50;
                    GameObject particle = MonoSingleton<PoolManager>.Instance.FlyParticle_Pool
                        .GetObject()
                        .Spawn(null, transform.position)
                        .gameObject;
                    particle.transform.SetParent(usedSlots[targetSlot].transform, false);
                    particles.Add(particle);
                    counter++;
                }
                else
                {
                    // Removing while iterating is possible because the loop walks the copied key
                    // list, not usedSlots.
                    usedSlots.Remove(targetSlot);
                }
            }

            float maxDuration = 0;
            foreach (var chipFromSlot in usedSlots)
            {
                float duration = AnimationAssistant.main.CollectElemFlyTo(chipFromSlot.Value.transform, chipFromSlot.Key.transform.position, Utils.Rotate2DVec(Vector3.up * 0.5f, Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, 8);
                if (duration > maxDuration)
                {
                    maxDuration = duration;
                }
            }

            yield return new WaitForSeconds(maxDuration - 0.2f);

            foreach (var slotChip in usedSlots)
            {
                if (slotChip.Key.GetChip())
                {
                    slotChip.Key.GetChip().GetComponentInChildren<SpriteRenderer>().DOColor(Color.clear, 0.4f);
                }
            }

            yield return new WaitForSeconds(0.3f);

            foreach (var gameObject in particles)
            {
                Destroy(gameObject.gameObject);
            }

            foreach (var slotChip in usedSlots)
            {
                if (slotChip.Key.GetChip())
                {
                    slotChip.Key.GetChip().HideChip();
                }

                slotChip.Key.SetChip(slotChip.Value);
                var spriteRenderer = slotChip.Value.GetComponentInChildren<SpriteRenderer>();
                spriteRenderer.sortingOrder -= 50;
            }

            yield return new WaitForSeconds(0.5f);

            MonoSingleton<SessionAssistant>.Instance.matching--;
        }

        #region Activate Bombs

        /// <summary>
        /// Input is locked only while the session logic is not finished, and is unlocked at the end
        /// only if this call locked it. A bomb of any other type just waits 0.5 s.
        /// </summary>
        public IEnumerator ActivateExploudeForBomb(BombBase bomb)
        {
            bool lockInput = !SessionAssistant.logic.IsFinished;
            
            if (lockInput) ControlAssistant.LockInput();
            
            if (bomb is BombLine)
            {
                yield return LineBombExploudeRoutine(bomb as BombLine);
            }
            else if (bomb is BombCross)
            {
                yield return CrossBombExploudeRoutine(bomb as BombCross);
            }
            else if (bomb is Tornado)
            {
                yield return TornadoExploudeRoutine(bomb as Tornado);
            }

            yield return new WaitForSeconds(0.5f);
            
            if (lockInput) ControlAssistant.UnlockInput();
        }

        
        /// <summary>
        /// Started by LineExplodeRoutine and CrossExplodeRoutine to release input after a delay.
        /// The unlock depends on whether the logic is finished at that later moment, not on the
        /// state when the lock was taken.
        /// </summary>
        IEnumerator UnlockInput(float t)
        {
            yield return new WaitForSeconds(t);
            bool lockInput = !SessionAssistant.logic.IsFinished;
            if (lockInput) ControlAssistant.UnlockInput();
        }

        /// <summary>
        /// With a second bomb, the pair picks a combo routine; only bombA is passed on, so bombA's
        /// slot is the combo center. With bombB null it falls back to the single path, which takes
        /// and releases its own lock inside this one.
        /// </summary>
        public IEnumerator ActivateExploudeForBomb(BombBase bombA, BombBase bombB)
        {
            bool lockInput = !SessionAssistant.logic.IsFinished;
            
            if (lockInput) ControlAssistant.LockInput();

            if (bombB == null)
            {
                yield return ActivateExploudeForBomb(bombA);
            }
            else
            {
                PlayPanelCharacterAction();
                EffectBase eff = MonoSingleton<PoolManager>.Instance.ComboAppearEffect_Pool
                    .GetObject()
                    .Spawn(null, bombA.transform.position);
                
                yield return new WaitForSeconds(0.1f);

                // The branches cover all nine ordered pairs of BombLine, BombCross and Tornado;
                // mixed pairs match in either order, because && binds tighter than ||.
                if (bombA is BombLine && bombB is BombLine)
                {
                    yield return Line_Line_BombExploudeRoutine(bombA);
                }
                else if (bombA is BombCross && bombB is BombCross)
                {
                    yield return Cross_Cross_BombExploudeRoutine(bombA);
                }
                else if (bombA is Tornado && bombB is Tornado)
                {
                    yield return Tornado_Tornado_BombExploudeRoutine(bombA);
                }
                else if (bombA is BombLine && bombB is BombCross || bombA is BombCross && bombB is BombLine)
                {
                    yield return Line_Cross_BombExploudeRoutine(bombA);
                }
                else if (bombA is BombLine && bombB is Tornado || bombA is Tornado && bombB is BombLine)
                {
                    yield return Line_Tornado_BombExploudeRoutine(bombA);
                }
                else if (bombA is BombCross && bombB is Tornado || bombA is Tornado && bombB is BombCross)
                {
                    yield return Cross_Tornado_BombExploudeRoutine(bombA);
                }
            }
            
            yield return new WaitForSeconds(0.1f);
            
            if (lockInput) ControlAssistant.UnlockInput();
        }


        /// <summary>
        /// Spawns the line effect, waits 0.05 s, then sweeps the bomb's row or column. Every
        /// chained member access is null-checked, since the bomb or its chip may be gone by the
        /// time the routine runs.
        /// </summary>
        IEnumerator LineBombExploudeRoutine(BombLine bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            // Pool 1 holds the vertical line effect and pool 0 the horizontal one.
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[bomb.lineDirection == BombLine.Directions.Vertical ? 1 : 0]
                .GetObject()
                .Spawn(null, bomb.transform.position);
            // A flipped bomb mirrors the effect on the x axis; otherwise the scale is reset,
            // because pooled effects may come back with an earlier flip.
            if (bomb.IsFlipped && eff)
            {
                eff.transform.localScale = new Vector3(-1, 1, 1);
            }
            else if (eff)
            {
                eff.transform.localScale = new Vector3(1, 1, 1);
            }

            if (eff != null && bomb && bomb.GetChip() && bomb.GetChip().parentSlot && bomb.GetChip().parentSlot.slot)
            {
                // Sorting order falls by 5 per row, so effects on rows with a larger y draw
                // beneath those on rows with a smaller y.
                eff.AddToOrder(-5*bomb.GetChip().parentSlot.slot.y);
            }

            yield return new WaitForSeconds(0.05f);
            
            if (bomb && bomb.GetChip() && bomb.GetChip().parentSlot && bomb.GetChip().parentSlot.slot)
            {
                yield return LineExplodeRoutine(bomb.GetChip().parentSlot.slot, bomb.lineDirection, BoosterType.Bomb_line, bomb.timeWaitNext);
            }

            if (eff != null)
            {
                // Despawn is called by name after 1.5 s, so the effect is returned to its pool
                // without this coroutine waiting for it.
                eff.Invoke("Despawn", 1.5f);
            }
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }


        /// <summary>
        /// Uses pool 2 and sweeps the four straight sides in the order given by
        /// prioritySideExplode. The enum values are cast to ints and used as side indices in
        /// CrossExplodeRoutine.
        /// </summary>
        IEnumerator CrossBombExploudeRoutine(BombCross bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[2]
                .GetObject()
                .Spawn(null, bomb.transform.position);
            eff.AddToOrder(-5*bomb.GetChip().parentSlot.slot.y);

            yield return new WaitForSeconds(0.1f);
            
            yield return CrossExplodeRoutine(bomb.GetChip().parentSlot.slot, bomb.Radius, Array.ConvertAll(bomb.prioritySideExplode, x => (int)x), BoosterType.Bomb_Cross, bomb.timeWaitNext);
            
            yield return new WaitForSeconds(0.25f);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Uses pool 3 and destroys bomb.percent of the simple chips at random, one every
        /// timeWaitNext seconds.
        /// </summary>
        IEnumerator TornadoExploudeRoutine(Tornado bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[3]
                .GetObject()
                .Spawn(null, bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);

            yield return RandomExplodeRoutine(bomb.GetChip().parentSlot.slot, bomb.percent, BoosterType.Tornado, bomb.timeWaitNext);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        #region Two bomb routines

        /// <summary>
        /// Two full line sweeps through the bomb slot: the horizontal one runs alongside, and only
        /// the vertical one is awaited. Each sweep processes the center slot itself as well.
        /// </summary>
        IEnumerator Line_Line_BombExploudeRoutine(BombBase bomb)
        {
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[4]
                .GetObject()
                .Spawn(null, bomb.transform.position);

            float timeWaitNext = 0.05f;
            StartCoroutine(LineExplodeRoutine(bomb.GetChip().parentSlot.slot, BombLine.Directions.Horisontal, BoosterType.Bomb_line, timeWaitNext));
            yield return LineExplodeRoutine(bomb.GetChip().parentSlot.slot, BombLine.Directions.Vertical, BoosterType.Bomb_line, timeWaitNext);

            if (eff != null)
            {
                eff.Invoke("Despawn", 3);
            }
        }

        IEnumerator Cross_Cross_BombExploudeRoutine(BombBase bomb)
        {
            // new int[2] is {0, 0}, so the first wave hits the center and its four straight
            // neighbours.
            int[][] explodeMaskFirstWave = new[]
            {
                new int[2],
                new[] {-1, 0},
                new[] {0, 1},
                new[] {1, 0},
                new[] {0, -1}
            };
            int[][] explodeMaskSecondWave = new[]
            {
                new[] {-1, 1},
                new[] {1, 1},
                new[] {1, -1},
                new[] {-1, -1}
            };
            // The third wave uses the eight knight-move offsets. Together the three waves cover 17
            // cells of the 5x5 square around the center: all of it except the four corners and the
            // four cells two steps away in a straight line.
            int[][] explodeMaskThirdWave = new[]
            {
                new[] {-2, 1},
                new[] {-1, 2},
                new[] {1, 2},
                new[] {2, 1},
                new[] {2, -1},
                new[] {1, -2},
                new[] {-1, -2},
                new[] {-2, -1}
            };
            MonoSingleton<SessionAssistant>.Instance.animate++;
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[5]
                .GetObject()
                .Spawn(null, bomb.transform.position);
            eff.AddToOrder(-5*bomb.GetChip().parentSlot.slot.y);

            // The collider component is optional on this effect; when present it is given the
            // field bounds.
            EffectColliders colliders = eff.GetComponent<EffectColliders>();
            if (colliders)
            {
                colliders.Setup(FieldAssistant.bounds);
            }
            
            yield return new WaitForSeconds(0.2f);

            float timeInsideWave = 0f;
            float timeAfterWave = 0.2f;
            // Every MaskExplodeRoutine call also runs ProcessBooster on the center slot, so the
            // center is processed once per wave.
            yield return MaskExplodeRoutine(bomb.GetChip().parentSlot.slot, explodeMaskFirstWave, BoosterType.Bomb_Cross, timeInsideWave);
            yield return new WaitForSeconds(timeAfterWave);

            timeAfterWave = 0.235f;
            yield return MaskExplodeRoutine(bomb.GetChip().parentSlot.slot, explodeMaskSecondWave, BoosterType.Bomb_Cross, timeInsideWave);
            yield return new WaitForSeconds(timeAfterWave);

            timeAfterWave = 0.05f;
            yield return MaskExplodeRoutine(bomb.GetChip().parentSlot.slot, explodeMaskThirdWave, BoosterType.Bomb_Cross, timeInsideWave);
            yield return new WaitForSeconds(timeAfterWave);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// A pair of tornadoes destroys 90 % of the simple chips on the field, spaced 0.03 s apart.
        /// </summary>
        IEnumerator Tornado_Tornado_BombExploudeRoutine(BombBase bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[6]
                .GetObject()
                .Spawn(null, bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);

            float percent = 0.9f;
            float timeWaitNext = 0.03f;
            
            yield return RandomExplodeRoutine(bomb.GetChip().parentSlot.slot, percent, BoosterType.Tornado, timeWaitNext);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// A line and a cross together sweep lines with depth 2, so each line is two cells thick.
        /// Horizontally this covers rows sy and sy+1, and vertically columns sx and sx+1, because
        /// the second depth step is offset by CalculateMultiplier(0) = 1.
        /// </summary>
        IEnumerator Line_Cross_BombExploudeRoutine(BombBase bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[7]
                .GetObject()
                .Spawn(null, bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);

            EffectColliders colliders = eff.GetComponent<EffectColliders>();
            if (colliders)
            {
                colliders.Setup(FieldAssistant.bounds);
            }
            
            yield return new WaitForSeconds(0.15f);

            float timeWaitNext = 0.095f;
            StartCoroutine(LineExplodeRoutine(bomb.GetChip().parentSlot.slot, BombLine.Directions.Horisontal, BoosterType.Bomb_line, timeWaitNext, 2));
            yield return LineExplodeRoutine(bomb.GetChip().parentSlot.slot, BombLine.Directions.Vertical, BoosterType.Bomb_line, timeWaitNext, 2);

            yield return new WaitForSeconds(0.1f);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// After a 25 % random blast, three random slots get a new powerup of type 1 or 2, because
        /// Random.Range with ints excludes its upper bound 3. The powerups are marked with zero
        /// energy as spawned by another bomb and handed to CollapsePowerups.
        /// </summary>
        IEnumerator Line_Tornado_BombExploudeRoutine(BombBase bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[8]
                .GetObject()
                .Spawn(null, bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);

            float percent = 0.25f;
            float timeWaitNext = 0.08f;
            yield return RandomExplodeRoutine(bomb.GetChip().parentSlot.slot, percent, BoosterType.Tornado, timeWaitNext);
            List<Slot> slotsForReplace = FieldAssistant.main.GetRandomSlots(3, true, false, false);
            List<Chip> chips = new List<Chip>();
            foreach (Slot slot in slotsForReplace)
            {
                Chip chip = FieldAssistant.main.AddPowerup(slot.x, slot.y, Random.Range(1, 3));
                chips.Add(chip);
                BombBase b = chip.GetComponent<BombBase>();
                if (b != null)
                {
                    b.Energy = 0;
                    b.SpawnedFromAnotherBomb = true;
                }
            }

            // CollapsePowerups is started, not awaited, so animate is lowered before the new
            // powerups are destroyed.
            StartCoroutine(CollapsePowerups(chips));
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Same as the line and tornado combo, except that every new powerup is type 3 and the
        /// blast steps are 0.1 s apart.
        /// </summary>
        IEnumerator Cross_Tornado_BombExploudeRoutine(BombBase bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[9]
                .GetObject()
                .Spawn(null, bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);

            float percent = 0.25f;
            float timeWaitNext = 0.1f;
            yield return RandomExplodeRoutine(bomb.GetChip().parentSlot.slot, percent, BoosterType.Tornado, timeWaitNext);
            List<Slot> slotsForReplace = FieldAssistant.main.GetRandomSlots(3, true, false, false);
            List<Chip> chips = new List<Chip>();
            foreach (Slot slot in slotsForReplace)
            {
                Chip chip = FieldAssistant.main.AddPowerup(slot.x, slot.y, 3);
                chips.Add(chip);
                BombBase b = chip.GetComponent<BombBase>();
                if (b != null)
                {
                    b.Energy = 0;
                    b.SpawnedFromAnotherBomb = true;
                }
            }

            StartCoroutine(CollapsePowerups(chips));
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        #endregion

        /// <summary>
        /// Turns a step count into a signed distance that alternates outward: 0 to 1, 1 to -1, 2 to
        /// 2, 3 to -2, 4 to 3.
        /// </summary>
        private int CalculateMultiplier(int counter)
        {
            int sign = counter % 2 == 0 ? 1 : -1;
            return (counter / 2 + 1) * sign;
        }

        /// <summary>
        /// Sweeps outward from the bomb slot along one axis. maxSize is twice the field width or
        /// height, so the alternating offsets reach both edges from any start position. Positions
        /// outside the field give null entries, which DoActionForSlot ignores.
        /// </summary>
        IEnumerator LineExplodeRoutine(Slot bombSlot, BombLine.Directions direction, BoosterType type, float timeWaitNext = 0.1f, int depth = 1)
        {
            Field currField = FieldAssistant.main.field;
            int[] offset = direction == BombLine.Directions.Horisontal ? new[] {1, 0} : new[] {0, 1};
            int sx = bombSlot.x;
            int sy = bombSlot.y;

            bombSlot.ProcessBooster(type);

            // For example, a width of 8 gives 16 steps: the center, then +1, -1, +2, -2 and so on
            // up to +8 and -8.
            int maxSize = (direction == BombLine.Directions.Horisontal ? currField.width : currField.height) * 2;

            Slot[,] slotsForExplode = new Slot[maxSize, depth];

            int nx = sx;
            int ny = sy;
            for (int ptr = 0; ptr < maxSize; ptr++)
            {
                // baseDepth is updated after the position is computed, so depth row 0 uses offset
                // 0, row 1 uses +1 and row 2 uses -1, perpendicular to the sweep.
                int baseDepth = 0;
                for (int j = 0; j < depth; j++)
                {
                    if (ptr > 0)
                    {
                        int sign = ptr % 2 == 0 ? 1 : -1;
                        int mul = CalculateMultiplier(ptr - 1);

                        nx = sx + offset[0] * mul + baseDepth * offset[1];
                        ny = sy + offset[1] * mul + baseDepth * offset[0];
                    }
                    else
                    {
                        nx = sx + baseDepth * offset[1];
                        ny = sy + baseDepth * offset[0];
                    }

                    baseDepth = CalculateMultiplier(j);
                    slotsForExplode[ptr, j] = FieldAssistant.main.GetSlot(nx, ny);
                }
            }

            // Input is released before the sweep ends. With width 8 and timeWaitNext 0.05, the
            // unlock comes after 0.05 * 6.4 = 0.32 s, while the sweep's eight pauses take 0.4 s.
            StartCoroutine(UnlockInput(timeWaitNext * (maxSize / 2.5f)));  

            for (int i = 0; i < maxSize; i++)
            {
                // The pause follows odd steps only, so cells fire in pairs: center and +1, then -1
                // and +2, then -2 and +3.
                bool wait = i % 2 == 0 ? false : true;

                for (int d = 0; d < depth; d++)
                {
                    DoActionForSlot(slotsForExplode[i, d], BoosterType.Bomb_line);
                }

                if (wait)
                    yield return new WaitForSeconds(timeWaitNext);
            }
        }

        /// <summary>
        /// Collects radius cells along each straight side into blocks of radius entries, side i
        /// occupying indices i*radius to i*radius + radius - 1. Sides are then fired whole, in the
        /// order of prioritySideExplode, with a pause after each side.
        /// </summary>
        IEnumerator CrossExplodeRoutine(Slot bombSlot, int radius, int[] prioritySideExplode, BoosterType type, float timeWaitNext = 0.1f)
        {
            Field currField = FieldAssistant.main.field;
            int[,] offset = bombSlot.straightSidesOffsets;
            int sx = bombSlot.x;
            int sy = bombSlot.y;
            
            bombSlot.ProcessBooster(type);

            // The size assumes four rows in straightSidesOffsets; ptr still advances for missing
            // slots, so each side keeps its block position and the gaps stay null.
            Slot[] slotForExplode = new Slot[radius * 4];
            int ptr = 0;
            for (int i = 0; i < offset.GetLength(0); i++)
            {
                for (int j = 1; j <= radius; j++)
                {
                    int nx = sx + offset[i, 0] * j;
                    int ny = sy + offset[i, 1] * j;

                    Slot s = FieldAssistant.main.GetSlot(nx, ny);
                    if (s != null)
                    {
                        slotForExplode[ptr] = s;
                    }

                    ptr++;
                }
            }
            
            // Integer division: four listed sides unlock input after 2 * timeWaitNext, and three
            // sides after 1 * timeWaitNext.
            StartCoroutine(UnlockInput(timeWaitNext * (prioritySideExplode.Length/2)));    
            
            foreach (int sideNum in prioritySideExplode)
            {
                for (int i = 0; i < radius; i++)
                {
                    Slot s = slotForExplode[sideNum * radius + i];
                    if (s != null)
                    {
                        DoActionForSlot(s, BoosterType.Bomb_Cross);
                    }
                }
                yield return new WaitForSeconds(timeWaitNext);
            }
        }

        /// <summary>
        /// The target count is the share of slots holding a simple chip, rounded down: 40 such
        /// chips with percent 0.25 give 10. The wait comes before each hit, so the first slot is
        /// processed only after timeWaitNext.
        /// </summary>
        IEnumerator RandomExplodeRoutine(Slot bombSlot, float percent, BoosterType type, float timeWaitNext = 0.1f)
        {
            int chipsCount = FieldAssistant.main.allSlotsForChip.Count((slot) => (slot.GetChip() != null && Utils.IsSimpleChip(slot.GetChip().chipType)));
            int needChipsCount = (int) (chipsCount * percent);
            
            bombSlot.ProcessBooster(type);
            List<Slot> slotsForExplode = new List<Slot>();
            slotsForExplode = FieldAssistant.main.GetRandomSlots(needChipsCount, true, false, true);
            foreach (var s in slotsForExplode)
            {
                yield return new WaitForSeconds(timeWaitNext);
                DoActionForSlot(s, type, true);
            }
        }

        /// <summary>
        /// Processes every slot of the (2r+1) by (2r+1) square around the bomb, column by column,
        /// as dynamite, one every timeWaitNext. The given type is applied only to the center slot.
        /// </summary>
        IEnumerator SqareExplodeRoutine(Slot bombSlot, int radius, BoosterType type, float timeWaitNext = 0.1f)
        {
            Field currField = FieldAssistant.main.field;
            int[,] offset = bombSlot.straightSidesOffsets;
            int sx = bombSlot.x;
            int sy = bombSlot.y;
            
            bombSlot.ProcessBooster(type);
            List<Slot> slotForExplode = new List<Slot>();

            int startx = sx - radius;
            int starty = sy - radius;
            
            int endx = sx + radius;
            int endy = sy + radius;
            
            for (int j = startx; j <= endx; j++)
            {
                for (int jj = starty; jj <= endy; jj++)
                {
                    Slot s = FieldAssistant.main.GetSlot(j, jj );
                    if (s != null)
                    {
                        slotForExplode.Add(s);
                    }

                }
            }
            
            foreach (var s in slotForExplode)
            {
                DoActionForSlot(s, BoosterType.Dynamite);
                yield return new WaitForSeconds(timeWaitNext);
            }
        }

        /// <summary>
        /// Builds a diamond: the row half-width grows by one per row up to the center row, then
        /// shrinks. For radius 2 the rows hold 1, 3, 5, 3 and 1 cells, 13 in total, each processed
        /// as lightning.
        /// </summary>
        IEnumerator RhombExplodeRoutine(Slot bombSlot, int radius, BoosterType type, float timeWaitNext = 0.1f)
        {
            Field currField = FieldAssistant.main.field;
            int[,] offset = bombSlot.straightSidesOffsets;
            int sx = bombSlot.x;
            int sy = bombSlot.y;
            
            bombSlot.ProcessBooster(type);
            List<Slot> slotForExplode = new List<Slot>();

            int starty = sy - radius;
            int endy = sy + radius;

            int mixOffset = 0;
            for (int y = starty; y <= endy; y++)
            {
                int startx = sx - mixOffset;
                int endx = sx + mixOffset;
                for (int x = startx; x <= endx; x++)
                {
                    Slot s = FieldAssistant.main.GetSlot(x, y);
                    if (s != null)
                    {
                        slotForExplode.Add(s);
                    }
                }

                // The center row already counts as y >= sy, so the width starts shrinking right
                // after it.
                mixOffset += y >= sy ? -1 : 1;
            }
            
            foreach (var s in slotForExplode)
            {
                DoActionForSlot(s, BoosterType.Lightning);
                yield return new WaitForSeconds(timeWaitNext);
            }
        }
        /// <summary>
        /// Offsets in the mask are relative to the bomb slot; offsets that give no slot are dropped
        /// before any waiting starts.
        /// </summary>
        IEnumerator MaskExplodeRoutine(Slot bombSlot, int[][] mask, BoosterType type, float timeWaitNext = 0.1f)
        {
            int sx = bombSlot.x;
            int sy = bombSlot.y;

            bombSlot.ProcessBooster(type);
            List<Slot> slotForExplode = new List<Slot>();

            foreach (var arr in mask)
            {
                int nx = sx + arr[0];
                int ny = sy + arr[1];

                Slot s = FieldAssistant.main.GetSlot(nx, ny);
                if (s != null)
                {
                    slotForExplode.Add(s);
                }
            }
            foreach (var s in slotForExplode)
            {
                DoActionForSlot(s, type);
                yield return new WaitForSeconds(timeWaitNext);
            }
        }

        /// <summary>
        /// Berry chips are matched rather than hit by the booster. Every other chip has
        /// powerupCombo cleared first, then the slot processes the booster; a null slot is skipped.
        /// </summary>
        void DoActionForSlot(Slot slot, BoosterType type, bool checkNear = false)
        {
            if (slot != null)
            {
                Chip chip = slot.GetChip();
                if (chip && chip.chipType == "Berry")
                {
                    slot.ProcessMatch(checkNear);
                }
                else
                {
                    if (chip)
                    {
                        chip.powerupCombo = false;
                    }

                    slot.ProcessBooster(type, checkNear);
                }
            }
        }
       
        #endregion

        /// <summary>
        /// Waits a frame at a time until the session reports CanIWait, bumps EventCount, then
        /// destroys each powerup that still exists with powerupCombo cleared.
        /// </summary>
        IEnumerator CollapsePowerups(List<Chip> powerUp)
        {
            while(!MonoSingleton<SessionAssistant>.Instance.CanIWait())
            {
                yield return 0;
            }

            SessionAssistant.EventCount++;
            foreach (var chip in powerUp)
            {
                if (chip)
                {
                    chip.powerupCombo = false;
                    chip.DestroyChip();
                }
            }
        }
        
        /// <summary>
        /// Skipped when no HUD controller instance exists, so combos also work without the HUD
        /// loaded.
        /// </summary>
        void PlayPanelCharacterAction()
        {
            if (HUDController.HasInstance)
            {
                HUDController.GetProgressPanel().PlayCharacterAction();
            }
        }

        #endregion
    }
}
