/*
 * Fulfilled once the current chapter's LocationIndex reaches the index read from the locationindex
 * attribute, so index 2 is met by 2 or 3.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.Serialization;

public class UnlockConditionLocationUnlocked : UnlockConditionBase
{
    public override bool IsFullfilled()
    {
        Chapter currentChapter = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter();
        return currentChapter.LocationIndex >= _locationIndex;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            // A missing attribute gives null, which Convert.ToInt32 turns into 0; a non-numeric
            // value is logged and returns false.
            _locationIndex = Convert.ToInt32(subtree.GetAttribute("locationindex"));
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }

        return false;
    }

    private int _locationIndex;
}
