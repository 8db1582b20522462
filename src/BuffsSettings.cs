using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the AdditionalSteps and AdditionalBoosters buffs give at level start.
/// </summary>
public class BuffsSettings : ScriptableObject
{
    [Serializable]
    public class Boosters
    {
        public BoosterType boosterType;
        public int count = 1;
    }

    public int additionalSteps = 3;
    public List<Boosters> additionalBoosters = new List<Boosters>();
}
