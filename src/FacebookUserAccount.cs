/*
 * Account backed by the current Facebook access token and active only while Facebook reports a
 * login; its server auth type is Facebook.
 */
using Facebook.Unity;
public class FacebookUserAccount : UserAccount
{
	public override string GetToken()
	{
		return Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
	}
	public override string GetUserId()
	{
		return Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
	}
	public override bool IsActive()
	{
		return FacebookActions.IsFacebookLoggedIn();
	}
	public override string GetServerAuthType()
	{
		return "Facebook";
	}
}
