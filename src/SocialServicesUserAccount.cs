/// <summary>
/// Account that uses the social services platform's cached local user id as both its token and its
/// id, and is active whenever the platform is.
/// </summary>
public class SocialServicesUserAccount : UserAccount
{
	public override string GetToken()
	{
		return GetUserId();
	}
	public override string GetUserId()
	{
		return SocialServices.SocialServicesPlatform.CacheLocalUserId;
	}
	public override bool IsActive()
	{
		return SocialServices.SocialServicesPlatform.IsActive();
	}
}
