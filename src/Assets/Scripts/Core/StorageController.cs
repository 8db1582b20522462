using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CharacterSystem;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Assets.Scripts.Core
{
    /// <summary>
    /// Holds the game's save (SaveUserData) while the game runs and writes it through the
    /// LocalStorage file, so that the state saved is the state read back on the next run.
    /// ReadAll loads it; SaveAll pulls the live state into it, stamps the save time and writes it,
    /// and with withGameServer also uploads it. While WaitForReapply is raised (the game is
    /// rebuilding its state from the save) a save is held back and written when it is lowered,
    /// unless it is forced. The asset bundle list from the server is kept beside the save.
    /// </summary>
    public class StorageController : MonoSingleton<StorageController>
    {
        private const string NeedConnectToSocialServicesKey = "StorageController.NeedConnectToSocialServices";
        private const string HintBoosterKey = "StorageController.HintBooster.";
        private const string BundlesListFile = "bundles.json";

        private bool _waitForReapply;
        private bool _pendingSave;
        private bool _pendingSaveWithGameServer;

        /// <summary>
        /// Raised once each SaveAll has written the save.
        /// </summary>
        public event Action OnSaveAllComplete;

        /// <summary>
        /// Whether the social services sign-in runs at start; true until a sign-in fails or the
        /// player turns it off. Kept in PlayerPrefs.
        /// </summary>
        public static bool IsNeedConnectToSocialServices
        {
            get { return PlayerPrefs.GetInt(NeedConnectToSocialServicesKey, 1) == 1; }
            set { PlayerPrefs.SetInt(NeedConnectToSocialServicesKey, value ? 1 : 0); }
        }

        /// <summary>
        /// Marks that the hint of a booster has been earned (key "StorageController.HintBooster.Type"
        /// in PlayerPrefs, 1 or 0).
        /// </summary>
        public static void SetHintBooster(BoosterType type, bool value)
        {
            PlayerPrefs.SetInt(HintBoosterKey + type, value ? 1 : 0);
            PlayerPrefs.Save();
        }

        public bool isReady { get; private set; }

        /// <summary>
        /// Set from the server's versions answer; false until then.
        /// </summary>
        public bool enableAdsOnJournal;

        public SaveUserData SavesData { get; private set; }

        public ProgressData Progress
        {
            get { return SavesData != null ? SavesData.progressData : null; }
        }

        public IAPHistory IAPHistory
        {
            get { return SavesData != null ? SavesData.iapData.IAPHistory : null; }
        }

        /// <summary>
        /// The asset bundles that the server lists (or the list shipped in streaming assets), by
        /// bundle name.
        /// </summary>
        public Dictionary<string, BundleParams> BundlesList { get; private set; }

        /// <summary>
        /// Lowering it writes a save that was held back meanwhile.
        /// </summary>
        public bool WaitForReapply
        {
            get { return _waitForReapply; }
            set
            {
                _waitForReapply = value;
                if (!value && _pendingSave)
                {
                    _pendingSave = false;
                    SaveAll(_pendingSaveWithGameServer);
                }
            }
        }

        /// <summary>
        /// Chests are given every 10 main levels; this is the number of the next one.
        /// </summary>
        public int NextRewardChestTake
        {
            get { return Progress.RewardChestTaked + 1; }
        }

        protected override void Init()
        {
            base.Init();
            DontDestroyOnLoad(gameObject);
            BundlesList = new Dictionary<string, BundleParams>();
        }

        /// <summary>
        /// Reads the save file (a new save when there is none or it cannot be read) and makes it
        /// the current save.
        /// </summary>
        public SaveUserData ReadAll()
        {
            SavesData = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(true);
            isReady = true;
            return SavesData;
        }

        /// <summary>
        /// withGameServer: also upload the save when the game server is online. force: write even
        /// while WaitForReapply is raised. async: write the file on a worker thread.
        /// </summary>
        public void SaveAll(bool withGameServer = true, bool force = false, bool async = false)
        {
            if (SavesData == null)
                return;
            if (WaitForReapply && !force)
            {
                _pendingSave = true;
                _pendingSaveWithGameServer |= withGameServer;
                return;
            }
            _pendingSave = false;
            _pendingSaveWithGameServer = false;

            if (GameController.HasInstance && GameController.Instance.GameStarted)
                SavesData.Update();
            Progress.UpdateSaveTime();

            SaveUserData save = SavesData;
            if (async)
                ThreadPool.QueueUserWorkItem(_ => GlobalStorageController.Instance.LocalStorage.SaveUserProgress(save));
            else
                GlobalStorageController.Instance.LocalStorage.SaveUserProgress(save);

            if (withGameServer && GameServer.HasInstance && GameServer.Instance.IsOnline())
            {
                GameServer.Instance.SaveResolver.UploadState(save, error =>
                {
                    if (error != null)
                        DebugHelper.LogError("SaveAll upload failed: " + error.Message, DebugLogType.Saves);
                });
            }

            if (OnSaveAllComplete != null)
                OnSaveAllComplete();
        }

        /// <summary>
        /// Marks a match-3 level as running (true) or over (false); a level still marked at the
        /// next start costs a heart. Without an argument the mark is cleared.
        /// </summary>
        public void Match3LevelStarted(bool started = false)
        {
            Progress.Match3LevelStarted = started;
        }

        public bool IsMatch3LevelWasStarted()
        {
            return Progress != null && Progress.Match3LevelStarted;
        }

        /// <summary>
        /// Unix time of the last save of the previous session (the save's SaveTime).
        /// </summary>
        public int GetLastSessionTime()
        {
            return Progress != null ? Progress.SaveTime : DateTimeUtils.GetCurrentTime();
        }

        /// <summary>
        /// The name the player typed in (user input "name"), or an empty string.
        /// </summary>
        public string GetUserName()
        {
            if (SavesData == null || SavesData.userData.userInput == null)
                return string.Empty;
            int index = SavesData.userData.userInput.FindIndex(x => x.key == "name");
            return index == -1 ? string.Empty : SavesData.userData.userInput[index].name ?? string.Empty;
        }

        #region Characters cache

        /// <summary>
        /// Remembers a character that a cutscene put on the farm, so that it comes back on the next
        /// start.
        /// </summary>
        public void AddCharactersInCache(BaseCharacter character)
        {
            if (character != null && SavesData != null)
                SavesData.characterData.Store(character);
        }

        public void RemoveCharacterFromCache(string characterName)
        {
            if (SavesData != null)
                SavesData.characterData.Remove(characterName);
        }

        /// <summary>
        /// Puts every remembered character back in the scene where it stood.
        /// </summary>
        public void SpawnSavedCharacters()
        {
            if (SavesData == null)
                return;
            foreach (CharacterData.SCharacter saved in new List<CharacterData.SCharacter>(SavesData.characterData.characters))
            {
                string prefab = string.IsNullOrEmpty(saved.prefab) ? saved.name : saved.prefab;
                GameController.Instance.CreateCharacterInScene(saved.name, prefab, saved.position, saved.rotation, true, prefab != saved.name);
            }
        }

        #endregion

        #region Bundles list

        /// <summary>
        /// Keeps the list that the server sent and writes it to persistentDataPath/bundles.json for
        /// a later start without network.
        /// </summary>
        public void SaveBundlesList(string json)
        {
            if (!ParseBundlesList(json))
                return;
            try
            {
                File.WriteAllText(Path.Combine(Application.persistentDataPath, BundlesListFile), json);
            }
            catch (Exception e)
            {
                DebugHelper.LogError("SaveBundlesList: " + e.Message, DebugLogType.Important);
            }
        }

        /// <summary>
        /// False when no list was saved or it cannot be read.
        /// </summary>
        public bool ReadBundlesListFromFile()
        {
            return ReadBundlesList(Path.Combine(Application.persistentDataPath, BundlesListFile));
        }

        /// <summary>
        /// The list shipped with the game (streamingAssetsPath/bundles.json).
        /// </summary>
        public bool ReadStreamingBundlesListFromFile()
        {
            return ReadBundlesList(Path.Combine(Application.streamingAssetsPath, BundlesListFile));
        }

        private bool ReadBundlesList(string path)
        {
            if (!File.Exists(path))
                return false;
            return ParseBundlesList(File.ReadAllText(path));
        }

        /// <summary>
        /// The list is a JSON array of BundleParams, or an object holding it under "bundles" or
        /// "data". Entries replace those of the same name.
        /// </summary>
        private bool ParseBundlesList(string json)
        {
            try
            {
                JToken root = JToken.Parse(json);
                JToken list = root is JArray ? root : root["bundles"] ?? root["data"];
                if (!(list is JArray))
                    return false;
                foreach (BundleParams bundle in list.ToObject<List<BundleParams>>())
                {
                    if (!string.IsNullOrEmpty(bundle.name))
                        BundlesList[bundle.name] = bundle;
                }
                return true;
            }
            catch (Exception e)
            {
                DebugHelper.LogError("Bundles list unreadable: " + e.Message, DebugLogType.Important);
                return false;
            }
        }

        #endregion
    }
}
