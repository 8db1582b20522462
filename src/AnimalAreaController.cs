/*
 * Builds per-area data from the quest system's animal area packs, stores it by area key, and holds
 * whichever area's data is active.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;
using Assets.Scripts.Quests;

public class AnimalAreaController
{
    public AnimalAreaData activeData;

    public Dictionary<string, AnimalAreaData> animalAreas = new Dictionary<string, AnimalAreaData>();

    public AnimalAreaData GetData(string key)
    {
        if (animalAreas.ContainsKey(key))
        {
            return animalAreas[key];
        }

        return null;
    }

    public bool TryGetData(string key, out AnimalAreaData data)
    {
        // Reset first, so a missing key or a stored null value gives false with data left null.
        data = null;

        if (animalAreas.ContainsKey(key))
        {
            data = animalAreas[key];
        }

        return (data != null);
    }

    public void LoadFromQuestSystem(QuestSystem system)
    {
        foreach (var pack in system.AnimalAreaPacks)
        {
            var data = new AnimalAreaData
            {
                key = pack.Key,
                questPack = pack.Value
            };

            // Add throws on a repeated key, e.g. when the same packs are loaded twice.
            animalAreas.Add(pack.Key, data);
        }
    }
}
