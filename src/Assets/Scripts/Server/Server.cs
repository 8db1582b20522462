/*
 * A persistent singleton component sends HTTP requests to the game backend and handles version
 * checks, purchase logging, special offers and the asset bundle list. Every public call ends in
 * one of two Request overloads, which start a coroutine (GET or JSON POST) that builds the URL
 * from ConstantsNetwork and reports (responseText, error) to an optional callback. CheckVersion
 * and DownloadBundleList turn those results into UI decisions (update popups, lost-connection
 * retry) and decide whether the caller's continuation runs. Init makes sure the AssetBundlesLoader
 * and StorageController singletons exist, since the offers and bundle-list paths read from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;


namespace Assets.Scripts.Server
{
    public class Server : MonoSingleton<Server>
    {
        protected override void Init()
        {
            base.Init();
            // Keeps the object alive across scene loads, so coroutines started by Request are not
            // cut off by a scene change.
            DontDestroyOnLoad(this);
            if (!AssetBundlesLoader.HasInstance)
                AssetBundlesLoader.CreateInstance(true, null);
            if (!StorageController.HasInstance)
                StorageController.CreateInstance(false, null);
        }

        /// <summary>
        /// Fire-and-forget POST to "log" with an action of "payment"; the callback is null, so the
        /// response and any error are dropped.
        /// </summary>
        public void SaveMoney(string id, string money, string code, string usd)
        {
            var request = new JSONObject();
            request.AddField("action", "payment");
            var data = new JSONObject();
            data.AddField("productId", id);
            data.AddField("localizedPrice", money);
            data.AddField("currencyCode", code);
            data.AddField("inUsd", usd);
            request.AddField("data", data);
            Request("log", request);
        }

        /// <summary>
        /// The callback is the continuation for startup. It runs on a request error, on a parse
        /// failure, when no update is needed, or after a soft-update popup closes. On a hard update
        /// it never runs.
        /// </summary>
        public void CheckVersion(Action callback)
        {
            Request($"versions", (resp, error) =>
            {
                if (error == null)
                {
                    try
                    {
                        var respJSON = JSONNode.Parse(resp);
                        // Both server values are read as strings under the platform key and the
                        // platform key plus "Least", then converted to int. If either is missing
                        // or not numeric, the exception goes to the catch and startup continues.
                        int serverAppVersion = Convert.ToInt32((string)respJSON["data"][ConstantsNetwork.GetPlatformType()]);
                        int serverAppVersionMinSupported = Convert.ToInt32((string)respJSON["data"][ConstantsNetwork.GetPlatformType() + "Least"]);
                        int appVersion = ResourceManager.GetGeneralSettings().GetBuildNumber();
                        var popup = UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup");
                        // A zero or negative value on either side turns the check off. For
                        // example, build 10 with a least-supported value of 12 gives a hard
                        // update.
                        if (appVersion > 0 && serverAppVersionMinSupported > 0 && appVersion < serverAppVersionMinSupported)
                        {
                            popup.UpdateType = UIUpdatePopup.UserUpdateType.HardUpdate;
                            // The empty handler means closing this popup never resumes the flow.
                            popup.OpenPopup(x => {});
                            return;
                        }
                        // Reached only when the build meets the minimum. For example, build 11
                        // with least 10 and current 12 gives a soft update, and the callback runs
                        // when the popup closes.
                        if (appVersion > 0 && serverAppVersion > 0 && appVersion < serverAppVersion)
                        {
                            popup.UpdateType = UIUpdatePopup.UserUpdateType.SoftUpdate;
                            popup.OpenPopup(x => callback());
                            return;
                        }
                    }
                    catch (Exception error2)
                    {
                        Debug.LogError(error2);
                    }
                }
                callback();
            });
        }

        public void GetBundleList(Action callback)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("Downloading savefile from server");
            DownloadBundleList(callback);
        }

        /// <summary>
        /// If building the request throws, for example when the "uibundle" params lookup fails, the
        /// error is logged and the callback is never invoked.
        /// </summary>
        public void GetSpecialOffers(Action<bool, string> callback)
        {
            try
            {
                var request = new JSONObject();
                request.AddField("platform", ConstantsNetwork.GetPlatformType());
                request.AddField("gameversion", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
                request.AddField("version", AssetBundlesLoader.Instance.GetServerBundleParams("uibundle").version);
                Request("offers.list", request, (resp, error) =>
                {
                    // Success here means only a non-empty body; the error string is ignored.
                    callback(!string.IsNullOrEmpty(resp), resp);
                });
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("GetSpecialOffers Exception:\n{0}", e));
            }
        }

        public void Request(string path, JSONObject json, Action<string, string> callBack = null)
        {
            StartCoroutine(Post_UWR(path, json, null, callBack));
        }

        public void Request(string path, Action<string, string> callBack = null)
        {
            StartCoroutine(Get_UWR(path, callBack));
        }

        /// <summary>
        /// Yields to the callback only once a bundle list is available, either fresh from the
        /// server or read from storage. Otherwise it loops through the reconnect popup by calling
        /// itself again.
        /// </summary>
        private void DownloadBundleList(Action callback)
        {
            // The streaming bundle list is read before the request whenever asset bundles are not
            // turned off for edit mode.
            if (!ResourceManager.GetGeneralSettings().DisableAssetBundlesInEditMode)
                StorageController.Instance.ReadStreamingBundlesListFromFile();
            var bundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            var url = $"{"bundles/"}/{ConstantsNetwork.GetBundleType()}/{bundleVersion}";
            Request(url, (resp, error) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    Debug.LogWarning("Bundle list download failed " + error);
                    // On a network error, the list saved earlier by SaveBundlesList is used as a
                    // fallback.
                    var readResult = StorageController.Instance.ReadBundlesListFromFile();
                    if (!readResult)
                    {
                        ShowLostConnectionPopup(() =>
                        {
                            DownloadBundleList(callback);
                        });
                        return;
                    }
                }
                else
                {
                    // The raw response is saved so that a later failed download can fall back to
                    // it.
                    StorageController.Instance.SaveBundlesList(resp);
                    Debug.Log("Bundle list downloaded and saved!");
                }
                if (callback != null)
                    callback();
            });
        }

        private void ShowLostConnectionPopup(Action onReconnect)
        {
            var popup = UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection");
            popup.OpenPopupFirstLoad(x => onReconnect());
        }

        /// <summary>
        /// The callback gets an empty string unless the request finished without an error reported
        /// by waitUWR; the error text always comes from waitUWR.
        /// </summary>
        private IEnumerator Get_UWR(string path, Action<string, string> callBack = null)
        {
            var url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + path;
            using (var www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET))
            {
                www.downloadHandler = new DownloadHandlerBuffer();
                var waitUWR = new WaitUnityWebRequest(www, 30f, 4);
                www.SendWebRequest();
                yield return waitUWR;
                if (callBack != null)
                {
                    string result = string.Empty;
                    if (www.isDone && !waitUWR.isError)
                        result = System.Text.Encoding.UTF8.GetString(www.downloadHandler.data);
                    callBack(result, waitUWR.error);
                }
            }
        }

        /// <summary>
        /// Used only with null headers in this class. The body is the JSON text as UTF-8 and is
        /// attached only when json is non-null.
        /// </summary>
        private IEnumerator Post_UWR(string path, JSONObject json, Dictionary<string, string> headers, Action<string, string> callBack = null)
        {
            var url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + path;
            using (var www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST))
            {
                if (json != null)
                {
                    www.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(json.ToString()));
                    www.uploadHandler.contentType = "application/json";
                }
                www.downloadHandler = new DownloadHandlerBuffer();
                if (headers != null)
                {
                    foreach (var header in headers)
                        www.SetRequestHeader(header.Key, header.Value);
                }
                var waitUWR = new WaitUnityWebRequest(www, 30f, 4);
                www.SendWebRequest();
                yield return waitUWR;
                if (callBack != null)
                {
                    string result = string.Empty;
                    if (www.isDone && !waitUWR.isError)
                        result = System.Text.Encoding.UTF8.GetString(www.downloadHandler.data);
                    // The callback runs inside the using block, so the request is disposed only
                    // after the callback returns.
                    callBack(result, waitUWR.error);
                }
            }
        }
    }
}
