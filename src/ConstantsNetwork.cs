using System.Text;
using GS.Models;
using UnityEngine;

/// <summary>
/// Server addresses and request signing key. The address is the one GeneralSettings holds for the
/// current environment (its _serverBaseUrl list), so where the game talks to is a setting, not
/// code. Requests go to GetBaseURL() + GetApiReq() + path.
/// </summary>
public static class ConstantsNetwork
{
    private const string API_REQ = "api/";

    /// <summary>
    /// Key of the request signatures (X-Signature, HMAC-SHA256). The game ships none: whoever
    /// starts the game sets the one its server expects; empty by default.
    /// </summary>
    public static string ServerKey = string.Empty;

    /// <summary>
    /// The environment's server address from GeneralSettings, always ending with '/'.
    /// </summary>
    public static string GetBaseURL()
    {
        string url = ResourceManager.GetGeneralSettings().GetBaseURL() ?? string.Empty;
        return url.EndsWith("/") ? url : url + "/";
    }

    public static string GetApiReq()
    {
        return API_REQ;
    }

    public static string GetApiReqURL()
    {
        return GetBaseURL() + GetApiReq();
    }

    public static byte[] GetServerKeyBytes()
    {
        return Encoding.UTF8.GetBytes(ServerKey ?? string.Empty);
    }

    /// <summary>
    /// The store platform the server knows: iOS and WebGL players by name, everything else
    /// (Android, editor, desktop) as Android.
    /// </summary>
    public static Platform GetPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                return Platform.IOS;
            case RuntimePlatform.WebGLPlayer:
                return Platform.WebGL;
            default:
                return Platform.Android;
        }
    }

    /// <summary>
    /// Platform name as the version and bundle requests send it: "android", "ios" or "webgl".
    /// </summary>
    public static string GetPlatformType()
    {
        return GetPlatform().ToString().ToLowerInvariant();
    }

    public static string GetBundleType()
    {
        return GetPlatformType();
    }
}
