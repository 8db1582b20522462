/// <summary>
/// Account keyed by the device id, which serves as both its token and its user id.
/// </summary>
public class DefaultUserAccount : UserAccount
{
	public override string GetToken()
	{
		return GetUserId();
	}
	public override string GetUserId()
	{
		return AppUtils.GetDeviceId();
	}
}
