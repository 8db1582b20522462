/*
 * Keeps the spawn weights of the level's chip types and draws random chip ids from them. Simple
 * chips have relative integer weights that Update turns into cumulative borders normalized to 1.
 * Extra chips have weights read as percentages, and their borders are not normalized. Every change
 * through AddChip, AddExtraChip, RemoveChip or SetProbability reruns Update. The random draws walk
 * the lists, comparing a Unity random value against those borders. State is static, so it is
 * shared by all callers until Initialize or Clear replaces it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public static class ChipSet
    {
        private static List<Probability> chipsProbability = new List<Probability>();
        private static List<Probability> extraChipsProbability = new List<Probability>();
        /// <summary>
        /// Gates the extra list in HasChip, GetRandomChipId and Update. It is set by AddExtraChip
        /// and cleared when the last extra is removed or on Clear.
        /// </summary>
        private static bool hasExtraChips = false;

        public static void Initialize(Match3Level.FieldData fieldData)
        {
            // Starts from empty lists. Duplicate ids in the level data overwrite earlier ones, so
            // the last probability wins.
            Clear();

            if (fieldData.chipSet != null)
            {
                foreach (Match3Level.Chip chip in fieldData.chipSet)
                    AddChip(chip.num, chip.probability);
            }
        }

        public static void AddChip(int num, int probability)
        {
            // An existing id keeps its position in the list and only has its weight replaced.
            var chip = chipsProbability.Find(x => x.num == num);

            if (chip == null)
                chipsProbability.Add(new Probability { num = num, probability = probability });
            else
                chip.probability = probability;

            Update();
		}

		public static void AddExtraChip(int num, int probability)
		{
			var chip = extraChipsProbability.Find(x => x.num == num);

			if (chip == null)
				extraChipsProbability.Add(new Probability { num = num, probability = probability });
			else
				chip.probability = probability;

			hasExtraChips = true;

			Update();
		}

		public static void RemoveChip(int num)
        {
            var chip = chipsProbability.Find(x => x.num == num);

            if (chip != null)
            {
                chipsProbability.Remove(chip);
            }
            else
            {
                // Reached only when the id is not a simple chip, so an id present in both lists is
                // removed only from the simple one.
                chip = extraChipsProbability.Find(x => x.num == num);

                if (chip != null)
                {
                    extraChipsProbability.Remove(chip);
                    hasExtraChips = extraChipsProbability.Count > 0;
                }
            }

            Update();
		}

        public static bool HasChip(int num)
        {
            return chipsProbability.Exists(x => x.num == num) ||
                hasExtraChips && extraChipsProbability.Exists(x => x.num == num);
        }

        public static void Clear()
        {
            chipsProbability.Clear();
            extraChipsProbability.Clear();
            hasExtraChips = false;
        }

        public static int GetRandomChipId()
        {
            float random = UnityEngine.Random.value;

            // Extra chips are tried first against their raw percentage borders. Extras of 10 and
            // 20 give borders 0.10 and 0.30, so a value of 0.25 picks the second. A value of 0.5
            // falls through, and a new value is drawn for the simple chips.
            if (hasExtraChips)
            {
                for (int i = 0; i < extraChipsProbability.Count; i++)
                {
                    if (extraChipsProbability[i].border >= random)
                        return extraChipsProbability[i].num;
                }

                random = UnityEngine.Random.value;
            }

            for (int i = 0; i < chipsProbability.Count; i++)
            {
                if (chipsProbability[i].border >= random)
                    return chipsProbability[i].num;
            }
			
            // Returns id 0 when no border reaches the value, as with an empty list.
            return 0;
		}

        public static int GetRandomSimpleChipId()
        {
            // Ignores extra chips entirely.
            float random = UnityEngine.Random.value;

            for (int i = 0; i < chipsProbability.Count; i++)
            {
                if (chipsProbability[i].border >= random)
                    return chipsProbability[i].num;
            }

            return 0;
        }

        public static float GetProbability(int num)
        {
            var simple = chipsProbability.Find(i => i.num == num);
            if (simple != null)
            {
                return simple.probability;
            }

            var extra = extraChipsProbability.Find(i => i.num == num);
            if (extra != null)
            {
                return extra.probability;
            }

            // The id must be present in one of the two lists.
            throw new IndexOutOfRangeException();
        }

        public static void SetProbability(int num, float weight)
        {
            var simple = chipsProbability.Find(i => i.num == num);
            if (simple != null)
            {
                // Fractional weights are truncated. A result below 1 becomes 0, which Update then
                // replaces with 100.
                simple.probability = (int) weight;
                Update();
            }
            else
            {
                var extra = extraChipsProbability.Find(i => i.num == num);

                if (extra != null)
                {
                    extra.probability = (int) weight;
                    Update();
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }

        public static List<KeyValuePair<int, float>> GetColorWeightlist()
        {
            // Only simple chips are returned. The list is a new copy on each call, so callers may
            // sort it freely.
            var result = new List<KeyValuePair<int, float>>(chipsProbability.Count + extraChipsProbability.Count);
            
            for (int i = 0; i < chipsProbability.Count; i++)
            {
                result.Add(new KeyValuePair<int, float>(chipsProbability[i].num, chipsProbability[i].probability));
            }

            return result;
        }

        private static void Update()
        {
            float sum = 0f;
            foreach (var c in chipsProbability)
            {
                // Non-positive weights are rewritten to 100 in place, which keeps sum above zero
                // for any non-empty list.
                if (c.probability <= 0)
                    c.probability = 100;

                sum += c.probability;
            }

            float lastBorder = 0;
            foreach (var c in chipsProbability)
            {
                // Example: weights 100, 100, 200 sum to 400 and give borders 0.25, 0.5 and 1.0.
                lastBorder += c.probability / sum;
                c.border = lastBorder;
            }

            if (hasExtraChips)
            {
                lastBorder = 0;
                // Extras are sorted by ascending weight, and their borders are cumulative
                // percentages, so the total can fall short of 1 or exceed it. Any value past the
                // last extra border goes to the simple chips.
                if (extraChipsProbability.Count > 1)
                    extraChipsProbability.Sort((a, b) => a.probability - b.probability);

                foreach (var c in extraChipsProbability)
                {
                    lastBorder += c.probability / 100f;
                    c.border = lastBorder;
                }
            }
        }

        /// <summary>
        /// num is the chip id, probability its integer weight, and border the upper cumulative
        /// bound used by the random draws.
        /// </summary>
        private class Probability
        {
            public int num;
            public int probability;
            public float border;
        }
    }
}
