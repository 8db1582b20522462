/*
 * Named group of conditions; GetMatch3FUE returns the first condition whose level, type and key
 * all match exactly, or null when none does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    [Serializable]
    public class FUEMatch3Data
    {
        public string name;
        public List<FUEMatch3Condition> conditions = new List<FUEMatch3Condition>();

        public virtual FUEMatch3Condition GetMatch3FUE(int level, Match2Type match2Type, string match2Key = "")
        {
            var fue = conditions.Find(x => x.level == level && x.match2Type == match2Type && x.match2Key == match2Key);

            return fue;
        }
    }
}
