/*
 * Lazily created singleton that holds the player's server account state: the current account and
 * session, kept in local storage, plus account linking, A/B groups, an online flag and server
 * time. Login marks the account as linking and sends a login request. On success, OnLogin stores
 * the session and A/B groups, swaps in an account built from the response, and has the
 * SaveResolver load saves unless the account reports synchronized. NextCheckTime is the Time.time
 * when the next server check is due, with float.MaxValue meaning none. Each successful check marks
 * the game online, validates the next store purchase, raises OnGetServerCheckData and updates
 * server time.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using GS;
using GS.Models.Responses;
using SimpleJSON;
using UnityEngine;
using RanchoBlastAnalytics;
using GS.Models.Requests;

public class GameServer
{
    static GameServer _instance;
    
    /// <summary>
    /// Identity data last used for login; UpdateAccountData compares new data against it to decide
    /// whether to log in again.
    /// </summary>
    UserAccountData _accountData;

    GS.SaveResolver _saveResolver = new SaveResolver();

    GameServerAccount _currentAccount;
    GameServerAccount _conflictAccount;
    GameServerTimer _gsTimer = new GameServerTimer();

    /// <summary>
    /// Replaced with a new list from each successful login response.
    /// </summary>
    private List<string> _ABTestGroupIds = new List<string>();

    public bool _isOnline;
    
    public Action<ResponseCheck> OnGetServerCheckData;

    GameServer()
    {
        // Missing stored values become empty strings, so a first run starts with an empty id and
        // session.
        string gameId = GlobalStorageController.Instance.LocalStorage.GetGameId() ?? string.Empty;
        string session = GlobalStorageController.Instance.LocalStorage.GetGameSession() ?? string.Empty;
        if (ResourceManager.GetGeneralSettings().DebugLogin)
            Debug.LogFormat("gameId: {0}, session: {1}", gameId, string.IsNullOrEmpty(session) ? "<none>" : "<hidden>");

        _accountData = new UserAccountData();
        _currentAccount = new GameServerAccount(gameId, session);

        // No check is due until EnableAutoChecker, DelayedCheck or a check reply sets a real time.
        NextCheckTime = float.MaxValue;
    }

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    public static GameServer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameServer();
                // The updater starts after _instance is assigned, so reading Instance during
                // StartUpdater returns this object rather than building another.
                _instance.StartUpdater();
            }

            return _instance;
        }
    }

    public List<string> GetABTestGroupIds()
    {
        // Returns the field itself, not a copy; a later login replaces it with a new list.
        return _ABTestGroupIds;
    }

    public string GetActualId
    {
        get { return _currentAccount.Id; }
    }

    public int AutoCheckerInterval { get; private set; }

    public float NextCheckTime { get; private set; }

    public bool IsAutoCheckerEnabled
    {
        // An interval of 0, as set by DisableAutoChecker, turns rescheduling off.
        get { return AutoCheckerInterval > 0; }
    }

    public GameServerAccount CurrentAccount
    {
        get { return _currentAccount; }
    }

    public UserAccountData AccountData
    {
        get { return _accountData; }
    }

    public SaveResolver SaveResolver
    {
        get { return _saveResolver; }
    }

    public string GetCurrentSessionId()
    {
        return _currentAccount.Session;
    }

    public bool IsOnline()
    {
        return _isOnline;
    }

    public int GetServerTS()
    {
        return _gsTimer.ServerTS;
    }

    public GameServerTimerResult GetServerTime()
    {
        return _gsTimer.GetCurrentServerTS();
    }

    public string[] GetCurrentABGroups()
    {
        return _currentAccount.AB;
    }

    public void UpdateAccountData(Action<UserAccountData> accHandler = null)
    {
        DebugHelper.Log(string.Format("UpdateAccountData _currentAccount.LinkingState {0}", _currentAccount.LinkingState.ToString()), DebugLogType.Important);
        // Ignored while a login is in progress.
        if (_currentAccount.LinkingState == AccountLinkingState.Linking)
        {
            return;
        }

        // The handler fills fresh data. If it differs from the stored data, the account is
        // unlinked and logged in again.
        var accountData = new UserAccountData();

        if (accHandler != null)
        {
            accHandler.Invoke(accountData);
        }

        if (_accountData.IsChanged(accountData))
        {
            _accountData = accountData;

            _currentAccount.Unlink();
            Login((error, newSaveLoaded) =>
            {
                if (error != null)
                {
                    DebugHelper.LogError(string.Format("UpdateAccountData error: Code: {0}, Message: {1}", error.Code, error.Message), DebugLogType.Important);
                }

                if (!newSaveLoaded)
                    return;

                // A different save was loaded, so queued action stages are dropped, the
                // garden-loaded callback becomes a no-op, and the garden reloads before
                // GameController resets.
                StorageController.Instance.SavesData.Update();
                GameController.Instance.OnGardenLoaded = () => { };
                ActionManager.Instance.StageQueue.Clear();
                ActionManager.Instance.IsRunning = false;
                SceneLoader.Instance.LoadGarden();
                GameController.Instance.Reset();
            });
        }
    }

    public void SendUserName(string userName)
    {
        ServerAPI.Name(userName);
    }

    public void ChangeAccount(GameServerAccount newAccount)
    {
        DebugHelper.Log(string.Format("ChangeAccount newAccount == null {0}", (newAccount == null).ToString()), DebugLogType.Important);
        _currentAccount = newAccount;

        // Written to local storage at once; the constructor reads these back on the next start.
        GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
        GlobalStorageController.Instance.LocalStorage.SaveGameSession(_currentAccount.Session);

        _conflictAccount = null;
    }

    public void CheckServer()
    {
        // Unauthorized accounts never reach the server. With the auto checker on, they retry one
        // interval later: at Time.time 100 with interval 20, the next try is at 120.
        if (!_currentAccount.IsAuthorized)
        {
            if (IsAutoCheckerEnabled)
                NextCheckTime = Time.time + AutoCheckerInterval;  
            return;
        }
        // No further check is due while this request is in flight; OnCheckServer sets the next
        // time.
        NextCheckTime = Single.MaxValue;
        
        ServerAPI.Check(OnCheckServer);
    }

    public void CheckServer(System.Action<GS.ServerError, GS.Models.Responses.ResponseCheck> onServerAutorization)
    {
        // OnCheckServer runs first, then the caller's callback, since combined delegates keep
        // their order. A null callback sends no request.
        System.Action<GS.ServerError, GS.Models.Responses.ResponseCheck> callback = OnCheckServer;
        if (onServerAutorization != null)
        {
            callback += onServerAutorization;
            ServerAPI.Check(callback);
        }
    }
    
    public void EnableAutoChecker(int interval = 20)
    {
        AutoCheckerInterval = interval;
        // Checks immediately; the default interval is 20 seconds of Time.time.
        CheckServer();
    }

    public void DisableAutoChecker()
    {
        AutoCheckerInterval = 0;
        NextCheckTime = Single.MaxValue;
    }

    public void DelayedCheck(float time)
    {
        NextCheckTime = Time.time + time;
    }

    public void ValidatePurchase(RequestDeposit request, Action<ValidationResult> callback)
    {
        ServerAPI.Deposit(request, (error, response) =>
        {

            // Without a callback the reply is dropped. Errors map to Error, and a test transaction
            // to SuccessTest.
            if (callback == null)
                return;
            
            if (error != null)
            {
                callback(ValidationResult.Error);   
                return;
            }

            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("Received transaction id = " + response.Id + " " + response.Test);
            }

            callback(response.Test? ValidationResult.SuccessTest : ValidationResult.Success);
        });
    }

    void StartUpdater()
    {
        GS.Server.Instance.Updater.StartUpdater(this);
    }

    public void Login(Action<ServerError, bool> callback, bool authByToken = false)
    {
        if (SocialServices.SocialServicesPlatform.IsActive())
        {
            if (ResourceManager.GetGeneralSettings().DebugLogin)
                Debug.Log("GooglePlayId: " + SocialServices.SocialServicesPlatform.CacheLocalUserId);
        }

        DebugHelper.Log(string.Format("Login _currentAccount.LinkingState {0}", _currentAccount.LinkingState.ToString()), DebugLogType.Important);
        // Only an unlinked account can log in. Otherwise the callback gets no error and false,
        // meaning no new save.
        if (_currentAccount.LinkingState != AccountLinkingState.No)
        {
            callback(null, false);
            return;
        }

        // StartLinking blocks a second concurrent login. An error reverts to unlinked so the next
        // attempt can go ahead.
        _currentAccount.StartLinking();
        ServerAPI.Login(RequestLogin.CreateFrom(_currentAccount.Session, _accountData, authByToken), (error, login) =>
        {
            if (error != null)
            {
                _currentAccount.Unlink();
                callback(error, false);
                return;
            }
            
            OnLogin(login, callback);
                
        });
    }

    void OnLogin(ResponseLogin response, Action<ServerError, bool> callback)
    {
        Server.Instance.SetSession(response.Session);
        RanchoBlastAnalyticsController.Instance.AccountEntered();
        _isOnline = true;
        _ABTestGroupIds = new List<string>(response.Ab);

        if (ResourceManager.GetGeneralSettings().DebugLogin)
            Debug.Log("ON_LOGIN: tokens identical");

        _currentAccount.SetLinked(response.Session);
        _currentAccount.SetAB(response.Ab);

        string prevGameId = _currentAccount.Id;
        ChangeAccount(new GameServerAccount(response));

        DebugHelper.Log(string.Format("OnLogin prevGameId {0}, _currentAccount.Id {1}", prevGameId, _currentAccount.Id), DebugLogType.Important);

        // Holds true when the previous and new ids are equal, and is passed to SaveResolver.Load
        // as it stands.
        bool accountChanged = prevGameId == _currentAccount.Id;

        // A synchronized account skips loading and reports false. Otherwise the id, session and
        // the response's reason are stored before loading.
        if (_currentAccount.IsSynchronized())
        {
            if (ResourceManager.GetGeneralSettings().DebugLogin)
                Debug.Log("ON_LOGIN: already synchronized");
            callback(null, false);
        }
        else
        {
            GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
            GlobalStorageController.Instance.LocalStorage.SaveGameSession(_currentAccount.Session);
            GlobalStorageController.Instance.LocalStorage.Reason = response.Reason;
            _saveResolver.Load(callback, accountChanged);
        }
    }

    public void CheckSaves()
    {
        DebugHelper.Log("CheckSaves", DebugLogType.Saves);

        // Loads with true as second argument. If a new save arrived, the game resets the same way
        // UpdateAccountData does.
        _saveResolver.Load((error, newSaveLoaded) =>
        {
            if (!newSaveLoaded)
                return;
            StorageController.Instance.SavesData.Update();
            GameController.Instance.OnGardenLoaded = () => { };
            ActionManager.Instance.StageQueue.Clear();
            ActionManager.Instance.IsRunning = false;
            SceneLoader.Instance.LoadGarden();
            GameController.Instance.Reset();
        }, true);
    }

    void OnCheckServer(ServerError error, ResponseCheck response)
    {
     
        
        // Rescheduled before the error check, so a failed check still retries one interval later.
        if (IsAutoCheckerEnabled)
        {
            NextCheckTime = Time.time + AutoCheckerInterval;
        }
        
        if (error != null)
        {
            return;
        }

        _isOnline = true;

        ValidateNextIAP();

        if (OnGetServerCheckData != null)
        {
            OnGetServerCheckData.Invoke(response);
        }
        
        // Server time is updated last, only after a successful reply.
        _gsTimer.UpdateServerTS(response.Timestamp);
    }

    void ConsumeFBPayments()
    {
    }

    List<string> GetFBPaymentIds()
    {
        return null;
    }

    void OnNewFBPaymentsReceived(JSONArray paymentsData)
    {
    }

    private void ValidateNextIAP()
    {
        if (!IapController.HasInstance)
            return;
        // ValidateNext is called once per successful server check, when an IapController exists.
        var mobileStorePaymentSystem = IapController.Instance.PaymentSystem as MobileStorePaymentSystem;
            mobileStorePaymentSystem.ValidateNext();
    }
}
