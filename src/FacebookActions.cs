/*
 * Wraps the Facebook Unity SDK for the game: starting it, logging in and out, fetching friend
 * lists, sending app requests for invites and lives, and pacing the invite and sign-in reminder
 * popups. Static fields hold the shared state: a cached login flag mirrored from FB.IsLoggedIn,
 * cached friend lists and several one-shot callbacks. A login starts in
 * LoginToFbWithInternetChecking or a TryOpen method, passes an internet check, reaches
 * FB.LogInWithReadPermissions and returns in FacebookOnLogin. That handler updates state, grants
 * rewards, fetches friends, raises OnFbLogin and then runs any pending deferred action once. FB
 * calls need the SDK initialised, which InitFbSdk does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Scripts.Core;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

public static class FacebookActions
{
	/// <summary>
	/// Receives the cached login state after a login attempt, a failed connection check, or an init
	/// that found an existing session.
	/// </summary>
	public delegate void FbLoginCallBack(bool succes);

	/// <summary>
	/// Decides whether a successful login grants coins; the choice waits in _rewardedType until
	/// FacebookOnLogin consumes it.
	/// </summary>
	public enum FbLoginRewardedType
	{
		None,
		RewardedCoins
	}

	public delegate void FbReminderCall();

	public enum RequestType
	{
		AskGift,
		IncomingGift
	}

	/// <summary>
	/// One friend entry, filled by ParseFriends from the Graph fields id, name, picture.data.url
	/// and picture.data.is_silhouette.
	/// </summary>
	public class FriendInfo
	{
		public string Id;
		public string Name;
		public string PictureUrl;
		public bool PictureIsSilhouette;
	}

	private const string FRIENDS_NOTIFICATION_TEXT_KEY = "InviteFriends.NotificationMessage";
	/// <summary>
	/// LoginToFbWithInternetChecking sets this even when the user is already logged in; it goes
	/// back to None only after coins are granted on a successful login.
	/// </summary>
	private static FbLoginRewardedType _rewardedType = FbLoginRewardedType.None;

	/// <summary>
	/// One-shot: InvokeFacebookFriendsReady calls it once and then sets it to null, so a caller
	/// must assign it again before each friends request.
	/// </summary>
	public static UnityAction<List<FriendInfo>> OnFacebookFriendsReady;

	public static UnityAction<bool> OnFacebookLoginReady;

	/// <summary>
	/// One-shot like OnFacebookFriendsReady; it is nulled after being called in
	/// FacebookGetInvitableFriends or ParseFriends.
	/// </summary>
	public static UnityAction<List<FriendInfo>> OnFacebookInvitableFriendsReady;

	/// <summary>
	/// Friends cache: an empty list makes FacebookGetFriendsList query the Graph API again;
	/// FriendsListCallback replaces it and FacebookLogout clears it.
	/// </summary>
	private static List<FriendInfo> _friends = new List<FriendInfo>();

	private static List<FriendInfo> _invitableFriends = new List<FriendInfo>();

	private static FbLoginCallBack _onFbLogin;

	private static Action _onFbLogout;

	private static FbReminderCall _onCallFbReminder;

	/// <summary>
	/// Deferred action that runs once after a successful login, such as opening the invite or lives
	/// popups; it is cleared after it runs, on a failed login, or by ClearInternalFbCallBack.
	/// </summary>
	private static Action _internalFbLoginCallBack;

	/// <summary>
	/// Holds only the callback of the latest CheckPermissions call; a second call before the
	/// response arrives replaces the first.
	/// </summary>
	private static Action<bool> _checkPermissionCallBack;

	/// <summary>
	/// Cached copy of FB.IsLoggedIn, refreshed on init and on login results and set false on
	/// logout; the gating methods here read this rather than the SDK.
	/// </summary>
	private static bool _isLoggedIn;

	private static bool _isInit;

	private static string _userId;

    /// <summary>
    /// Set only in FacebookOnLogin: true after an attempt that did not end logged in, whether it
    /// was cancelled or failed.
    /// </summary>
    public static bool UserIgnoredFBLogin { get; private set; }

    /// <summary>
    /// Gets true when an ask or send lives request dialog was not cancelled; it is never cleared,
    /// so it stays assigned across requests.
    /// </summary>
    public static Action<bool> FbRequestCallBack;

	public static bool IsFacebookLoggedIn()
	{
	    return _isLoggedIn;
	}

    /// <summary>
    /// Count of cached friends; it is 0 until the first friends fetch completes and again after
    /// logout.
    /// </summary>
    public static int FriendsCounts
    {
        get { return _friends.Count; }
    }

    /// <summary>
    /// The add and remove accessors replace the delegate without a lock: each reads the field,
    /// builds the combined or reduced delegate, and retries until no other thread changed the field
    /// in between.
    /// </summary>
    public static event FbLoginCallBack OnFbLogin
	{
		add
		{
			FbLoginCallBack fbLoginCallBack = _onFbLogin;
			FbLoginCallBack fbLoginCallBack2;
			do
			{
				fbLoginCallBack2 = fbLoginCallBack;
				// CompareExchange stores the new delegate only if _onFbLogin still holds the value
				// read and returns what it found, so a mismatch loops with the fresher value.
				fbLoginCallBack = Interlocked.CompareExchange(ref _onFbLogin, (FbLoginCallBack)Delegate.Combine(fbLoginCallBack2, value), fbLoginCallBack);
			}
			while (fbLoginCallBack != fbLoginCallBack2);
		}
		remove
		{
			FbLoginCallBack fbLoginCallBack = _onFbLogin;
			FbLoginCallBack fbLoginCallBack2;
			do
			{
				fbLoginCallBack2 = fbLoginCallBack;
				fbLoginCallBack = Interlocked.CompareExchange(ref _onFbLogin, (FbLoginCallBack)Delegate.Remove(fbLoginCallBack2, value), fbLoginCallBack);
			}
			while (fbLoginCallBack != fbLoginCallBack2);
		}
	}

	/// <summary>
	/// Same lock-free add and remove pattern as OnFbLogin, for the logout notification raised by
	/// FacebookLogout.
	/// </summary>
	public static event Action OnFbLogout
	{
		add
		{
			Action action = _onFbLogout;
			Action action2;
			do
			{
				action2 = action;
				action = Interlocked.CompareExchange(ref _onFbLogout, (Action)Delegate.Combine(action2, value), action);
			}
			while (action != action2);
		}
		remove
		{
			Action action = _onFbLogout;
			Action action2;
			do
			{
				action2 = action;
				action = Interlocked.CompareExchange(ref _onFbLogout, (Action)Delegate.Remove(action2, value), action);
			}
			while (action != action2);
		}
	}

	/// <summary>
	/// Same lock-free pattern; CallFbReminderCb raises this event.
	/// </summary>
	public static event FbReminderCall OnCallFbReminder
	{
		add
		{
			FbReminderCall fbReminderCall = _onCallFbReminder;
			FbReminderCall fbReminderCall2;
			do
			{
				fbReminderCall2 = fbReminderCall;
				fbReminderCall = Interlocked.CompareExchange(ref _onCallFbReminder, (FbReminderCall)Delegate.Combine(fbReminderCall2, value), fbReminderCall);
			}
			while (fbReminderCall != fbReminderCall2);
		}
		remove
		{
			FbReminderCall fbReminderCall = _onCallFbReminder;
			FbReminderCall fbReminderCall2;
			do
			{
				fbReminderCall2 = fbReminderCall;
				fbReminderCall = Interlocked.CompareExchange(ref _onCallFbReminder, (FbReminderCall)Delegate.Remove(fbReminderCall2, value), fbReminderCall);
			}
			while (fbReminderCall != fbReminderCall2);
		}
	}

    /// <summary>
    /// When the SDK is already initialised nothing happens and onInit is not called. Otherwise
    /// FacebookOnInit runs before onInit, so the cached state is in place when the caller
    /// continues.
    /// </summary>
    public static void InitFbSdk(Action onInit)
    {
        if (!FB.IsInitialized)
        {
            FB.Init(() => { FacebookOnInit(); onInit(); });
        }
    }

	/// <summary>
	/// Mirrors SDK state after init. When a session is restored, it shows the invite button and
	/// raises OnFbLogin(true), so listeners react as they would to a fresh login. App activation is
	/// skipped when analytics are disabled in settings.
	/// </summary>
	private static void FacebookOnInit()
	{
		_isInit = FB.IsInitialized;
		_isLoggedIn = FB.IsLoggedIn;
		if (_isInit)
		{			
			if (!ResourceManager.GetGeneralSettings().IsFBAnalyticsDisabled)
			{				
				Debug.Log("[FBAnalytics FacebookOnInit] FB.ActivateApp");
				FB.ActivateApp();
			}
			if (ResourceManager.GetGeneralSettings().DebugMode2)
			{              
				Debug.Log("[FacebookActions.FacebookOnInit]: FB.IsLoggedIn: " + FB.IsLoggedIn);
			}
			if (_isLoggedIn)
			{
				AppUtils.ShowInviteButton();

				if (_onFbLogin != null)
				{
					_onFbLogin(_isLoggedIn);
				}
			}
		}
		else if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("Problem starting Facebook API");
		}
	}

	/// <summary>
	/// Does nothing unless the SDK is initialised and logged in. Both friend caches are cleared so
	/// the next fetch after a new login queries the API. Logout subscribers are notified before the
	/// server account data is updated.
	/// </summary>
	public static void FacebookLogout()
	{
		if (!FB.IsInitialized)
		{
			return;
		}
		if (!FB.IsLoggedIn)
		{
			return;
		}		
		FB.LogOut();
		_isLoggedIn = false;		
		_invitableFriends.Clear();
		_friends.Clear();
		if (_onFbLogout != null)
		{
			_onFbLogout();
		}
        GameServer.Instance.UpdateAccountData(null);
	}

	/// <summary>
	/// Stores the reward type, stops if already logged in, opens the background window and hooks
	/// its close handler to OnFbLogin, then checks the connection with the argument 8. With a
	/// connection it logs in. Without one, it reports the current login state so listeners,
	/// including that window, get a result, and then shows the lost-connection popup.
	/// </summary>
	public static void LoginToFbWithInternetChecking(FbLoginRewardedType rewardedType = FbLoginRewardedType.None)
	{
        DebugHelper.Log("LoginToFbWithInternetChecking rewardedType: " + rewardedType, DebugLogType.Important);
        _rewardedType = rewardedType;
		if (FB.IsLoggedIn)
		{
			return;
		}
	    var fbBackground = UIMainController.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
	    if (fbBackground != null)
	    {
	        fbBackground.OpenWindow();
	        FacebookActions.OnFbLogin += fbBackground.CloseFbNativeLoginWindowCallBack;
	    }
	    NetworkUtilities.CheckInternetConnection(delegate(bool res)
		{
			if (res)
			{
                // fbBackground may be null here, as above.
                if (fbBackground != null)
                {
                    fbBackground.isFbStarted = true;
                }
			    LoginToFb();
			}
			else
			{
			    // No login ran, so this reports the cached state, normally false, to every
			    // OnFbLogin subscriber.
			    CheckFbLoginCallBack();
                UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnectionFB(delegate
				{
				});
			}
		}, 8);
	}

	/// <summary>
	/// Same flow as LoginToFbWithInternetChecking, with three differences: no check for an existing
	/// login, no reward type, and the connection check uses 5. It also runs the same
	/// read-permission LoginToFb.
	/// </summary>
	public static void LoginToFbForPublishWithInternetChecking(Action<bool> checkInternetCallback = null)
	{
        var fbBackground = UIMainController.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
        if (fbBackground != null)
        {
            fbBackground.OpenWindow();
            FacebookActions.OnFbLogin += fbBackground.CloseFbNativeLoginWindowCallBack;
        }
        NetworkUtilities.CheckInternetConnection(delegate(bool res)
        {
            // The optional callback gets the connection result before the login starts or the
            // popup opens.
            EventHelper.SafeCall(checkInternetCallback, res);
            if (res)
			{
                if (fbBackground != null)
                {
                    fbBackground.isFbStarted = true;
                }
                LoginToFb();
			}
			else
			{
                CheckFbLoginCallBack();
                UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnectionFB(delegate
				{
				});
			}
		}, 5);
	}

	/// <summary>
	/// Asks for the read permissions; the result goes to FacebookOnLogin for the full login
	/// handling.
	/// </summary>
	private static void LoginToFb()
	{
		List<string> permissions = new List<string>
		{
			"public_profile",
			"email",
			"user_friends"
		};

		FB.LogInWithReadPermissions(permissions, FacebookOnLogin);
	}

	/// <summary>
	/// Same permissions as LoginToFb, but the result goes to OnGetPermissions, which only refreshes
	/// friends and runs the pending action. PermissionsCallBack calls it when user_friends is not
	/// granted.
	/// </summary>
	private static void LoginWithPermissions()
	{
		List<string> permissions = new List<string>
		{
			"public_profile",
			"email",
			"user_friends"
		};
		FB.LogInWithReadPermissions(permissions, OnGetPermissions);
	}

	/// <summary>
	/// Asks for publish_actions; the result goes to FacebookOnLogin, so it gets the same handling
	/// as a read login.
	/// </summary>
	private static void LoginWithPublishPermissions()
	{
		List<string> permissions = new List<string>
		{
			"publish_actions"
		};
		FB.LogInWithPublishPermissions(permissions, FacebookOnLogin);
	}

	/// <summary>
	/// Ignores the result and does not update _isLoggedIn; the friends refresh still does nothing
	/// unless the cached flag is already true.
	/// </summary>
	private static void OnGetPermissions(ILoginResult result)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode2)
		{
			Debug.Log("[FacebookActions.OnGetPermissions] " + FB.IsLoggedIn);
		}
		
		FacebookGetFriendsList();
		CheckInternalFbLoginCallBack();
	}

	/// <summary>
	/// Runs any pending deferred action whatever the result.
	/// </summary>
	private static void OnGetPublishPermissions(ILoginResult result)
	{
		
		if (ResourceManager.GetGeneralSettings().DebugMode2)
		{
			Debug.Log("[FacebookActions.OnGetPublishPermissions] " + FB.IsLoggedIn);
		}
		
		CheckInternalFbLoginCallBack();
	}

	/// <summary>
	/// Central login handler. In order, it saves the first-login flag, mirrors the login state, and
	/// on success shows invite, updates the account, grants coins and tracks the achievement. It
	/// then starts the friends fetch, raises OnFbLogin and runs the deferred action. On failure the
	/// deferred action is dropped before OnFbLogin is raised.
	/// </summary>
	private static void FacebookOnLogin(ILoginResult result)
	{
		Debug.Log("[FacebookActions.FacebookOnLogin]: FB.IsLoggedIn: " + FB.IsLoggedIn);
	    if (FB.IsLoggedIn)
	    {
	        if (ResourceManager.GetGeneralSettings().DebugLogin)
	        {
	            Debug.Log("[FacebookActions.FacebookOnLogin]: permissions: " + Utilities.ToCommaSeparateList(AccessToken.CurrentAccessToken.Permissions));
	            Debug.Log("[FacebookActions.FacebookOnLogin]: FB UserId: " + AccessToken.CurrentAccessToken.UserId);
	        }
            if (StorageController.HasInstance)
            {
                // The TryOpen methods use EverLoginToFacebook to choose between the sign-in window
                // and a direct login. It is written only when save data exists and the flag is
                // still false, so this save happens once.
                if (StorageController.Instance.SavesData != null && !StorageController.Instance.Progress.EverLoginToFacebook)
                {
                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                    {
                        Debug.Log("[FacebookActions.FacebookOnLogin]: set EverLoginToFacebook true and save");
                    }
                    StorageController.Instance.Progress.EverLoginToFacebook = true;
                    StorageController.Instance.SaveAll(false, true);
                }
            }
            else
            {
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                {
                    Debug.Log("[FacebookActions.FacebookOnLogin] Try to save EverLoginToFacebook failed, StorageController is null!");
                }
            }
	    }
		_isLoggedIn = FB.IsLoggedIn;

        UserIgnoredFBLogin = !_isLoggedIn;

        if (FB.IsLoggedIn)
        {
            AppUtils.ShowInviteButton();            
            GameServer.Instance.UpdateAccountData(null);
            // Coins are granted once per rewarded request: the type is reset even when no
            // GameController exists to receive them.
            if (_rewardedType == FbLoginRewardedType.RewardedCoins)
            {
                if (GameController.Instance != null)
                {
                    GameController.Instance.AddFbRewardCoins(ResourceManager.GetGameSettings().facebook_login_reward_coins);
                }
                _rewardedType = FbLoginRewardedType.None;
            }
            if (Achievements.HasInstance)
            {
                Achievements.Instance.TrackConnectToFacebook();
            }
        }

        if (!FB.IsLoggedIn)
        {
            // Clearing here means a failed login never runs the deferred action later.
            _internalFbLoginCallBack = null;
            CheckFbLoginCallBack();
        }
        else
        {
            // The friends fetch is asynchronous, so OnFbLogin subscribers hear of the login before
            // the friends list arrives.
            FacebookGetFriendsList();
            CheckFbLoginCallBack();
            if (_internalFbLoginCallBack != null)
            {
                _internalFbLoginCallBack();
                _internalFbLoginCallBack = null;
            }
        }
	}

	/// <summary>
	/// Raises OnFbLogin with the cached state, not a fresh SDK value.
	/// </summary>
	private static void CheckFbLoginCallBack()
	{
		if (_onFbLogin != null)
		{
			_onFbLogin(_isLoggedIn);
		}
	}

	/// <summary>
	/// Invokes the pending action, then clears it so it runs at most once.
	/// </summary>
	private static void CheckInternalFbLoginCallBack()
	{
		if (_internalFbLoginCallBack == null)
		{
			return;
		}
		_internalFbLoginCallBack();
		_internalFbLoginCallBack = null;
	}

	/// <summary>
	/// Paces the invite popup. Example: min level 5, gap 3, last shown at 5: level 5 shows, 6 and 7
	/// do not, 8 does because 8 &gt;= 5+3. Levels below the minimum never show. Each showing saves
	/// the level and attempt count before the window opens.
	/// </summary>
	public static void CheckForInviteFriendsByLevelCompleted()
	{
		GameSettings gameSettings = ResourceManager.GetGameSettings();
		StorageController storageController = StorageController.Instance;
		int inviteFriendsMinLevel = gameSettings.inviteFriendsMinLevel;
		int match3Level = storageController.Progress.Match3Level;
		int levels_between_invite_friends = gameSettings.levels_between_invite_friends;
		int max_display_attempts_invite_friends = gameSettings.max_display_attempts_invite_friends;
		int inviteFriendsAttemtsCount = storageController.Progress.InviteFriendsAttemtsCount;
		int lastLevelWithInviteFriends = storageController.Progress.LastLevelWithInviteFriends;
		// A maximum of 0 means no cap; otherwise showing stops once the attempt count reaches the
		// maximum.
		if (max_display_attempts_invite_friends != 0 && max_display_attempts_invite_friends <= inviteFriendsAttemtsCount)
		{
			return;
		}
		if (match3Level == inviteFriendsMinLevel || (match3Level > inviteFriendsMinLevel && match3Level >= lastLevelWithInviteFriends + levels_between_invite_friends))
		{
			storageController.Progress.LastLevelWithInviteFriends = match3Level;
			storageController.Progress.InviteFriendsAttemtsCount++;
			storageController.SaveAll();
			UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
		}
	}

	/// <summary>
	/// Pure check with the same pacing rule as the invite popup, but false when logged in, on
	/// WebGL, or below the minimum level. Example: min 10, gap 5, max 3, attempts 3 gives false at
	/// any level. Nothing is recorded here.
	/// </summary>
	public static bool CheckForFacebookReminder()
	{
		if (_isLoggedIn)
		{
			return false;
		}
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return false;
        }
		GameSettings gameSettings = ResourceManager.GetGameSettings();
		StorageController storageController = StorageController.Instance;
		int facebookReminderMinLevel = gameSettings.facebook_reminder_min_level;
        int match3Level = storageController.Progress.Match3Level;
		int levels_between_facebook_reminder = gameSettings.levels_between_facebook_reminder;
		int max_display_attempts_facebook_reminder = gameSettings.max_display_attempts_facebook_reminder;
		int facebookReminderAttemtsCount = storageController.Progress.FacebookReminderAttemtsCount;
		int lastLevelWithFacebookReminder = storageController.Progress.LastLevelWithFacebookReminder;
		if (match3Level < facebookReminderMinLevel)
		{
			return false;
		}

		if (max_display_attempts_facebook_reminder != 0 && max_display_attempts_facebook_reminder <= facebookReminderAttemtsCount)
		{
			return false;
		}
		return match3Level == facebookReminderMinLevel || (match3Level > facebookReminderMinLevel && match3Level >= lastLevelWithFacebookReminder + levels_between_facebook_reminder);
	}

	/// <summary>
	/// Records the level and attempt and saves them before the sign-in window opens, so the next
	/// check counts this showing.
	/// </summary>
	public static void TryOpenFacebookReminder()
	{
		if (!CheckForFacebookReminder())
		{
			return;
		}
		StorageController storageController = StorageController.Instance;
        storageController.Progress.LastLevelWithFacebookReminder = StorageController.Instance.Progress.Match3Level;
		storageController.Progress.FacebookReminderAttemtsCount++;
		storageController.SaveAll();
        UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow(true);
	}

	/// <summary>
	/// Once the player has used messages, every call opens the invite popup. Before that, at least
	/// one accepted or sent message is needed: 0+0 returns, 1+0 sets the flag and opens it.
	/// </summary>
	public static void CheckForInviteFriendsAfterMessenges(int acceptedMessenges, int sendedMessenges)
	{
        bool usedMessegesEver = StorageController.Instance.Progress.UsedMessegesEver;
        if (usedMessegesEver)
        {
            UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
        }
        else
        {
            if (acceptedMessenges + sendedMessenges <= 0)
            {
                return;
            }
            StorageController.Instance.Progress.UsedMessegesEver = true;            
            UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
        }
	}

	/// <summary>
	/// Three paths. Logged in opens the invite dialog at once. Never logged in checks the
	/// connection, then shows the sign-in window and defers the invite. Logged in before starts a
	/// direct login and defers the invite to FacebookOnLogin.
	/// </summary>
	public static void TryOpenInviteFriends()
	{
		if (_isLoggedIn)
		{
			OpenFbInviteFriends();
		}
		else if (!StorageController.Instance.Progress.EverLoginToFacebook)
		{
			NetworkUtilities.CheckInternetConnection(delegate(bool res)
			{
				if (res)
				{
					UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
					_internalFbLoginCallBack = OpenFbInviteFriends;
				}
				else
				{
                    UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection(delegate
					{
					});
				}
			}, 5);
		}
		else
		{
            LoginToFbWithInternetChecking();
			_internalFbLoginCallBack = OpenFbInviteFriends;
		}
	}

	/// <summary>
	/// Same three paths as TryOpenInviteFriends, but the logged-in path also checks the connection
	/// before opening the ask-lives popup.
	/// </summary>
	public static void TryOpenAskLives()
	{
		if (_isLoggedIn)
		{
            NetworkUtilities.CheckInternetConnection(delegate(bool res)
			{
				if (res)
				{
					OpenAskLives();
				}
				else
				{
                    UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection(delegate
					{
					});
				}
			}, 5);
		}
		else if (!StorageController.Instance.Progress.EverLoginToFacebook)
		{
            NetworkUtilities.CheckInternetConnection(delegate(bool res)
			{
				if (res)
				{
					UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
					_internalFbLoginCallBack = OpenAskLives;
				}
				else
				{
                    UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection(delegate
					{
					});
				}
			}, 5);
		}
		else
		{
			LoginToFbWithInternetChecking();
			_internalFbLoginCallBack = OpenAskLives;
		}
	}

	/// <summary>
	/// Opens the ask-lives popup with an empty close callback.
	/// </summary>
	private static void OpenAskLives()
	{
		UIAskLivesPopup uIAskLivesPopup = UIMainController.Instance.GetWindow<UIAskLivesPopup>("AskLivesPopup");
		uIAskLivesPopup.OpenPopup(delegate
		{
		});
	}

	/// <summary>
	/// Mirror of TryOpenAskLives for the send-lives popup.
	/// </summary>
	public static void TryOpenSendLives()
	{
		if (_isLoggedIn)
		{
            NetworkUtilities.CheckInternetConnection(delegate(bool res)
			{
				if (res)
				{
					OpenSendLives();
				}
				else
				{
                    UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection(delegate
					{
					});
				}
			}, 5);
		}
		else if (!StorageController.Instance.Progress.EverLoginToFacebook)
		{
            NetworkUtilities.CheckInternetConnection(delegate(bool res)
			{
				if (res)
				{
					UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
					_internalFbLoginCallBack = OpenSendLives;
				}
				else
				{
                    UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection(delegate
					{
					});
				}
			}, 5);
		}
		else
		{
			LoginToFbWithInternetChecking();
			_internalFbLoginCallBack = OpenSendLives;
		}
	}

	/// <summary>
	/// Opens the send-lives popup with an empty close callback.
	/// </summary>
	private static void OpenSendLives()
	{
		UISendLivesPopup uISendLivesPopup = UIMainController.Instance.GetWindow<UISendLivesPopup>("SendLivesPopup");
		uISendLivesPopup.OpenPopup(delegate
		{
		});
	}

	public static void CreateNotification()
	{
	}

	/// <summary>
	/// Opens a request dialog limited to app_non_users, so the user picks recipients who do not use
	/// the app. Analytics count the invite only when the dialog was not cancelled.
	/// </summary>
	public static void OpenFbInviteFriends()
	{
		string description = Language.Get("FacebookInviteFriends", "Facebook");
        FB.AppRequest(description, null, new List<object> { "app_non_users" }, null, null, null, null, delegate(IAppRequestResult result)
        {
            if (AnalyticsController.HasInstance && !result.Cancelled)
            {
                AnalyticsController.Instance.TrackFriendsInvite();
            }
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log(result.RawResult);
            }
        });
	}

    /// <summary>
    /// Sends the invite to the given ids with a maximum of 100 recipients; each result also goes to
    /// achievement tracking when that exists.
    /// </summary>
    public static void InviteFriends(List<string> to)
    {
        string description = Language.Get("FacebookInviteFriends", "Facebook");
        FB.AppRequest(description, to, null, null, 100, string.Empty, string.Empty, delegate(IAppRequestResult result)
        {
            if (AnalyticsController.HasInstance && !result.Cancelled)
            {
                AnalyticsController.Instance.TrackFriendsInvite();
            }
            if (Achievements.HasInstance)
            {
                Achievements.Instance.TrackInviteFriend();
            }
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log(result.RawResult);
            }
        });
	}

	/// <summary>
	/// Does nothing when not logged in. A non-empty cache is handed out at once; an empty one
	/// starts a Graph query. Both paths end in InvokeFacebookFriendsReady, so a user with no
	/// friends queries again on every call.
	/// </summary>
	public static void FacebookGetFriendsList()
	{
		if (!_isLoggedIn)
		{
			return;
		}
		if (_friends.Count == 0)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode2)
			{
				Debug.Log("[FacebookActions.FacebookGetFriendsList] GetFbFriends()");
			}
			GetFbFriends();
		}
		else
		{
			if (ResourceManager.GetGeneralSettings().DebugMode2)
			{
				Debug.Log("[FacebookActions.FacebookGetFriendsList] InvokeFacebookFriendsReady(_friends)");
			}
			InvokeFacebookFriendsReady(_friends);
		}
	}

	/// <summary>
	/// Like FacebookGetFriendsList, but a cached list goes straight to
	/// OnFacebookInvitableFriendsReady without starting the server auto checker.
	/// </summary>
	public static void FacebookGetInvitableFriends()
	{
		if (!_isLoggedIn)
		{
			return;
		}
		if (_invitableFriends.Count == 0)
		{
			GetInvitableFriends();
		}
		else if (OnFacebookInvitableFriendsReady != null)
		{
			OnFacebookInvitableFriendsReady(_invitableFriends);
			OnFacebookInvitableFriendsReady = null;
		}
	}

	private static void GetFbFriends()
	{
		// Asks for 128×128 pictures with each friend's id and name.
		string query = "/me/friends?fields=id,name,picture.width(128).height(128)";
		FB.API(query, HttpMethod.GET, FriendsListCallback);
	}

	private static void GetInvitableFriends()
	{
		// Reads one page of up to 100 entries; later pages are not requested.
		string query = "/me/invitable_friends?limit=100&fields=id,name,picture.width(128).height(128)";
		FB.API(query, HttpMethod.GET, InvitableFriendsCallback);
	}

	/// <summary>
	/// Stores the callback and queries the granted permissions; PermissionsCallBack gets the
	/// answer.
	/// </summary>
	public static void CheckPermissions(Action<bool> callBack)
	{
		_checkPermissionCallBack = callBack;
		string query = "/me/permissions";
		FB.API(query, HttpMethod.GET, PermissionsCallBack);
	}

	/// <summary>
	/// Revokes the app's permissions with a DELETE; the callback runs whatever the result.
	/// </summary>
	public static void DeletePermissions(Action callBack)
	{
		FB.API("/me/permissions", HttpMethod.DELETE, delegate
		{
			callBack();
		});
	}

	/// <summary>
	/// Scans the data array for user_friends and answers true only when its status is granted.
	/// Example: email granted, user_friends declined gives false, and so does a missing entry. The
	/// callback runs before the read-permission login is started again.
	/// </summary>
	private static void PermissionsCallBack(IGraphResult data)
	{
		bool flag = false;
		JSONNode jSONNode = JSONNode.Parse(data.RawResult);
		for (int i = 0; i < jSONNode["data"].Count; i++)
		{
			JSONClass aSObject = jSONNode["data"][i].AsObject;
			if (string.Compare(aSObject["permission"], "user_friends") == 0)
			{
				string text = aSObject["status"];
				if (string.Compare(text, "granted") == 0)
				{
					flag = true;
				}
				break;
			}
		}
		
		_checkPermissionCallBack(flag);
		if (!flag)
		{
			LoginWithPermissions();
		}
	}

	/// <summary>
	/// Reads the id from the current access token, not from a cached value.
	/// </summary>
	public static string GetUserId()
	{
		return AccessToken.CurrentAccessToken.UserId;
	}

	/// <summary>
	/// Needs both the cached login flag and publish_actions in the token's permission list.
	/// </summary>
	public static bool HasPublishPermission()
	{
		return IsFacebookLoggedIn() && AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
	}

	/// <summary>
	/// Enables the game server's auto checker with 20; this runs on every friends-ready
	/// notification.
	/// </summary>
	private static void CheckForFriendsRequests()
	{
		GameServer.Instance.EnableAutoChecker(20);
	}

	/// <summary>
	/// Replaces the cache with a fresh empty list before parsing, so a response without data leaves
	/// it empty.
	/// </summary>
	private static void FriendsListCallback(IGraphResult data)
	{
		_friends = new List<FriendInfo>();
		Dictionary<string, object> dict = new Dictionary<string, object>(data.ResultDictionary);
		ParseFriends(dict, ref _friends);
	}

	private static void InvitableFriendsCallback(IGraphResult data)
	{
		_invitableFriends = new List<FriendInfo>();
		Dictionary<string, object> dict = new Dictionary<string, object>(data.ResultDictionary);
		ParseFriends(dict, ref _invitableFriends, true);
	}

	/// <summary>
	/// Each data entry must hold id, name and picture.data with url and is_silhouette; a new list
	/// is built and assigned through ref. With data, friends listeners get the parsed list. Without
	/// it they get null, while invitable listeners get the emptied cache.
	/// </summary>
	private static void ParseFriends(Dictionary<string, object> dict, ref List<FriendInfo> targetList, bool isInvitable = false)
	{
		if (dict.ContainsKey("data"))
		{
			List<object> list = dict["data"] as List<object>;
			List<FriendInfo> list2 = new List<FriendInfo>();
			foreach (object item in list)
			{
				Dictionary<string, object> dictionary = item as Dictionary<string, object>;
				FriendInfo friendInfo = new FriendInfo();
				friendInfo.Id = dictionary["id"].ToString();
				friendInfo.Name = dictionary["name"].ToString();
				// Reads the nested form picture → data → {url, is_silhouette}.
				Dictionary<string, object> dictionary2 = (Dictionary<string, object>)(dictionary["picture"] as Dictionary<string, object>)["data"];
				friendInfo.PictureUrl = dictionary2["url"].ToString();
				friendInfo.PictureIsSilhouette = (bool)dictionary2["is_silhouette"];
				list2.Add(friendInfo);
			}
			targetList = list2;

		    if (ResourceManager.GetGeneralSettings().DebugMode2)
		    {
		        Debug.Log("[FacebookActions.ParseFriends] targetList.Count: " + targetList.Count);
		    }
            if (isInvitable)
            {
                if (OnFacebookInvitableFriendsReady != null)
                {
                    // targetList was passed by ref to _invitableFriends, so this field already
                    // holds the newly parsed list.
                    OnFacebookInvitableFriendsReady(_invitableFriends);
                    OnFacebookInvitableFriendsReady = null;
                }
                return;
            }

            InvokeFacebookFriendsReady(list2);
		}
		else
		{
            if (ResourceManager.GetGeneralSettings().DebugMode2)
            {
                Debug.Log("[FacebookActions.ParseFriends] no data");
            }
            if (isInvitable)
		    {
		        if (OnFacebookInvitableFriendsReady != null)
		        {
		            OnFacebookInvitableFriendsReady(_invitableFriends);
                    OnFacebookInvitableFriendsReady = null;
		        }
		        return;
            }
		    
		    InvokeFacebookFriendsReady(null);
		}
	}

	/// <summary>
	/// Looks up a cached friend by id; returns null when the cache is empty or no id matches.
	/// </summary>
	public static FriendInfo GetUserDataById(string id)
	{
		if (_friends.Count > 0)
		{
			return _friends.FirstOrDefault((FriendInfo o) => o.Id == id);
		}
		return null;
	}

	/// <summary>
	/// Sends the localized request to the given ids with the result going to
	/// FacebookGameRequestResult; when not logged in nothing is sent and no callback runs.
	/// </summary>
	public static void FacebookAskLives(List<string> targets)
	{
		if (ResourceManager.GetGeneralSettings().DebugSendAskLives)
		{
			Debug.Log("[FacebookActions.FacebookAskLives] _isLoggedIn: " + _isLoggedIn);
		}
		if (_isLoggedIn)
		{
			string description = Language.Get("FacebookIncomingRequest", "Facebook");
			FB.AppRequest(description, targets, null, null, null, string.Empty, string.Empty, FacebookGameRequestResult);
		}
	}

	/// <summary>
	/// Same as FacebookAskLives except for the localized gift text.
	/// </summary>
	public static void FacebookSendLives(List<string> targets)
	{
		if (ResourceManager.GetGeneralSettings().DebugSendAskLives)
		{
			Debug.Log("[FacebookActions.FacebookSendLives] _isLoggedIn: " + _isLoggedIn);
		}
		if (_isLoggedIn)
		{
			string description = Language.Get("FacebookIncomingGift", "Facebook");
			FB.AppRequest(description, targets, null, null, null, string.Empty, string.Empty, FacebookGameRequestResult);
		}
	}

	/// <summary>
	/// Enables the server's auto checker on every call, then raises OnFacebookFriendsReady once and
	/// clears it.
	/// </summary>
	private static void InvokeFacebookFriendsReady(List<FriendInfo> friends)
	{
		CheckForFriendsRequests();
		if (OnFacebookFriendsReady != null)
		{
			OnFacebookFriendsReady(friends);
			OnFacebookFriendsReady = null;
		}
	}

	/// <summary>
	/// Reports true to FbRequestCallBack when the dialog was not cancelled.
	/// </summary>
	private static void FacebookGameRequestResult(IAppRequestResult res)
	{
        if (ResourceManager.GetGeneralSettings().DebugSendAskLives)
        {
            Debug.Log("[FacebookActions.FacebookGameRequestResult] res: " + !res.Cancelled);
        }
        if (FbRequestCallBack != null)
        {
            FbRequestCallBack(!res.Cancelled);
        }
	}

	/// <summary>
	/// Drops the pending post-login action so a later login will not run it.
	/// </summary>
	public static void ClearInternalFbCallBack()
	{
		_internalFbLoginCallBack = null;
	}

	/// <summary>
	/// Raises OnCallFbReminder when anyone is subscribed.
	/// </summary>
	public static void CallFbReminderCb()
	{
		if (_onCallFbReminder != null)
		{
			_onCallFbReminder();
		}
	}
}
