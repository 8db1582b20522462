/// <summary>
/// Base for account sources: subclasses supply a token and a user id, and by default an account is
/// active and authenticates as Device.
/// </summary>
public abstract class UserAccount
{
	public abstract string GetToken();
	public abstract string GetUserId();
	public virtual bool IsActive()
	{
		return true;
	}
	public virtual string GetServerAuthType()
	{
		return "Device";
	}
}
