/*
 * Reconciles the locally stored save with the server copy. Load sends the local check value and,
 * if the server's check matches, keeps the local save. Otherwise it decodes the server state by
 * version and either uploads the local save, adopts the server save, or lets the player choose in
 * SavesResolverWindow. Every upload goes through the private UploadState, which stamps the check,
 * sends MessagePack with V set to 1, and then stores the returned check locally. Callers receive
 * (error, bool), where true means the server save replaced the local one.
 */
using System;
using Assets.Scripts.Core;
using GS.Models.Requests;
using GS.Models.Responses;
using RanchoBlastAnalytics;

namespace GS
{
    public class SaveResolver
    {
        /// <summary>
        /// Reads the local save only to take its check value, then delegates to the overload below.
        /// </summary>
        public void Load( Action<ServerError,bool> callback, bool isGameIDSame)
        {
            var localState = MonoSingleton<StorageController>.Instance.ReadAll();
            Load(localState.Check, callback, isGameIDSame);
        }
        
        
        
        /// <summary>
        /// Branches are checked in this order: server error, equal check, unknown version, empty
        /// server state, forced rewrite, resolvable with the same game id, new local progress, and
        /// finally the popup; isGameIDSame gates only the silent local upload.
        /// </summary>
        public void Load(long check, Action<ServerError,bool> callback, bool isGameIDSame)
        { 
            // localState is read when Load is called, so the later branches compare against the
            // save as it was before the request.
            var localState = MonoSingleton<StorageController>.Instance.ReadAll();
            ServerAPI.Load(check, (error, load) => 
            {
                if (error != null)
                {
                    DebugHelper.LogError(string.Format("Error Code: {0}, Message: {1}", error.Code, error.Message), DebugLogType.Important);
                    callback(error, false);
                    return;
                }

                // Equal check values mean the server holds the same save as this device, so
                // nothing is uploaded and the flag is false.
                if (load.Check == check)
                {
                    DebugHelper.Log("load.Check == check", DebugLogType.Important);
                    //используем текущий сэйв
                    callback(null, false);
                    return;
                }

                SaveUserData serverState;
                var parseResult = TryDeserializeState(load, out serverState);
                
                // On Exception the raw state is logged in Base64 and flow continues with
                // serverState still null, which leads to uploading the local save.
                switch (parseResult)
                {
                    case ParseSaveResult.OK:
                        break;
                    case ParseSaveResult.UnhandledVersion:
                        DebugHelper.Log("TryDeserializeState(load, out serverState)", DebugLogType.Important);
                        // An unknown V stops resolution here and shows the hard update popup
                        // instead.
                        ShowUnhandledVersionPopup();
                        return;
                    case ParseSaveResult.Exception:
                        UnityEngine.Debug.LogErrorFormat("TryDeserializeState got exception v{0}: {1}",
                            load.V, Convert.ToBase64String(load.State));
                        break;
                }

                
                // serverState is null when the server sent no state bytes or decoding failed; the
                // local save is then uploaded over it using the server's check.
                if (serverState == null)
                {
                    DebugHelper.Log("serverState == null", DebugLogType.Important);
                    //сохраняем текущий стейт на сервер
                    UploadState(load.Check, null, err =>
                    {
                        callback(err, false);
                    });
                    return;
                }

                
                // ForceRewrite skips the automatic rules and always lets the player choose.
                if (load.ForceRewrite )
                {
                    DebugHelper.Log("load.ForceRewrite", DebugLogType.Important);
                    ShowResolvePopup(load.Check, localState, serverState, callback);
                    
                    return;
                }


                // The local save overwrites the server one without asking only when
                // IsCanBeResolved agrees and the game id is the same.
                if (localState.IsCanBeResolved(serverState) && isGameIDSame)
                {
                    DebugHelper.Log("localState.IsCanBeResolved(serverState))", DebugLogType.Important);
                    UploadState(load.Check, null, err =>
                    {
                        callback(err, false);
                    });
                    return;
                } 
                
                // A fresh local profile takes the server save: it is uploaded back, which also
                // stores it locally, and the callback reports true.
                if (localState.progressData.IsNew())
                {
                    DebugHelper.Log(string.Format("localState.progressData.IsNew() serverState {0}", serverState.progressData.Match3Level), DebugLogType.Important);
                    UploadState(load.Check, serverState, err =>
                    {
                        callback(err, true);
                    });
                    return;
                }
                
                ShowResolvePopup(load.Check, localState, serverState, callback);
            });
        }

        // Загрузка локального стейта на сервер
        public void UploadState(SaveUserData save, Action<ServerError> callback)
        {
            // Fetches a fresh check value first, because the private overload needs one to stamp
            // into both the state and the request.
            ServerAPI.Check((error, check) =>
            {
                if (error != null)
                {
                    callback(error);
                    return;
                }
                UploadState(check.Check, save, callback);
            });
        }

        /// <summary>
        /// The caller supplies check; a null save means the stored local save from
        /// StorageController is uploaded.
        /// </summary>
        private void UploadState(long check, SaveUserData save, Action<ServerError> callback)
        {
            var state = save ?? MonoSingleton<StorageController>.Instance.ReadAll();
            // Custom values are taken from the state and sent separately as Val;
            // DeserializeMsgpack puts them back through ApplyCustomValues.
            var custom = state.UpdateCustomValues();
            // The check is written into the state before packing, so the uploaded bytes carry the
            // same check as the request.
            state.Check = check;
            var req = new RequestSave
            {
                State = state.ToMsgPack(MonoSingleton<Server>.Instance.serializationContext),
                Check = check,
                Val = custom,
                V = 1
            };
            ServerAPI.Save(req, (error, saveCheck) =>
            {
                if (error != null)
                {
                    // Error code 100 on Level_scene while no load is queued is retried through the
                    // public overload, which fetches a new check first; any other error goes
                    // straight to the callback.
                    if (error.Code == 100 && MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Level_scene" && !MonoSingleton<SceneLoader>.Instance.IsLoadingQueue)
                    {
                        UploadState(save, callback);
                        return;
                    }
                    callback(error);
                    return;
                }
                
                // After a successful save, the state takes the check returned by the server and is
                // persisted locally, so the next Load compares against it.
                state.Check = saveCheck;

                GlobalStorageController.Instance.LocalStorage.SaveUserProgress(state);
                callback(null);
            });
        }

        /// <summary>
        /// Extracts level, coins and stars for the popup and analytics; save must not be null,
        /// because its progressData is dereferenced.
        /// </summary>
        private SavesMainData GetSaveMainData(SaveUserData save)
        {
            DebugHelper.Log(string.Format("GetSaveMainData save == null {0}",save == null), DebugLogType.Important);
            return new SavesMainData
            {
                level = save.progressData.Match3Level,
                coins = save.progressData.Coins,
                stars = save.progressData.Stars
            };
        }
        
        private void ShowResolvePopup(long check, SaveUserData localState, SaveUserData serverState, Action<ServerError, bool> callback)
        {
            DebugHelper.Log("ShowResolvePopup", DebugLogType.Important);
            
            var localMainData = GetSaveMainData(localState);
            var serverMainData = GetSaveMainData(serverState);
            // Only the server side gets a reason, which UISavesResolver uses to pick its icon and
            // description text.
            serverMainData.reason = GlobalStorageController.Instance.LocalStorage.Reason;

            // Local level and coins are captured here and passed to analytics together with the
            // player's choice.
            var localLevel = localMainData.level;
            var localCoins = localMainData.coins;
            
            
            var window = UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow");
            window.OpenWindow();
            window.SetMainData(localMainData, serverMainData);
            window.BringToTheForeground();
            // Runs when the player picks a side; true means keep the local save.
            window.SelectCallBack = localSaveChosen =>
            {
                // Choosing the server save raises its saveVersion by one, for example from 7 to 8,
                // before it is applied and uploaded; keeping the local save leaves it unchanged.
                serverState.saveVersion = localSaveChosen ? serverState.saveVersion : serverState.saveVersion + 1;
                
                var resolveSaveValues = localSaveChosen ? localMainData : serverMainData;
                
                MonoSingleton<RanchoBlastAnalyticsController>.Instance.SaveConflictResolved(localState, serverState, resolveSaveValues, localCoins, localLevel, localSaveChosen, localMainData);
                if (!localSaveChosen)
                {
                    serverState.Apply();
                }
                // The chosen save is uploaded with the check from the load reply, and the callback
                // flag is true when the server save won.
                UploadState(check, !localSaveChosen ? serverState : localState, err =>
                {
                    callback(err, !localSaveChosen);
                });
            };
        }

        private void ShowUnhandledVersionPopup()
        {
            DebugHelper.Log("ShowUnhandledVersionPopup", DebugLogType.Important);
            var window = UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup");
        
            // HardUpdate hides the skip button and shows exit instead, so the player cannot simply
            // dismiss the popup.
            window.UpdateType = UIUpdatePopup.UserUpdateType.HardUpdate;
            window.OpenPopup(x => {});
        }

        /// <summary>
        /// OK also covers an empty server state, in which case userData stays null.
        /// </summary>
        private enum ParseSaveResult
        {
            OK,
            Exception,
            UnhandledVersion
        }

        /// <summary>
        /// A null or empty State gives OK with null data. V selects the decoder: 0 means UTF-8
        /// JSON, 1 means MessagePack plus custom values, and any other value gives
        /// UnhandledVersion. Exceptions are logged, reported through ServerAPI.Problem and returned
        /// as Exception.
        /// </summary>
        private ParseSaveResult TryDeserializeState(ResponseLoad response, out SaveUserData userData)
        {
            userData = null;
            if (response.State != null && response.State.Length > 0)
            {
                try
                {
                    switch (response.V)
                    {
                        case 0:
                            userData = DeserializeJson(response);
                            break;
                        case 1:
                            userData = DeserializeMsgpack(response);
                            break;
                        default:
                            return ParseSaveResult.UnhandledVersion;
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                    ServerAPI.Problem(e, err => { UnityEngine.Debug.Log("Done, error: " + e); UnityEngine.Debug.LogError(e); });
                    return ParseSaveResult.Exception;
                }
            }

            // Also stores the result on the response; it is null when nothing was decoded.
            response.StateDeserialized = userData;
            return ParseSaveResult.OK;
        }

        private SaveUserData DeserializeMsgpack(ResponseLoad response)
        {
            DebugHelper.Log(string.Format("DeserializeMsgpack response == null {0} ", response == null), DebugLogType.Important);
            
            // Uses the same serialization context as uploads, so Vector3 values go through the
            // serializer registered in Server.Init.
            var state = SaveUserData.FromMsgPack(response.State, MonoSingleton<Server>.Instance.serializationContext);
            // Val travels beside the state bytes and is reapplied onto the decoded save.
            state.CustomValues = response.Val;
            state.ApplyCustomValues();
            return state;
        }

        private SaveUserData DeserializeJson(ResponseLoad response)
        {
            DebugHelper.Log(string.Format("DeserializeJson response == null {0} ", response == null), DebugLogType.Important);
            
            // Version 0 holds the save as UTF-8 JSON text, and no custom values are applied to it.
            var json = System.Text.Encoding.UTF8.GetString(response.State);
            
            return SaveUserData.FromJson(json);
        }
    }
}
