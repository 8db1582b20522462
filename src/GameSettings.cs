/*
 * A ScriptableObject asset holds tunable game economy and feature values, plus lookup helpers over
 * its serialized collections. Booster prices, unlock levels and speed-up costs are found by linear
 * scans in which the first matching entry wins. Maximum match-3 levels are a list keyed by type
 * and key that can also grow at run time. The current themed skin is chosen by comparing each
 * skin's start date in the current year with the current time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;

public class GameSettings : ScriptableObject
{
    public int maxHearts;
    public int playableLevelsLimit;

    public int oneHeartPrice;
    public int heartRecoveryTime;
    public int inviteFriendsMinLevel;
    public int levels_between_invite_friends;
    public int max_display_attempts_invite_friends;

    public int facebook_login_reward_coins;
    public int facebook_reminder_min_level;
    public int levels_between_facebook_reminder;
    public int max_display_attempts_facebook_reminder;

    public int facebook_reminder_button_lifetime;

    public List<AdditionalMatch3Data> maxMatch3Levels;

    public string fueRecustomizationName;
    public int fueRecustomizationMatch3Level;

    public string fueRecustomizationBuildingName;

    public string fueHistoryPhotosName;
    public int fueHistoryPhotosMatch3Level;

    public Vector2 blastFueGlobalPosOffset;
    public Vector2 blastFueGlobalScaleOffset;


    public int[] rewardDays;
    public int[] rewardNDays;
    public List<TematicGameSkin> TematicGameSkins = new List<TematicGameSkin>();
    public List<Vector2> ChapterCameraLimits = new List<Vector2>();

    public BoosterSettings[] boosterSettings;
    public DealForFail[] failDeals;
    public int lostLizardDealPrice;

    public SpeedUpPrice[] speedUpPrices;
    public Color[] tileColors;

    public TournamentData TournamentSettings;

    public string RewardMailIdForVersionUpdate;
    public int minSupportedVersion;

    public int starsToCoinsPrice = 1000;
    /// <summary>
    /// Read-only view of the serialized starsToCoinsPrice field, which defaults to 1000.
    /// </summary>
    public int StarsToCoinsPrice { get { return starsToCoinsPrice; } }

    /// <summary>
    /// Returns the coins of the first entry with this type. A type missing from boosterSettings
    /// gets 9999.
    /// </summary>
    public int GetBoosterPrice(BoosterType type)
    {
        for (int i = 0; i < boosterSettings.Length; i++)
        {
            if (boosterSettings[i].type == type)
            {
                return boosterSettings[i].coins;
            }
        }

        return 9999;
    }

    /// <summary>
    /// A type missing from boosterSettings reports level 0.
    /// </summary>
    public int GetBoosterMinMatch3Level(BoosterType type)
    {
        for (int i = 0; i < boosterSettings.Length; i++)
        {
            if (boosterSettings[i].type == type)
            {
                return boosterSettings[i].minMatch3Level;
            }
        }

        return 0;
    }

    /// <summary>
    /// Both type and key must match. With no match, this returns 0 and logs an error only in debug
    /// mode.
    /// </summary>
    public int GetMaxMatch3Level(Match2Type type, string key)
    {
        var res = maxMatch3Levels.Find(x => (x.type == type) && (x.key == key));
        if (res != null)
            return res.level;
        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.LogError("Not Found max Match3 level");
        return 0;
    }

    /// <summary>
    /// Entries are appended without a duplicate check, and GetMaxMatch3Level returns the earliest
    /// matching entry.
    /// </summary>
    public void AddMaxMatch3Level(Match2Type type, string key, int maxLevel)
    {
        AdditionalMatch3Data data = new AdditionalMatch3Data() { key = key, type = type, level = maxLevel };
        maxMatch3Levels.Add(data);
    }

    /// <summary>
    /// Reports the first booster whose popup flag is set and whose minimum level equals
    /// currentLevel exactly. When none matches, this returns false and type is set to Lightning
    /// only to fill the out parameter.
    /// </summary>
    public bool IsNewBoosterUnlocked(int currentLevel, out BoosterType type)
    {
        bool result = false;

        for (int i = 0; i < boosterSettings.Length; i++)
        {
            if (boosterSettings[i].showUnlockPopup && boosterSettings[i].minMatch3Level == currentLevel)
            {
                type = boosterSettings[i].type;
                return true;
            }
        }

        type = BoosterType.Lightning;
        return result;
    }


    /// <summary>
    /// Returns the price of the first entry whose threshold is at or below timeLeft, so the array
    /// order decides the band. For example, with entries {3600: 10} then {600: 5}, a timeLeft of
    /// 7200 gives 10, 1000 gives 5, and 100 gives 0.
    /// </summary>
    public int GetSpeedUpPrice(int timeLeft)
    {
        for (int i = 0; i < speedUpPrices.Length; i++)
        {
            if (timeLeft >= speedUpPrices[i].timeLeft)
            {
                return speedUpPrices[i].priceValue;
            }
        }

        return 0;
    }

    public string GetCurrentTematicSkinName()
    {
        if (TematicGameSkins.Count == 0)
            return string.Empty;

        foreach (var skin in TematicGameSkins)
        {
            // Skins with month or day left at 0 are skipped.
            if (skin.StartSkinMonth == 0 || skin.StartSkinDay == 0)
                continue;

            // The start date is built in the current year. An invalid month or day combination
            // makes the DateTime constructor throw.
            int startDate = DateTimeUtils.DateTimeToUnixTime(new DateTime(DateTime.Now.Year, skin.StartSkinMonth, skin.StartSkinDay));
            int endDate = DateTimeUtils.GetCurrentTime();

            // The duration is added directly to the start value, so it is counted in the same
            // units as the time values being compared. The first skin whose window contains the
            // current time wins.
            if (startDate <= endDate && startDate + skin.TematicGameSkinDuration >= endDate)
                return skin.skinName;
        }

        return string.Empty;
    }

    #region Structs & Enums

    /// <summary>
    /// Per-booster entry read by the price, unlock-level and unlock-popup lookups above.
    /// </summary>
    [Serializable]
    public struct BoosterSettings
    {
        public BoosterType type;
        public int coins;
        public int minMatch3Level;
        public bool showUnlockPopup;
        public int tournamentScore;
    }


    [Serializable]
    public struct DealForFail
    {
        public int PackageIndex;
        public int BombLineCount;
        public int BombCrossCount;
        public int TornadoCount;
        public int LassoCount;
        public int price;
        public float time;
        public int moves;
    }

    /// <summary>
    /// Try multipliers default to 2 for the first try and 1.5 for the second.
    /// </summary>
    [Serializable]
    public class TournamentData
    {
        public string TournamentsPreFinalQuest;
        public string TournamentsFinalQuest;

        public float FirstTryMult = 2;
        public float SecondTryMult = 1.5f;
    }

    /// <summary>
    /// One speed-up band, matched by GetSpeedUpPrice when the remaining time is at least timeLeft.
    /// </summary>
    [Serializable]
    public struct SpeedUpPrice
    {
        public int timeLeft;
        public int priceValue;
    }

    /// <summary>
    /// Yearly themed skin window, made of a start day and month plus a duration.
    /// </summary>
    [Serializable]
    public struct TematicGameSkin
    {
        public string skinName;
        public int StartSkinDay;
        public int StartSkinMonth;
        public int TematicGameSkinDuration;
    }

    #endregion

}
