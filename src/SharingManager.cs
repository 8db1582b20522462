/*
 * Shares content from the game. Share opens an Android share chooser for an image under
 * persistentDataPath, then waits until the app regains focus before calling onFocusBack.
 * PostToFacebook shares ShareParams as a Facebook link and logs an analytics event. When login or
 * publish permission is missing, link sharing and image posting first request a publish login
 * after an internet check, then act from a login handler that unsubscribes itself. isProcessing
 * keeps one chooser in flight at a time, and isFocus mirrors OnApplicationFocus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

using Assets.Scripts.Quests;
using Facebook.Unity;
using GS;

public class SharingManager : MonoSingleton<SharingManager>
{
    public enum SharingType
    {
        Match3,
        Zoo,
        Location,
        Enclosure
    }

    public SocialShareParams ShareParams { get; set; }

    public bool isProcessing = false;
    public bool isFocus = false;

    #region init
    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }
    #endregion

    #region SHARING

    /// <summary>
    /// With the default empty path, GetFullPath resolves to persistentDataPath itself.
    /// </summary>
    public void Share(string title = "", string subject = "", string body = "", string path = "", UnityAction onFocusBack = null)
    {
        StartCoroutine(SharingCoroutine(title, subject, body, path, onFocusBack));
    }

    private IEnumerator SharingCoroutine(string title, string subject, string body, string path, UnityAction onFocusBack)
    {
        yield return new WaitForEndOfFrame();
        // If a share is already in progress, this call skips sharing and invokes onFocusBack right
        // away.
        if (!isProcessing)
        {
            isProcessing = true;
            // In the editor no intent is built, but the coroutine still waits for focus before
            // clearing isProcessing.
            if (!Application.isEditor)
            {
                var intentClass = new AndroidJavaClass("android.content.Intent");
                var intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
                var uriClass = new AndroidJavaClass("android.net.Uri");
                var fileObject = new AndroidJavaObject("java.io.File", GetFullPath(path));
                var existed = fileObject.Call<bool>("exists");
                Debug.Log("File exist : " + existed);

                // A missing file opens no chooser, yet the wait for focus below still happens.
                if (existed)
                {
                    var uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
                    // The shared text is the body followed, after a newline, by two store links.
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),
                        body + "\nApp Store: https://apps.example/app/rancho-blast \nGoogle Play: https://play.example/store/apps/details?id=com.example.ranchoblast");
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                    intentObject.Call<AndroidJavaObject>("setType", "image/png");
                    var jobject = intentObject.CallStatic<AndroidJavaObject>("createChooser", intentObject, title);

                    var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                    currentActivity.Call("startActivity", jobject);

                }
            }

            // Opening the chooser moves focus away; the loop resumes once OnApplicationFocus
            // reports true, and passes at once if focus is already true.
            yield return new WaitUntil(() => isFocus);
            isProcessing = false;
        }

        EventHelper.SafeCall(onFocusBack);
    }

    #endregion
    public void PostToFacebook(Action callback)
    {
        ShareLinkWithLogin(ShareParams, callback);
        // The share is tracked immediately, whatever its outcome, even while a login is still
        // pending.
        RanchoBlastAnalyticsController.Instance.TrackShare("fb", QuestSystem.Instance.PrevChaperId, "user", GameController.Instance.GetMatch3Level(true, true));
    }

    void ShareLinkWithLogin(SocialShareParams shareParam, Action callback)
    {
        if (FacebookActions.IsFacebookLoggedIn())
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2) Debug.Log("ShareLink: " + shareParam.GetFBShareLink());
            FB.ShareLink(
                new Uri(shareParam.GetFBShareLink()),
                string.Empty,
                string.Empty,
                new Uri(shareParam.GetImageURL()),
                ShareLinkCallback);
            // callback runs right after the share is started, before ShareLinkCallback reports
            // success or failure.
            EventHelper.SafeCall(callback);
        }
        else
        {
            FacebookActions.LoginToFbForPublishWithInternetChecking(hasInet =>
            {
                Debug.Log("[checkInetCallback] res: " + hasInet);
                if (hasInet)
                {
                    // Declared as null first so the lambda can refer to itself and unsubscribe
                    // after the first login event.
                    FacebookActions.FbLoginCallBack loginCallback = null;
                    loginCallback = x =>
                    {
                        FacebookActions.OnFbLogin -= loginCallback;
                        if (ResourceManager.GetGeneralSettings().DebugMode2) Debug.Log("[loginCallback] ShareLink: " + shareParam.GetFBShareLink());
                        // Runs on any login event regardless of its success flag, and defers the
                        // share by one frame through ShareLinkDelayed.
                        StartCoroutine(ShareLinkDelayed(shareParam, callback));
                    };
                    FacebookActions.OnFbLogin += loginCallback;
                }
                else
                {
                    // With no internet the share is dropped and callback is never invoked.
                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                    {
                        Debug.LogError("[FB.ShareLink] Cant login, no internet connection!");
                    }
                }
            });
        }
    }

    IEnumerator ShareLinkDelayed(SocialShareParams shareParam, Action callback)
    {
        yield return null;
        if (ResourceManager.GetGeneralSettings().DebugMode2) Debug.Log("[ShareLinkDelayed] ShareLink: " + shareParam.GetFBShareLink());
        FB.ShareLink(
            new Uri(shareParam.GetFBShareLink()),
            string.Empty,
            string.Empty,
            new Uri(shareParam.GetImageURL()),
            ShareLinkCallback);
        EventHelper.SafeCall(callback);
    }

    void ShareLinkCallback(IShareResult res)
    {
        // Cancelled shares are logged as errors, the same as a non-empty Error.
        if (res.Cancelled || !string.IsNullOrEmpty(res.Error))
        {
            Debug.LogError("[FB.ShareLink] Error! " + res.RawResult);
        }
        else
        {
            Debug.Log("[FB.ShareLink] Successful! " + res.RawResult);
        }
    }

    private void PostImage(WWWForm wwwForm, Action callback)
    {
        if (FacebookActions.HasPublishPermission())
        {
            FB.API("me/photos", HttpMethod.POST, PostImageCallback, wwwForm);
            EventHelper.SafeCall(callback);
        }
        else
        {
            FacebookActions.LoginToFbForPublishWithInternetChecking(hasInet =>
            {
                if (hasInet)
                {
                    FacebookActions.FbLoginCallBack loginCallback = null;
                    loginCallback = x =>
                    {
                        FacebookActions.OnFbLogin -= loginCallback;
                        // After login the photo is posted only if publish permission was granted,
                        // but callback runs either way.
                        if (FacebookActions.HasPublishPermission())
                            FB.API("me/photos", HttpMethod.POST, PostImageCallback, wwwForm);
                        EventHelper.SafeCall(callback);
                    };
                    FacebookActions.OnFbLogin += loginCallback;
                }
                else
                {
                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                    {
                        Debug.LogError("[PostImage] Cant login, no internet connection!");
                    }
                }
            });
        }
    }

    void PostImageCallback(IGraphResult res)
    {
        // Results are only logged when DebugMode2 is on; otherwise they are ignored.
        if (!ResourceManager.GetGeneralSettings().DebugMode2)
            return;

        if (res.Cancelled || !string.IsNullOrEmpty(res.Error))
        {
            Debug.LogError("[PostImage] me/photos Error! " + res.RawResult);
        }
        else
        {
            Debug.Log("[PostImage] me/photos Successful! " + res.RawResult);
        }
    }

    public string GetFullPath(string path)
    {
        // Example: "shot.png" becomes persistentDataPath/shot.png; an absolute path replaces
        // persistentDataPath entirely, per Path.Combine.
        return System.IO.Path.Combine(Application.persistentDataPath, path);
    }
}
