/// <summary>
/// Transaction outcomes numbered from one, from Authorized at 1 through Error at 5.
/// </summary>
public enum TXN_RESULT
{
	Authorized = 1,
	Refused,
	Canceled,
	Pending,
	Error
}
