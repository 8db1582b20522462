using System;
using static Achievements;
using UnityEngine;

/// <summary>
/// Game services through the platform's social API (Social.localUser / Social.Active), as on Android
/// with Google Play Games. Achievements and leaderboards are used only when the game runs on Android;
/// elsewhere they count as unsupported. The signed-in user's id is cached in PlayerPrefs, so the
/// account stays known until Disconnect.
/// </summary>
public class AndroidGooglePlaySocialServicesPlatform : ISocialServicePlatform
{
	private const double COMPLETE_PROGRESS = 100.0;

	public string CacheLocalUserId
	{
		get { return PlayerPrefs.GetString(Constants.PLAYER_PREFS_CACHE_LOCAL_USER_ID, string.Empty); }
		set { PlayerPrefs.SetString(Constants.PLAYER_PREFS_CACHE_LOCAL_USER_ID, value); }
	}

	public void Init(Action<bool> cb)
	{
		cb(IsAuthenticated());
	}

	/// <summary>
	/// Asks the platform to sign the user in; the answer says whether a user is signed in.
	/// </summary>
	public void Authenticate(Action<bool> cb)
	{
		Social.localUser.Authenticate(cb);
	}

	public void Disconnect()
	{
		PlayerPrefs.DeleteKey(Constants.PLAYER_PREFS_CACHE_LOCAL_USER_ID);
	}

	public bool IsAuthenticated()
	{
		return Social.localUser.authenticated;
	}

	public bool IsActive()
	{
		return IsAuthenticated() && IsUserIdCached();
	}

	public bool IsUserIdCached()
	{
		return !string.IsNullOrEmpty(CacheLocalUserId);
	}

	public string GetLocalUserId()
	{
		return IsAuthenticated() ? Social.localUser.id : null;
	}

	/// <summary>
	/// Keeps the signed-in user's id; nothing when nobody is signed in.
	/// </summary>
	public void CacheUser()
	{
		if (IsAuthenticated())
			CacheLocalUserId = GetLocalUserId();
	}

	public void ReportScore(long score, string board, Action<bool> callback)
	{
		if (!IsAuthenticated() || !IsLeaderboardSupported())
		{
			callback(false);
			return;
		}
		Social.Active.ReportScore(score, board, callback);
	}

	public bool IsAchievementsSupported()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public bool IsLeaderboardSupported()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	/// <summary>
	/// Reports the achievement as complete under its Google Play id.
	/// </summary>
	public void ReportProgress(AchievementData achievementData, Action<bool> callback)
	{
		if (!IsAuthenticated() || string.IsNullOrEmpty(achievementData.GplayId))
		{
			callback(false);
			return;
		}
		Social.ReportProgress(achievementData.GplayId, COMPLETE_PROGRESS, callback);
	}
}
