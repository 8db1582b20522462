using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The passers-by that walk through the farm (Resources "Passers"): which character, where it
/// appears, and the idle actions it picks from at random.
/// </summary>
public class Passers : ScriptableObject
{
    [Serializable]
    public class PassersData
    {
        [Serializable]
        public class IdleActionData
        {
            public string name;
        }

        public string characterName;
        public string prefabName;
        public Vector3 spawnPosition;
        public List<IdleActionData> actions = new List<IdleActionData>();

        public bool CanGetRandomAction()
        {
            return actions.Count > 0;
        }

        public IdleActionData GetRandomAction()
        {
            return actions[UnityEngine.Random.Range(0, actions.Count)];
        }
    }

    public int maxPassers = 2;
    public float spawnInterval = 30f;
    public List<PassersData> passers = new List<PassersData>();
}
