/*
 * Decides whether the local save or the server save wins. It loads the server save, walks a chain
 * of match rules, and asks the player through a popup only when no rule settles it. The four
 * public entry points differ in which behaviour they use, whether the initial-case shortcut
 * applies, and whether a second account is involved, but all of them feed ResolveSaveConflict.
 * CurrentResolveStatus is the shared state: it holds the behaviour's resolving status while a
 * check runs. The chosen outcome is applied by OnConflictResolved or OnAccountConflictResolved,
 * which write storage, may reload the garden, and then call the caller's callback.
 */
using Assets.Scripts.Cutscene;
using RanchoBlastAnalytics;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class SavesConflictResolver
{
    /// <summary>
    /// ResolveSaveConflict reads this to refuse a new check on the start scene while it is not
    /// Resolved.
    /// </summary>
    public ResolveStatus CurrentResolveStatus { get; private set; }
    /// <summary>
    /// Each behaviour is created once and shared by every case of its kind. It supplies the status
    /// to hold while resolving and the auto-merge rule.
    /// </summary>
    private BaseResolverBehaviour _onLoginResolver = new OnStartResolverBehaviour();
    private BaseResolverBehaviour _onMismatchResolver = new OnMismatchResolverBehaviour();

    /// <summary>
    /// Marks the case as initial, which enables the shortcut that keeps local saves when the last
    /// save time or the sync data already matches the server.
    /// </summary>
    public void ResolveSaveConflictOnStart(GameServerAccount userAccount, Action<ResolveResult> callback)
    {
        if (ResourceManager.GetGeneralSettings().DebugLogin)
        {
            Debug.Log("ResolveSaveConflictOnStart");
        }
        
        ConflictCase cc = new ConflictCase();
        cc.account = userAccount;
        cc.callback = callback;
        cc.behaviour = _onLoginResolver;
        cc.IsInitialConflictCase = true;
        ResolveSaveConflict(cc);
    }
    
    /// <summary>
    /// Same as the start check but not initial, so only the auto-merge rule and the same-device
    /// rule can skip the popup.
    /// </summary>
    public void ResolveSaveConflictCheck(GameServerAccount userAccount, Action<ResolveResult> callback)
    {
        if (ResourceManager.GetGeneralSettings().DebugLogin)
        {
            Debug.Log("ResolveSaveConflictCheck");
        }
        
        ConflictCase cc = new ConflictCase();
        cc.account = userAccount;
        cc.callback = callback;
        cc.behaviour = _onLoginResolver;
        ResolveSaveConflict(cc);
    }
    
    /// <summary>
    /// Uses the mismatch behaviour, whose auto-merge setting decides whether matching main data
    /// keeps local saves without a popup.
    /// </summary>
    public void ResolveSaveConflictOnMismatch(GameServerAccount userAccount, Action<ResolveResult> callback)
    {
        if (ResourceManager.GetGeneralSettings().DebugLogin)
        {
            Debug.Log("ResolveSaveConflictOnMismatch");
        }
        
        ConflictCase cc = new ConflictCase();
        cc.account = userAccount;
        cc.callback = callback;
        cc.behaviour = _onMismatchResolver;
        ResolveSaveConflict(cc);
    }
    
    /// <summary>
    /// Carries a second account and a reason. Because the case is an AccountsConflictCase, the
    /// result is routed to OnAccountConflictResolved and the same-device rule is skipped.
    /// </summary>
    public void ResolveAccountConflictOnStart(GameServerAccount userAccount, GameServerAccount conflictAccount, string reason, Action<ResolveResult> callback)
    {
        if (ResourceManager.GetGeneralSettings().DebugLogin)
        {
            Debug.Log("ResolveAccountConflictOnStart");
        }

        AccountsConflictCase cc = new AccountsConflictCase();
        cc.account = userAccount;
        cc.callback = callback;
        cc.behaviour = _onLoginResolver;
        cc.conflictAccount = conflictAccount;
        cc.reason = reason;
        ResolveSaveConflict(cc);
    }

    private void ResolveSaveConflict(ConflictCase cc)
    {
        Scene scene = SceneLoader.GetActiveScene();
        // On the start scene this blocks a second check while one is in flight. The status is reset
        // on resolution and when a check defers below, so a later check can run again.
        if (scene.name == "GameStart" && CurrentResolveStatus != ResolveStatus.Resolved)
        {
            Debug.Log("[ResolveSaveConflict]: START_SCENE ResolveStatus != Resolved");
            return;
        }
        // On this scene the check is dropped without calling the callback or changing the status.
        if (SceneLoader.GetActiveScene().name == "ToyToyScene")
        {
            Debug.Log("[ResolveSaveConflict]: MATCH3_SCENE return");
            return;
        }

        // This is set before the asynchronous load. If the resolving status is not Resolved, a
        // second call on the start scene during the load is refused by the guard above.
        CurrentResolveStatus = cc.behaviour.GetResolvingStatus();
        
        // Everything below runs when the load completes, and each return either applies a result
        // or leaves the check waiting for another trigger.
        GameServer.Instance.LoadSave(cc.GetSyncAccount(), delegate (SaveLoadResult serverSave)
        {
            // Local saves are read when the server reply arrives, so the comparison uses the local
            // state as it is at that moment.
            cc.localState = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false);
            cc.serverSave = serverSave;

            // A failed load keeps the local saves, and the error flag makes OnConflictResolved
            // skip both the upload and the SaveDate update.
            if (serverSave.error)
            {
                OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                return;
            }

            // With no server state there is nothing to compare, so local wins and is uploaded.
            if (serverSave.response.state == null)
            {
                OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                return;
            }

            // With no local saves the server copy is taken without asking.
            if (cc.localState == null)
            {
                OnConflictResolved(cc, ResolveResult.GetServerSaves);
                return;
            }

            if (cc.IsInitialConflictCase)
            {
                // Example: a local lastSaveTime equal to the server date, or equal Match3Level and
                // SavedCoins on both sides, ends the check here with local kept.
                if (cc.localState.userData.lastSaveTime == serverSave.response.date || IsSyncDataMatch(cc.localState, serverSave.response.state))
                {
                    OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                    return;
                }
            }

            // Equal level, coins and stars count as the same progress when the behaviour allows
            // keeping local automatically.
            if (cc.behaviour.GetAutoMergeBehaviour() == AutoMergeBehaviour.KeepLocal && IsSavesMainDataMatch(cc.localState, serverSave.response.state))
            {
                OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                return;
            }

            if (!(cc is AccountsConflictCase)) //not checking for account conflicts, device is the same
            {
                // This rule needs a non-empty local device id equal to the server's, plus an equal
                // progress CreateTime on both sides.
                if (!string.IsNullOrEmpty(cc.localState.deviceUniqueId)
                    && cc.localState.deviceUniqueId == serverSave.response.state.deviceUniqueId)
                {
                    //device has the same saves
                    if (cc.localState.progressData != null 
                        && serverSave.response.state.progressData != null
                        && cc.localState.progressData.CreateTime == serverSave.response.state.progressData.CreateTime)
                    { //creation time wasn't reset
                        if (ResourceManager.GetGeneralSettings().DebugLogin)
                        {
                            Debug.Log("ResolveSaveConflict deviceUniqueId == cc.localState.deviceUniqueId");
                        }
                        OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                        return;
                    }
                }
            }

            // The popup is not shown during the first-time flow, while actions are running, while
            // a quest is starting, or while scenes are loading. These returns leave the callback
            // uncalled and the status Resolved, so the check has to be triggered again.
            CurrentResolveStatus = ResolveStatus.Resolved;
            if (MonoSingleton<ActionManager>.HasInstance)
            {
                if (MonoSingleton<ActionManager>.Instance.IsFUERunning)
                {
                    Debug.Log("Need solve Save Conflict, wait ActionManager finish FUE");
                    return;
                }
                if (MonoSingleton<ActionManager>.Instance.IsRunning)
                {
                    Debug.Log("Need solve Save Conflict, wait ActionManager finish actions");
                    return;
                }
            }
            
            if (UIMainController.Instance.HasWindow("Journal"))
            {
                UIQuestJournalWindow journalWindow =
                    UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
                if (journalWindow.questJournal.IsStartingQuest)
                {
                    Debug.Log("Need solve Save Conflict, wait Quest complete");
                    return;
                }
            }

            if (MonoSingleton<SceneLoader>.Instance.IsLoadingQueue)
            {
                Debug.Log("Need solve Save Conflict, wait loading queue");
                return;
            }

            if (ResourceManager.GetGeneralSettings().DebugLogin)
            {
                Debug.Log("[GameServer.LoadSave.callback]: ShowResolvePopup");
            }
            
            // The status returns to the resolving value while the popup is open, so the
            // start-scene guard can hold off another check until the player chooses.
            CurrentResolveStatus = cc.behaviour.GetResolvingStatus();
            ShowResolvePopup(cc);
        });
    }


    /// <summary>
    /// Applies a result and calls the callback. The exception is a server save that needs a newer
    /// build: then only the update popup opens and this path never calls the callback.
    /// </summary>
    private void OnConflictResolved(ConflictCase cc, ResolveResult result)
    {
        if (ResourceManager.GetGeneralSettings().DebugLogin)
        {
            Debug.Log($"OnConflictResolved: result: {result}");
        }
        
        // Account cases are handed off whole, so none of the steps below run for them.
        var cc2 = cc as AccountsConflictCase;
        if (cc2 != null)
        {
            OnAccountConflictResolved(cc2, result);
            return;
        }
        
        CurrentResolveStatus = ResolveStatus.Resolved;
        
        if (!cc.serverSave.error)
        {
            // SaveDate takes the reply's ts when there is no server state, and its date otherwise.
            cc.account.SaveDate = cc.serverSave.response.state == null ? cc.serverSave.response.ts : cc.serverSave.response.date;
        }
        
        Debug.LogFormat("[SavesConflictResolver.OnConflictResolved] result: {0}", result);
        if (result == ResolveResult.KeepLocalSaves)
        {
            // Local is uploaded only when it exists and the server reply was readable. The
            // callback reports KeepLocalSaves either way.
            if (cc.localState != null && !cc.serverSave.error)
            {
                cc.localState.progressData.UpdateSyncValue();
                GameServer.Instance.UploadSave(cc.localState, cc.account);
            }
            cc.callback(ResolveResult.KeepLocalSaves);
        }
        else
        {
            // Example: a server save with MinSupportedVersion 120 on build 118 gives 120 > 118, so
            // the popup opens and local storage is left untouched.
            if (cc.serverSave.response.state.progressData.MinSupportedVersion > ResourceManager.GetGeneralSettings().GetBuildNumber())
            {
                Debug.Log($"[SavesConflictResolver.OnConflictResolved] Not support saves version, show update popup!");
                ShowHardUpdatePopup(cc);
                return;
            }

            Stopwatch sw = DiagnosticsHelper.StartNewStopwatch();
            cc.serverSave.response.state.progressData.UpdateSyncValue();
            // The server state and its date are written to local storage before the scene reload
            // below starts.
            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(cc.serverSave.response.state);
            GlobalStorageController.Instance.LocalStorage.SetLastSaveDate(cc.serverSave.response.date);
            Debug.Log($"[OnConflictResolved] GlobalStorageController.Instance.LocalStorage.SaveUserProgress, duration: {DiagnosticsHelper.GetElapsedMsAndStop(sw)}");
            
            if (SceneLoader.GetActiveScene().name != "GameStart")
            {
                // Outside the start scene the callback waits for the garden to load. The action
                // queue is emptied and marked idle before the reload, so queued actions are
                // dropped.
                MonoSingleton<GameController>.Instance.OnGardenLoaded = delegate ()
                {
                    cc.callback(ResolveResult.GetServerSaves);
                };

                MonoSingleton<ActionManager>.Instance.StageQueue.Clear();
                MonoSingleton<ActionManager>.Instance.IsRunning = false;
                MonoSingleton<SceneLoader>.Instance.LoadGarden();
                MonoSingleton<GameController>.Instance.Reset();
            }
            else
            {
                cc.callback(ResolveResult.GetServerSaves);
            }
        }
    }
    
    /// <summary>
    /// Keeping local links conflictAccount with the reason and uploads nothing. Taking the server
    /// save switches to conflictAccount before writing storage.
    /// </summary>
    private void OnAccountConflictResolved(AccountsConflictCase acc, ResolveResult result)
    {
        CurrentResolveStatus = ResolveStatus.Resolved;
        
        if (!acc.serverSave.error)
        {
            // Here the date is written to conflictAccount rather than to acc.account.
            acc.conflictAccount.SaveDate = acc.serverSave.response.state == null ? acc.serverSave.response.ts : acc.serverSave.response.date;
        }
        
        if (result == ResolveResult.KeepLocalSaves)
        {
            GameServer.Instance.LinkService(acc.conflictAccount, acc.reason);
            if (acc.localState != null && !acc.serverSave.error)
            {
                acc.localState.progressData.UpdateSyncValue();
            }
            acc.callback(ResolveResult.KeepLocalSaves);
        }
        else
        {
            if (acc.serverSave.response.state.progressData.MinSupportedVersion > ResourceManager.GetGeneralSettings().GetBuildNumber())
            {
                Debug.Log($"[SavesConflictResolver.OnAccountConflictResolved] Not support saves version, show update popup!");
                ShowHardUpdatePopup(acc);
                return;
            }
            GameServer.Instance.ChangeAccount(acc.conflictAccount);
            acc.serverSave.response.state.progressData.UpdateSyncValue();
            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(acc.serverSave.response.state);
            GlobalStorageController.Instance.LocalStorage.SetLastSaveDate(acc.serverSave.response.date);
            if (SceneLoader.GetActiveScene().name != "GameStart")
            {
                MonoSingleton<GameController>.Instance.OnGardenLoaded = delegate ()
                {
                    acc.callback(ResolveResult.GetServerSaves);
                };

                MonoSingleton<ActionManager>.Instance.StageQueue.Clear();
                MonoSingleton<ActionManager>.Instance.IsRunning = false;
                MonoSingleton<SceneLoader>.Instance.LoadGarden();
                MonoSingleton<GameController>.Instance.Reset();
            }
            else
            {
                acc.callback(ResolveResult.GetServerSaves);
            }
        }
    }

    /// <summary>
    /// True only when level, coins and stars are all equal. The server values sit in the locals
    /// named localMax.
    /// </summary>
    private bool IsSavesMainDataMatch(SaveUserData localSaves, SaveUserData serverSaves)
    {
        int localMaxLevel = serverSaves.progressData.Match3Level;
        int localLevel = localSaves.progressData.Match3Level;

        int localMaxCoins = serverSaves.progressData.Coins;
        int localCoins = localSaves.progressData.Coins;
        
        int localMaxStars = serverSaves.progressData.Stars;
        int localStars = localSaves.progressData.Stars;

        return localMaxLevel == localLevel && localMaxCoins == localCoins && localMaxStars == localStars;
    }

    /// <summary>
    /// Compares Match3Level and SavedCoins, and is called only for the initial-case shortcut.
    /// </summary>
    private bool IsSyncDataMatch(SaveUserData localSaves, SaveUserData serverSaves)
    {
        int localMaxLevel = serverSaves.progressData.Match3Level;
        int localLevel = localSaves.progressData.Match3Level;

        int localMaxCopmetedQuests = serverSaves.progressData.SavedCoins;
        int localCopmetedQuests = localSaves.progressData.SavedCoins;

        return localMaxLevel == localLevel && localMaxCopmetedQuests == localCopmetedQuests;
    }

    private SavesMainData GetSaveMainData(SaveUserData saves)
    {
        SavesMainData result = new SavesMainData
        {
            level = saves.progressData.Match3Level,
            coins = saves.progressData.Coins,
            stars = saves.progressData.Stars
        };

        return result;
    }

    /// <summary>
    /// Opens the resolver window with both summaries. The player's choice comes back through
    /// SelectCallBack, which applies the result and then reports analytics.
    /// </summary>
    private void ShowResolvePopup(ConflictCase cc)
    {
        SavesMainData localMainData = GetSaveMainData(cc.localState);
        SavesMainData serverMainData = GetSaveMainData(cc.serverSave.response.state);

        int localLevel = localMainData.level;
        int localCoins = localMainData.coins;

        UISavesResolver uiResolver = UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow");
        uiResolver.OpenWindow();
        uiResolver.SetMainData(localMainData, serverMainData);
        uiResolver.BringToTheForeground();
        uiResolver.SelectCallBack = delegate (bool stayCurrentSaves)
        {
            // Comparisons are always against the local values, so choosing local reports equal and
            // equal. Choosing a server save with 500 coins over 300 local reports coins as higher.
            SavesMainData selectedMainData = !stayCurrentSaves ? serverMainData : localMainData;
            // Payer status comes from the IAP history of whichever save was chosen.
            bool isPayer = !stayCurrentSaves ? cc.serverSave.response.state.iapData.IAPHistory.IsDepositor() : cc.localState.iapData.IAPHistory.IsDepositor();
            string coinsIs = string.Empty;
            string levelIs = string.Empty;

            if (selectedMainData.coins == localCoins)
            {
                coinsIs = "equal";
            }
            else
            {
                coinsIs = selectedMainData.coins <= localCoins ? "lower" : "higher";
            }

            if (selectedMainData.level == localLevel)
            {
                levelIs = "equal";
            }
            else
            {
                levelIs = selectedMainData.level <= localLevel ? "lower" : "higher";
            }

            OnConflictResolved(cc, stayCurrentSaves ? ResolveResult.KeepLocalSaves : ResolveResult.GetServerSaves);
            
            RanchoBlastAnalyticsController.Instance.TrackUnsync
                (localMainData, selectedMainData, coinsIs, levelIs, isPayer);
        };
    }

    /// <summary>
    /// Opens a hard-update popup with an empty callback. The status was already set to Resolved
    /// before this is reached, and the case goes no further.
    /// </summary>
    private void ShowHardUpdatePopup(ConflictCase cc)
    {
        UIUpdatePopup popup = UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup");
        popup.UpdateType = UIUpdatePopup.UserUpdateType.HardUpdate;
        popup.OpenPopup(delegate(PopupCallbackParameters x) { });
    }
}
