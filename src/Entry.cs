/*
 * Applies device-wide startup settings when its object wakes. It keeps the app running in the
 * background, sets the screen sleep timeout and the logger state from general settings, and picks
 * a frame rate from system memory. When logs are enabled, it also records device details.
 */
using System;
using UnityEngine;

using LogSystem;
using LogType = UnityEngine.LogType;


public class Entry : MonoBehaviour
{

    void Awake()
    {
        Application.runInBackground = true;
        Screen.sleepTimeout = (int)ResourceManager.GetGeneralSettings().ScreenSleepTimeout;

        // Setup Debug
        // =======================================================================================
        if (ResourceManager.GetGeneralSettings().LogsEnabled)
        {
            // The same LogsEnabled flag is read again below to decide whether device details are
            // logged.
            Debug.unityLogger.logEnabled = true;
            Debug.unityLogger.filterLogType = LogType.Log;
        }
        else
        {
            Debug.unityLogger.logEnabled = false;
            Debug.unityLogger.filterLogType = LogType.Error;
        }

        // Setup VSync
        // =======================================================================================
        int systemMemory = SystemInfo.systemMemorySize;
        // vSync must be off for Application.targetFrameRate to take effect.
        QualitySettings.vSyncCount = 0;
        // systemMemorySize is in megabytes, and 0 means unknown, which falls through to 60. For
        // example, 1024 gives 30 fps, while 2048 or 0 gives 60.
        if (systemMemory > 0 && systemMemory <= 1200) // BATCH-11694
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
        QualitySettings.vSyncCount = 0;

        //Logger
        if (ResourceManager.GetGeneralSettings().LogsEnabled)
        {
            // The message includes the device unique identifier and is sent with the DeviceInfo
            // log type.
            DebugHelper.Log("Device Model: " + SystemInfo.deviceModel +
                 "\nDevice Name: " + SystemInfo.deviceName +
                 "\nDevice Type: " + SystemInfo.deviceType +
                 "\nDevice Unique Identifier: " + SystemInfo.deviceUniqueIdentifier +
                 "\nDevice MemorySize: " + systemMemory,
                 DebugLogType.DeviceInfo
                );
        }

        // Logs
        // =======================================================================================
        LogManager.ForceSendLog = true;

    }


    // Use this for initialization
    void Start()
    {
    }
}
