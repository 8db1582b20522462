/*
 * Holds one animal area's coins, levels, quest pack and journal entry; TrySubstractCoins deducts
 * only when the balance covers the amount, and otherwise changes nothing.
 */
using Assets.Scripts.Quests;
using System;
using UnityEngine;

[System.Serializable]
public class AnimalAreaData
{
    public string key;
    public int currentCoins;
    public int currentLevel;
    public int maxLevel;

    public AnimalAreaPack questPack;

    public JournalAnimalArea journalAnimalArea;

    public bool TrySubstractCoins(int coins)
    {
        if (currentCoins >= coins)
        {
            currentCoins -= coins;
            return true;
        }

        return false;
    }
}
