// Stand-in for UnityEngine.Application, Screen, Resolution, SystemInfo, QualitySettings, Cursor,
// LayerMask and their enums: fixed answers of a plain desktop player, settable through Host
// (platform, version), OpenURL recorded in Host.OpenedUrls, Quit ends Host's frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { English = 10, Unknown = 42 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static RuntimePlatform platform => Host.Platform;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => Host.Version;
        public static string persistentDataPath => Host.PersistentPath;
        public static string streamingAssetsPath => System.IO.Path.Combine(Host.AssetsPath, "StreamingAssets");
        public static string absoluteURL => "";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static void OpenURL(string url) => Host.OpenedUrls.Add(url);
        public static void Quit() => Host.Quit();
        /// <summary>
        /// The exit code is ignored here, whereas Unity hands it to the operating system when the
        /// player exits.
        /// </summary>
        public static void Quit(int exitCode) => Host.Quit();
        // No advertising identifier here: the request is not supported.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) => false;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are settable here and start at a fixed portrait size; in Unity they are
        /// read-only and report the real window.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "standin-device-0001";
        public static string deviceName => "stand-in";
        public static string deviceModel => "stand-in";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => 4096;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Cursor
    {
        /// <summary>
        /// This does nothing here, whereas Unity replaces the mouse cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        // The project's own layer names get numbers from 8 up, in the order first asked for.
        public static int NameToLayer(string layerName)
        {
            // An unknown name gets the next number here (8 for the first), where Unity returns -1.
            if (!layers.TryGetValue(layerName, out var n)) layers[layerName] = n = 8 + layers.Count - 5;
            return n;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
