using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// Settings asset that holds, per event pack id, the conditions that unlock that pack.
    /// </summary>
    [CreateAssetMenu(menuName = "Quests/EventPackSettings")]
    public class EventPackSettings : ScriptableObject
    {
        [Serializable]
        public class PackConditions
        {
            public string packId;
            public List<ConditionNode> conditions = new List<ConditionNode>();
        }

        public List<PackConditions> packs = new List<PackConditions>();

        /// <summary>
        /// Adds the conditions set for this pack's id to the pack; a pack with none set stays
        /// unlocked.
        /// </summary>
        public void SetCondition(EventPack pack)
        {
            for (int i = 0; i < packs.Count; i++)
            {
                if (packs[i].packId == pack.Id)
                {
                    pack.Conditions.AddRange(packs[i].conditions);
                }
            }
        }
    }
}
