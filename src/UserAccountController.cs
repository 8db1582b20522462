/*
 * Lazily created singleton that picks the first active account from a fixed priority list of
 * Facebook, social services and device accounts. It caches that account's token and id until
 * UpdateUserAccount is called again.
 */
using System;
public class UserAccountController
{
	private static UserAccountController _instance;
	private string _currentToken;
	private string _currentId;
	private UserAccount _currentAccount;
	private UserAccount[] _accounts;
	public static UserAccountController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserAccountController();
			}
			return _instance;
		}
	}
	public UserAccountController()
	{
		_accounts = new UserAccount[]
		{
			new FacebookUserAccount(),
			new SocialServicesUserAccount(),
			new DefaultUserAccount()
		};
		// Runs in the constructor so that the cached account, token and id are set before Instance
		// returns.
		UpdateUserAccount();
	}
	public UserAccount GetActualUserAccount()
	{
		return _currentAccount;
	}
	public string GetActualUserToken()
	{
		return _currentToken;
	}
	public string GetActualUserId()
	{
		return _currentId;
	}
	public string GetServerAuthType()
	{
		return _currentAccount.GetServerAuthType();
	}
	public bool UpdateUserAccount()
	{
		UserAccount currentAccount = _currentAccount;
		_currentAccount = GetActualAccount();
		_currentToken = _currentAccount.GetToken();
		_currentId = _currentAccount.GetUserId();
		// Compares account objects rather than ids, so a new token on the same account reports no
		// change.
		bool flag = currentAccount != _currentAccount;
		if (flag)
		{
			UnityEngine.Debug.Log("ACCOUNT CHANGED");
		}
		return flag;
	}
	private UserAccount GetActualAccount()
	{
		for (int i = 0; i < _accounts.Length; i++)
		{
			if (_accounts[i].IsActive())
			{
				return _accounts[i];
			}
		}
		// DefaultUserAccount keeps the base IsActive, which returns true, so the loop returns
		// before reaching this line.
		throw new Exception();
	}
}
