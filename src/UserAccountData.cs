/*
 * Snapshot of the player's linked account ids, filled from the Facebook SDK and the platform
 * social service when the object is constructed, and compared with another snapshot to detect a
 * change of account.
 */
using System;
using Facebook.Unity;
using static SocialServices;

public class UserAccountData
{
	public string FBUserId { get; set; }
	
	public string FBToken { get; set; }
	
	public string GooglePlayId { get; set; }
	
	public string GameCenterId { get; set; }
	
	public UserAccountData()
	{
		UpdateServicesData();
	}

	public void Init(Action<bool> callback)
	{
		// Fills the Facebook id and token only when no id is set yet and the SDK reports a login.
		if (string.IsNullOrEmpty(this.FBUserId) && FB.IsLoggedIn)
		{
			this.FBUserId = AccessToken.CurrentAccessToken.UserId;
			this.FBToken = AccessToken.CurrentAccessToken.TokenString;
		} 
	}

	public void UpdateServicesData()
	{
		// Each id becomes null when its service is not logged in or not active, so a logout shows
		// up as a change in IsChanged.
		FBUserId = FacebookActions.IsFacebookLoggedIn() ? AccessToken.CurrentAccessToken.UserId : null;
        FBToken = FacebookActions.IsFacebookLoggedIn() ? AccessToken.CurrentAccessToken.TokenString : null;
        GooglePlayId = SocialServicesPlatform.IsActive() ? SocialServicesPlatform.CacheLocalUserId : null;
	}

	public bool IsChanged(UserAccountData other)
	{
		DebugHelper.Log(string.Format("IsChanged FBOld: {0}; FB: {1};  GPOld: {2}; GP: {3}; GCOld: {4}; GC {5};", this.FBUserId, other.FBUserId, GooglePlayId, other.GooglePlayId, GameCenterId, other.GameCenterId), DebugLogType.Important);
		// The token is not compared, so a refreshed Facebook token alone does not count as a
		// change.
		return this.FBUserId != other.FBUserId || GooglePlayId != other.GooglePlayId  || GameCenterId != other.GameCenterId;
	}
}
