/*
 * Static gateway to achievements and leaderboards. The platform object is created on the first
 * read of SocialServicesPlatform and reused afterwards; by default it is the Google Play
 * implementation. Leaderboard scores go through Unity's Social API, and achievements go through
 * the platform object.
 */
using System;
using static Achievements;
using UnityEngine;

public static class SocialServices
{
    private static ISocialServicePlatform _socialServicesPlatform;
	public static ISocialServicePlatform SocialServicesPlatform
    {
        get
        {
            if (_socialServicesPlatform == null)
            {
                _socialServicesPlatform = GetDefaultSocialServicesPlatform();
            }

            return _socialServicesPlatform;
        }
    }

    private static ISocialServicePlatform GetDefaultSocialServicesPlatform()
    {
        // Default
        return new AndroidGooglePlaySocialServicesPlatform();
    }

    /// <summary>
    /// Picks the leaderboard id by runtime platform; on any other platform the id stays empty. The
    /// score is sent only if the local user is authenticated and leaderboards are supported;
    /// otherwise onSend is not called.
    /// </summary>
    public static void PostLevelToLeaderBoard(int level, Action<bool> onSend = null)
    {
        string leaderBoardId = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                leaderBoardId = ConstantsSocial.LEADERBOARD_LEVELS_ID_ANDROID;
                break;

            case RuntimePlatform.IPhonePlayer:
                leaderBoardId = ConstantsSocial.LEADERBOARD_LEVELS_ID_IOS;
                break;
        }

        if (Social.localUser.authenticated && SocialServicesPlatform.IsLeaderboardSupported())
            Social.Active.ReportScore(level, leaderBoardId, onSend ?? ((s) => { }));
    }

    /// <summary>
    /// Calls onSend(false) when the user is not authenticated; when achievements are unsupported,
    /// onSend is not called at all.
    /// </summary>
    public static void TrySendCompleteAchievement(AchievementData achievementData, Action<bool> onSend)
    {
        DebugHelper.Log("TrySendCompleteAchievement " + achievementData.Id.ToString(), DebugLogType.Achievement);
        if (SocialServicesPlatform.IsAchievementsSupported())
        {
            if (SocialServicesPlatform.IsAuthenticated())
            {
                SocialServicesPlatform.ReportProgress(achievementData, onSend);
            }
            else
                onSend(false);
        }
    }
}
