/*
 * Social platform contract: init and authenticate with bool callbacks, cache and query the local
 * user id, report scores and achievement progress, and report which features are supported.
 */
using System;
using static Achievements;

public interface ISocialServicePlatform
{
	string CacheLocalUserId { get; set; }

	void Init(Action<bool> cb);

	void Authenticate(Action<bool> cb);

	void Disconnect();

	bool IsAuthenticated();

	bool IsActive();

	bool IsUserIdCached();

	string GetLocalUserId();

	void CacheUser();

	void ReportScore(long score, string board, Action<bool> callback);

	bool IsAchievementsSupported();

	bool IsLeaderboardSupported();

	void ReportProgress(AchievementData achievementData, Action<bool> callback);
}
