/*
 * Tutorial node with a key, a repeat flag and a list of steps. GetMechanic returns the mechanic of
 * the first step whose condition matches the match type, type key, level and A/B group exactly.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEItem : Node
    {
        public string key;
        public bool shouldRepeat;
        
        public List<FUELevel> steps = new List<FUELevel>();

        public FUEMechanic GetMechanic(int level, Match2Type Match2Type, string match3TypeKey, string abGroup)
        {
            FUELevel condition =
                steps.Find(x =>
                    x.condition.match2Type == Match2Type && x.condition.match2TypeKey == match3TypeKey &&
                    x.condition.match2Level == level && x.condition.abGroup == abGroup);
            return condition.mechanic;
        }
    }
}
