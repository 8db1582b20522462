/*
 * Keeps the player's save as one encrypted JSON file under Unity's persistent data path, caching
 * the last loaded or saved SaveUserData in memory, and keeps small strings such as the game
 * session and game id in PlayerPrefs. Loading goes file bytes, UTF-8 text, Decrypt, FixSaveStr,
 * SaveUserData.FromJson, then Apply; saving runs the same steps in reverse. One lock object guards
 * the file read and the file write, and failures in either direction are logged instead of thrown.
 */
using GS.Models;
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class LocalStorage {
    private readonly String _savePath;
    private object _saveLock = new object();

    public LocalStorage() {
        _savePath = Application.persistentDataPath + "/data.json";
    }

    public bool DontEncryptLocalSaves {
        get {
            return true;
        }
    }

    public bool HasCachedSavesData {
        get {
            return CachedSavesData != null;
        }
    }

    public LinkedParam Reason { get; set; }

    private SaveUserData CachedSavesData { get; set; }

    /// <summary>
    /// The file is read only while nothing is cached, so later calls return the same object
    /// whatever forceRead says. forceRead matters only when the file is missing or unreadable: then
    /// a fresh SaveUserData is created instead of returning null.
    /// </summary>
    public SaveUserData GetLocalSaves(bool forceRead = false) {
        DebugHelper.Log(String.Format("GetLocalSaves forceRead {0} ", forceRead.ToString()), DebugLogType.Saves);
        if (CachedSavesData == null) {
            CachedSavesData = ReadLocalSaves();
            if (CachedSavesData == null) {
                if (forceRead) {
                    DebugHelper.Log("GetLocalSaves force create SaveUserData()", DebugLogType.Saves);
                    CachedSavesData = new SaveUserData();
                }
            }
        }
        if (CachedSavesData != null)
            CachedSavesData.UpdateCustomValues();
        return CachedSavesData;
    }

    /// <summary>
    /// The cache is replaced before writing, so memory holds the new data even if the write fails;
    /// a null save writes an encrypted empty object and clears the cache, so the next GetLocalSaves
    /// reads the file again.
    /// </summary>
    public void SaveUserProgress(SaveUserData savesData) {
        var data = savesData != null ? savesData.ToJson() : "{}";
        CachedSavesData = savesData;
        WriteLocalSaves(data);
    }

    string Get(string key, string defaultValue = null) {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    void Set(string key, string value) {
        PlayerPrefs.SetString(key, value);
    }

    #region PlayerEntry

    public void ClearKeyChain() {
    }

    #region Game

    public string GetGameSession() {
        return Get(Constants.GetKeyGameSession(), null);
    }

    public void SaveGameSession(String session) {
        Set(Constants.GetKeyGameSession(), session);
    }

    public string GetGameId() {
        return Get(Constants.GetKeyGameId(), null);
    }

    public void SaveGameId(String id) {
        Set(Constants.GetKeyGameId(), id);
    }

    public string GetFirstDeviceId() {
        return AppUtils.GetDeviceId();
    }

    #endregion

    #region Player

    /// <summary>
    /// Never null thanks to forceRead; a save that could not be loaded reports the value held by a
    /// freshly created SaveUserData.
    /// </summary>
    public long GetLastSaveDate() {
        return GetLocalSaves(true).Check;
    }

    /// <summary>
    /// Writes the value to both the current server account and the local save, then rewrites the
    /// whole save file.
    /// </summary>
    public void SetLastSaveDate(long value) {
        GameServer.Instance.CurrentAccount.Check = value;
        SaveUserData s = GetLocalSaves(true);
        s.Check = value;
        SaveUserProgress(s);
    }

    #endregion

    #endregion

    #region Private methods

    /// <summary>
    /// Returns null when the file is missing or decrypting or parsing throws; if Apply throws after
    /// parsing, the parsed object is still returned. Only the file read is under the lock.
    /// </summary>
    private SaveUserData ReadLocalSaves() {
        SaveUserData data = null;
        if (File.Exists(_savePath)) {
            String json = string.Empty;
            lock (_saveLock) {
                json = Encoding.UTF8.GetString(File.ReadAllBytes(_savePath));
            }
            try {
                json = EncryptStringSample.StringCipher.Decrypt(json, "LOCAL_SAVE_KEY_PLACEHOLDER");
                json = FixSaveStr(json);
                data = SaveUserData.FromJson(json);
                data.Apply();
            }
            catch (Exception e) {
                Debug.LogErrorFormat("Cant parse json! {0} {1}", new object[] { e.Message, e.StackTrace });
            }
        }
        return data;
    }

    /// <summary>
    /// Rewrites the spelling that starts with the Cyrillic letter U+0441 to the all-Latin word
    /// before the JSON is parsed.
    /// </summary>
    static string FixSaveStr(string str) {
        str = str.Replace("\u0441haracters", "characters");
        return str;
    }

    public void WriteLocalSaves(String data) {
        data = EncryptStringSample.StringCipher.Encrypt(data, "LOCAL_SAVE_KEY_PLACEHOLDER");
        WriteLocalSaves(Encoding.UTF8.GetBytes(data));
    }

    /// <summary>
    /// Nothing is written for an empty array; a failed write is logged and, when the
    /// lost-connection window exists, opens its insufficient-memory popup with a callback that does
    /// nothing.
    /// </summary>
    private void WriteLocalSaves(byte[] bytes) {
        if (bytes.Length < 1)
            return;
        if (String.IsNullOrEmpty(_savePath)) {
            Debug.LogError("[LocalStorage.WriteLocalSaves] _savePath IS NULL OR EMPTY!");

            return;
        }
        lock (_saveLock) {
            try {
                File.WriteAllBytes(_savePath, bytes);
            }
            catch (Exception e) {
                DebugHelper.LogError(String.Format("WriteLocalSaves exception: {0}", e), DebugLogType.Important);
                if (UIMainController.HasInstance && UIMainController.Instance.HasWindow("LostConnection")){
                    UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupInsufficientMemory((PopupCallbackParameters x) => { return; });
                }
            }
        }
    }

    #endregion
}
