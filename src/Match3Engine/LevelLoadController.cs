/*
 * Picks a match-3 level file, parses it into FieldData and starts a play session on it.
 * GetFieldData reads from asset bundles and GetCreatorFieldData reads from streaming assets; both
 * fill the shared static currFieldData and currLevelBalance. LoadLevel then resets the session,
 * builds the field and starts play. The static Match2Type, set through SetMatch3Type, chooses the
 * folder, file id and balance group, along with LevelKey and AdditionGroup for events, and an A/B
 * group may replace the file id. SaveFieldData and SaveLevelBalanceData write an edited level and
 * its balance back to streaming assets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using UnityEngine;
using Match3Level;
using Match3Engine;
using Match3Engine.Creator;
using RanchoBlastAnalytics;
using UnityEngine.Assertions;

namespace Match3Engine
{
    /// <summary>
    /// Nearly all state here is static, so loading works without the instance; the singleton only
    /// carries the inspector flags that Start reads.
    /// </summary>
    public class LevelLoadController : MonoSingleton<LevelLoadController>
    {
        /// <summary>
        /// Holds the number passed to LoadLevel(int); GetFieldData may load a different
        /// mode-specific number, which it stores in NumLevel.
        /// </summary>
        public static int CurrentLevel { set; get; }
        /// <summary>
        /// Non-empty only after GetFieldData found a variant for the player's A/B group; every
        /// GetFieldData call resets it first.
        /// </summary>
        public static string CurrentABGroupId { get; protected set; }
        public static ABTestVariant CurrentABVariant { get; protected set; }
        /// <summary>
        /// Chooses the branch in GetFieldData, GetCreatorFieldData, GetCurrentLevelNum and
        /// SaveLevelBalanceData; set it through SetMatch3Type so listeners and analytics follow.
        /// </summary>
        public static Match2Type Match2Type { get; protected set; }
        public static bool Completed { get; set; }
        /// <summary>
        /// In Event mode this is the input key read by GetFieldData, which then overwrites it with
        /// the resolved key; that key is empty for Safe and other modes and when the event is not
        /// found.
        /// </summary>
        public static string LevelKey { get; set; }
        /// <summary>
        /// Level number that LoadCurrLevel reloads.
        /// </summary>
        public static int LoadedLevelNum { get; private set; }
        /// <summary>
        /// Extra suffix for events: a subfolder in the bundle path, and appended to the event key
        /// when matching balance groups.
        /// </summary>
        public static string AdditionGroup { get; set; }
        public static bool IsFUEEvent { get; set; }
        /// <summary>
        /// Raised on every SetMatch3Type call, even when the type does not change.
        /// </summary>
        public static event Action OnMatch3TypeChanged;

        /// <summary>
        /// Variant picked for an A/B level: id indexes the scheme level's variants array, and
        /// filename is the level file loaded instead of the default id.
        /// </summary>
        public class ABTestVariant
        {
            public int id;
            public string filename;

            public ABTestVariant()
            {
            }
        }

        /// <summary>
        /// Mode-specific level number resolved by the last GetFieldData call, for example the
        /// area's currentLevel + 1.
        /// </summary>
        public static int NumLevel = 0;

        /// <summary>
        /// Last parsed level. GetFieldData with cashed set returns it without re-reading when its
        /// LevelId equals the resolved id.
        /// </summary>
        private static FieldData currFieldData;
        /// <summary>
        /// Balance entry matched to the last loaded level, or null when none matched;
        /// SaveLevelBalanceData writes it back into the balance file.
        /// </summary>
        public static LevelBalance currLevelBalance;
        /// <summary>
        /// Parsed once and then reused. Whichever method runs first decides the source:
        /// GetFieldData reads the Match3Levels bundle asset, the creator and save methods read the
        /// streaming-assets XML.
        /// </summary>
        private static LevelsBalance _levelsBalance;
        /// <summary>
        /// A/B scheme parsed lazily on the first GetABTestVariant call; while the asset is missing
        /// it stays null and is looked up again on the next call.
        /// </summary>
        private static LevelsScheme _scheme;

        //setting for editor only
        public bool AutoLoad;

        /// <summary>
        /// True shows the field with no delay; false waits 3 seconds.
        /// </summary>
        public bool showFieldInstantly;

        /// <summary>
        /// With AutoLoad set, a creator level (currentLevel not -1) is read from streaming assets
        /// with its A/B group and the field camera is prewarmed. Otherwise the GameController's
        /// match-3 level, or level 1 when there is no GameController, is loaded from bundles.
        /// </summary>
        private void Start()
        {
            var paramDelay = showFieldInstantly ? 0f : 3f;
            if (AutoLoad)
            {
                var level = MonoSingleton<GameController>.HasInstance ? MonoSingleton<GameController>.Instance.GetMatch3Level() : 1;
                if (CreatorFieldAssistant.currentLevel != -1)
                {
                    level = CreatorFieldAssistant.currentLevel;
                    // Recorded here because the FieldData overload of LoadLevel does not store a
                    // level number.
                    LoadedLevelNum = level;
                    LoadLevel(GetCreatorFieldData(level, CreatorFieldAssistant.currentAbGroup));
                    FieldCamera.PrewarmField();
                    HUDController.ShowField(paramDelay);
                }
                else
                {
                    LoadLevel(level);
                    HUDController.ShowField(paramDelay);
                }
            }
        }

        /// <summary>
        /// Reloads through GetFieldData and the bundles, even if the level first came from the
        /// creator files.
        /// </summary>
        public static void LoadCurrLevel()
        {
            LoadLevel(LoadedLevelNum);
        }

        /// <summary>
        /// CurrentLevel and LoadedLevelNum keep the number passed in, while GetFieldData may
        /// resolve another number for Area, Safe or Event mode.
        /// </summary>
        public static void LoadLevel(int levelNum)
        {
            LoadedLevelNum = levelNum;
            CurrentLevel = levelNum;
            LoadLevel(GetFieldData(levelNum));
        }

        public static void LoadLevel(FieldData fieldData)
        {
            // Null data, for example from a missing file, returns early; the previous session and
            // field are left as they were.
            if (fieldData == null)
            {
                return;
            }

            // The order is: reset the session, make a Field of fieldData width × height,
            // initialize chips from the data, build the field, then enable the session component
            // before starting the session.
            SessionAssistant.Reset();
            var field = new Field(fieldData.width, fieldData.height);

            ChipSet.Initialize(fieldData);
            FieldAssistant.main.CreateField(field, fieldData);

            MonoSingleton<SessionAssistant>.Instance.enabled = true;
            MonoSingleton<SessionAssistant>.Instance.StartSession();

            // Marks the new level as not yet completed.
            Completed = false;
        }

        /// <summary>
        /// Uses the creator files while a creator level is active, and the bundles otherwise;
        /// abGroupId is used only by the creator path. Both paths overwrite currFieldData and
        /// currLevelBalance, and the bundle path also resets the A/B state and LevelKey. Returns
        /// null when the level is missing or has no goals.
        /// </summary>
        public static Dictionary<string, KeyValuePair<int, int>> GetLevelTasks(int levelNum, string abGroupId = "")
        {
            FieldData fieldData;
            if (CreatorFieldAssistant.currentLevel == -1)
            {
                fieldData = GetFieldData(levelNum);
            }
            else
            {
                fieldData = GetCreatorFieldData(levelNum, abGroupId);
            }

            if (fieldData == null)
            {
                return null;
            }

            return GetFieldDataTasks(fieldData);
        }

        public static bool IsABTestLevel()
        {
            // True only when GetFieldData both recorded a group and picked a variant.
            return !string.IsNullOrEmpty(CurrentABGroupId) && CurrentABVariant != null;
        }

        /// <summary>
        /// Builds the goal list for a level. Each key is a localized goal text; each value pairs a
        /// TaskType (or a berry colour id) with the target count. Every localized text must be
        /// unique, because Dictionary.Add throws on a repeated key.
        /// </summary>
        public static Dictionary<string, KeyValuePair<int, int>> GetFieldDataTasks(FieldData fieldData)
        {
            var result = new Dictionary<string, KeyValuePair<int, int>>();
            if (fieldData.treasures != null && fieldData.treasures.Length > 0)
            {
                // The target is the number of treasure entries, not a total field.
                result.Add(Language.Get("CollectGnome", "Match3"), new KeyValuePair<int,int>((int)TaskType.StaffCollectCount, fieldData.treasures.Length));
            }
            if (fieldData.carryChips != null)
            {
                result.Add(Language.Get("CollectJam", "Match3"), new KeyValuePair<int, int>((int)TaskType.CarryChipsCollectCount, fieldData.carryChips.total));
            }
            if (fieldData.collectChip1 != null)
            {
                // Berry goals use colorId both as the index into COLLECT_BERRY_LOC and as the
                // pair's key, in place of a TaskType.
                result.Add(Language.Get(Constants.COLLECT_BERRY_LOC[fieldData.collectChip1.colorId], "Match3"), new KeyValuePair<int, int>(fieldData.collectChip1.colorId, fieldData.collectChip1.count));
            }
            if (fieldData.collectChip2 != null)
            {
                result.Add(Language.Get(Constants.COLLECT_BERRY_LOC[fieldData.collectChip2.colorId], "Match3"), new KeyValuePair<int, int>(fieldData.collectChip2.colorId, fieldData.collectChip2.count));
            }
            if (fieldData.collectChip3 != null)
            {
                result.Add(Language.Get(Constants.COLLECT_BERRY_LOC[fieldData.collectChip3.colorId], "Match3"), new KeyValuePair<int, int>(fieldData.collectChip3.colorId, fieldData.collectChip3.count));
            }
            if(fieldData.plague != null)
            {
                // Honey clearing has no count, so its target is stored as 0.
                result.Add(Language.Get("ClearHoney", "Match3"), new KeyValuePair<int, int>((int)TaskType.PlagueClear, 0));
            }
            if (fieldData.jellyfishOptions != null)
            {
                result.Add(Language.Get("CollectLizards", "Match3"), new KeyValuePair<int, int>((int)TaskType.JellyfishCollectScore, fieldData.jellyfishOptions.squidLevelTarget));
            }
            if (fieldData.collectToy1 != null)
            {
                result.Add(Language.Get("CollectToy1", "Match3"), new KeyValuePair<int, int>((int)TaskType.Toy1CollectCount, fieldData.collectToy1.total));
            }
            if (fieldData.collectToy2 != null)
            {
                result.Add(Language.Get("CollectToy2", "Match3"), new KeyValuePair<int, int>((int)TaskType.Toy2CollectCount, fieldData.collectToy2.total));
            }
            if (fieldData.collectToy3 != null)
            {
                result.Add(Language.Get("CollectToy3", "Match3"), new KeyValuePair<int, int>((int)TaskType.Toy3CollectCount, fieldData.collectToy3.total));
            }
            if (fieldData.collectToy4 != null)
            {
                result.Add(Language.Get("CollectToy4", "Match3"), new KeyValuePair<int, int>((int)TaskType.Toy4CollectCount, fieldData.collectToy4.total));
            }
            if (fieldData.collectToy5 != null)
            {
                result.Add(Language.Get("CollectToy5", "Match3"), new KeyValuePair<int, int>((int)TaskType.Toy5CollectCount, fieldData.collectToy5.total));
            }
            if (fieldData.collectToy6 != null)
            {
                result.Add(Language.Get("CollectToy6", "Match3"), new KeyValuePair<int, int>((int)TaskType.Toy6CollectCount, fieldData.collectToy6.total));
            }
            if (fieldData.collectBeehives != null)
            {
                // Beehive, big-toy, blister, occupant, lock, stone, egg and goods-kit goals read
                // need; the toy, slice and lantern goals read total.
                result.Add(Language.Get("CollectBeehive", "Match3"), new KeyValuePair<int, int>((int)TaskType.FlyIslandBeehiveClear, fieldData.collectBeehives.need));
            }

            if (fieldData.collectSlice1 != null)
            {
                result.Add(Language.Get("CollectSlice1", "Match3"), new KeyValuePair<int, int>((int)TaskType.Slice1CollectCount, fieldData.collectSlice1.total));
            }
            if (fieldData.collectSlice2 != null)
            {
                result.Add(Language.Get("CollectSlice2", "Match3"), new KeyValuePair<int, int>((int)TaskType.Slice2CollectCount, fieldData.collectSlice2.total));
            }
            if (fieldData.collectSlice3 != null)
            {
                result.Add(Language.Get("CollectSlice3", "Match3"), new KeyValuePair<int, int>((int)TaskType.Slice3CollectCount, fieldData.collectSlice3.total));
            }
            if (fieldData.collectSlice4 != null)
            {
                result.Add(Language.Get("CollectSlice4", "Match3"), new KeyValuePair<int, int>((int)TaskType.Slice4CollectCount, fieldData.collectSlice4.total));
            }

            if (fieldData.collectSkyLantern0 != null)
            {
                result.Add(Language.Get("CollectSkyLantern0", "Match3"), new KeyValuePair<int, int>((int)TaskType.Lantern0Collect, fieldData.collectSkyLantern0.total));
            }
            if (fieldData.collectSkyLantern1 != null)
            {
                result.Add(Language.Get("CollectSkyLantern1", "Match3"), new KeyValuePair<int, int>((int)TaskType.Lantern1Collect, fieldData.collectSkyLantern1.total));
            }
            if (fieldData.collectSkyLantern2 != null)
            {
                result.Add(Language.Get("CollectSkyLantern2", "Match3"), new KeyValuePair<int, int>((int)TaskType.Lantern2Collect, fieldData.collectSkyLantern2.total));
            }
            if (fieldData.collectSkyLantern3 != null)
            {
                result.Add(Language.Get("CollectSkyLantern3", "Match3"), new KeyValuePair<int, int>((int)TaskType.Lantern3Collect, fieldData.collectSkyLantern3.total));
            }
            if (fieldData.collectSkyLantern4 != null)
            {
                result.Add(Language.Get("CollectSkyLantern4", "Match3"), new KeyValuePair<int, int>((int)TaskType.Lantern4Collect, fieldData.collectSkyLantern4.total));
            }
            if (fieldData.collectSkyLantern5 != null)
            {
                result.Add(Language.Get("CollectSkyLantern5", "Match3"), new KeyValuePair<int, int>((int)TaskType.Lantern5Collect, fieldData.collectSkyLantern5.total));
            }
            if (fieldData.collectSkyLanternAll != null)
            {
                result.Add(Language.Get("CollectSkyLanternAll", "Match3"), new KeyValuePair<int, int>((int)TaskType.LanternAllCollect, fieldData.collectSkyLanternAll.total));
            }

            if (fieldData.collectBigToy1 != null)
            {
                result.Add(Language.Get("CollectBigToy1", "Match3"), new KeyValuePair<int, int>((int)TaskType.BigToy1Place, fieldData.collectBigToy1.need));
            }
            if (fieldData.collectBigToy2 != null)
            {
                result.Add(Language.Get("CollectBigToy2", "Match3"), new KeyValuePair<int, int>((int)TaskType.BigToy2Place, fieldData.collectBigToy2.need));
            }
            if (fieldData.collectBigToy3 != null)
            {
                result.Add(Language.Get("CollectBigToy3", "Match3"), new KeyValuePair<int, int>((int)TaskType.BigToy3Place, fieldData.collectBigToy3.need));
            }
            if (fieldData.collectBigToy4 != null)
            {
                result.Add(Language.Get("CollectBigToy4", "Match3"), new KeyValuePair<int, int>((int)TaskType.BigToy4Place, fieldData.collectBigToy4.need));
            }
            if (fieldData.collectBigToy5 != null)
            {
                result.Add(Language.Get("CollectBigToy5", "Match3"), new KeyValuePair<int, int>((int)TaskType.BigToy5Place, fieldData.collectBigToy5.need));
            }
            if (fieldData.collectBigToy6 != null)
            {
                result.Add(Language.Get("CollectBigToy6", "Match3"), new KeyValuePair<int, int>((int)TaskType.BigToy6Place, fieldData.collectBigToy6.need));
            }

            if (fieldData.collectBlisters != null)
            {
                result.Add(Language.Get("CollectBlisters", "Match3"), new KeyValuePair<int, int>((int)TaskType.BlisterCollectCount, fieldData.collectBlisters.need));
            }
            if (fieldData.collectOccupants != null)
            {
                result.Add(Language.Get("CollectOcupants", "Match3"), new KeyValuePair<int, int>((int)TaskType.OccupantCollectCount, fieldData.collectOccupants.need));
            }
            if (fieldData.collectLocks != null)
            {   
                result.Add(Language.Get("CollectLocks", "Match3"), new KeyValuePair<int, int>((int)TaskType.LockCollectCount, fieldData.collectLocks.need));
            }
            if (fieldData.collectStones != null)
            {
                result.Add(Language.Get("CollectStones", "Match3"), new KeyValuePair<int, int>((int)TaskType.StoneCollectCount, fieldData.collectStones.need));
            }
            if (fieldData.collectEggChicken != null)
            {
                result.Add(Language.Get("CollectEggChicken", "Match3"), new KeyValuePair<int, int>((int)TaskType.EggChickenCollectCount, fieldData.collectEggChicken.need));
            }
            if (fieldData.collectGoodsKit != null)
            {
                result.Add(Language.Get("CollectGoodsKit", "Match3"), new KeyValuePair<int, int>((int)TaskType.Character2CollectCount, fieldData.collectGoodsKit.need));
            }
            // The diamond goal is counted from the grid: each cell whose ground string contains
            // "DIAMONDS" adds one. Three such cells give a target of 3 under id 12, the same index
            // used for its text.
            int diamondCount = 0;
            foreach (var lineData in fieldData.lines)
            {
                foreach (var cellData in lineData.cells)
                {   
                    if (!string.IsNullOrEmpty(cellData.ground) && cellData.ground.IndexOf("DIAMONDS") != -1) {
                        ++diamondCount;
                    }
                }
            }
            if (diamondCount > 0) {
                result.Add(Language.Get(Constants.COLLECT_BERRY_LOC[12], "Match3"), new KeyValuePair<int, int>(12, diamondCount));
            }
            // Returns null rather than an empty dictionary when the level has no goals.
            return result.Count > 0 ? result : null;
        }

        /// <summary>
        /// Stores the mode, notifies subscribers, then mirrors the mode into the analytics
        /// controller.
        /// </summary>
        public static void SetMatch3Type(Match2Type type)
        {
            Match2Type = type;
            if (OnMatch3TypeChanged != null)
            {
                OnMatch3TypeChanged();
            }
            RanchoBlastAnalyticsController.LevelType = type;
        }

        /// <summary>
        /// Returns the level number for the current mode. Without a GameController, or while a
        /// custom temp level is set, the argument is returned unchanged. An active Area or Safe
        /// gives its zero-based index plus one; for example, a safe at CurrentLevelNum 4 gives 5.
        /// Other modes use GetMatch3Level.
        /// </summary>
        public static int GetCurrentLevelNum(int level)
        {
            if (!MonoSingleton<GameController>.HasInstance)
            {
                return level;
            }
            if (MonoSingleton<GameController>.Instance.CustomTempLevel != null)
            {
                return level;
            }
            switch(Match2Type)
            {
                case Match2Type.Area:
                    if (MonoSingleton<GameController>.Instance.AnimalAreaController.activeData != null)
                    {
                        return MonoSingleton<GameController>.Instance.AnimalAreaController.activeData.currentLevel + 1;
                    }
                break;
                case Match2Type.Safe:
                if (MonoSingleton<GameController>.Instance.SafesController.IsActive)
                {
                    return MonoSingleton<GameController>.Instance.SafesController.CurrentLevelNum + 1;
                }
                break;
                default:
                return MonoSingleton<GameController>.Instance.GetMatch3Level();
            }
            // Reached when Area has no active data or Safe is inactive.
            return MonoSingleton<GameController>.Instance.GetMatch3Level();
        }

        /// <summary>
        /// Walks the scheme to a group matching type and groupKey, then to the A/B group with the
        /// given id, then to the level with the given key, returning null at the first miss. Each
        /// lookup expects at most one match, because SingleOrDefault throws on more.
        /// </summary>
        private static ABTestVariant GetABTestVariant(Match2Type groupType, string groupKey, string abTestGroupId, string levelKey)
        {
            if (_scheme == null)
            {
                var tAssets = MonoSingleton<AssetBundlesLoader>.Instance.GetLevelSettingsXMLAsset("ABTestScheme");
                if (tAssets)
                {
                    var tInstance = new LevelLoaderXML(new MemoryStream(tAssets.bytes));
                    _scheme = tInstance.Load<LevelsScheme>();
                }
            }
            if (_scheme != null)
            {
                var group = _scheme.groups.SingleOrDefault(x => x.type == groupType && x.key == groupKey);
                if(group != null && group.abGroups != null)
                {
                    var abGroup = group.abGroups.SingleOrDefault(x=>x.groupId == abTestGroupId);
                    if(abGroup!=null && abGroup.levels!=null)
                    {
                        var abLevel = abGroup.levels.SingleOrDefault(x=>x.key == levelKey);
                        if(abLevel != null)
                        {
                            var variant = new ABTestVariant();
                            // The int overload of Random.Range excludes its maximum, so 3 variants
                            // give id 0, 1 or 2. A new pick is made on every call.
                            variant.id = UnityEngine.Random.Range(0, abLevel.variants.Length);
                            variant.filename = abLevel.variants[variant.id].filename;
                            return variant;
                        }     
                    }                                            
                }
            }
            return null;
        }


        /// <summary>
        /// Resolves the file id for the current mode, applies any A/B variant, then loads and
        /// caches the level and finds its balance entry. NumLevel, LevelKey, the A/B properties and
        /// the saved abData are all updated before the file is read, so they change even when
        /// loading then fails.
        /// </summary>
        public static FieldData GetFieldData(int levelNum, bool cashed = false)
        {
            var path = string.Empty;
            // Without a GameController the group is empty and no A/B lookup happens.
            var abGroup = MonoSingleton<GameController>.HasInstance ? MonoSingleton<GameController>.Instance.GetABTestGroupId() : string.Empty;

            if (_levelsBalance == null)
            {
                var assets = MonoSingleton<AssetBundlesLoader>.Instance.GetLevelSettingsXMLAsset("Match3Levels");
                if (assets)
                {
                    var instance = new LevelLoaderXML(new MemoryStream(assets.bytes));
                    _levelsBalance = instance.Load<LevelsBalance>();
                }
            }
            string newLevelKey = string.Empty;
            // The default id pads to three digits: level 7 gives "st007", 123 gives "st123", and
            // 1234 keeps all four digits.
            string levelId = "st" + levelNum.ToString("D3");
            switch (Match2Type)
            {
                // Area levels sit in a folder named after the area key and ignore levelNum; for
                // key K at currentLevel 2 the file is "K/st003".
                case Match2Type.Area:
                    var data = MonoSingleton<GameController>.Instance.AnimalAreaController.activeData;
                    newLevelKey = data.key;
                    path += data.key + "/";
                    levelNum = data.currentLevel + 1;
                    levelId = "st" + levelNum.ToString("D3");
                    break;
                // Safe levels take their id from the safes controller and leave the level key
                // empty, so the balance search does not filter by group key.
                case Match2Type.Safe:
                    path += "Safe/";
                    levelNum = MonoSingleton<GameController>.Instance.SafesController.CurrentLevelNum + 1;
                    levelId = MonoSingleton<GameController>.Instance.SafesController.GetCurrentLevelKey();
                    break;
                // Event levels use the event key as a folder, with AdditionGroup as a subfolder,
                // and an "st10" prefix, so event level 5 gives "st10005". A missing event only
                // logs an error and keeps the default path and id.
                case Match2Type.Event:
                    var eventItem = GetEventItemByKey(LevelKey);
                    if (eventItem != null)
                    {
                        newLevelKey = LevelKey;
                        path += LevelKey + "/";
                        if (!string.IsNullOrEmpty(AdditionGroup))
                        {
                            path += AdditionGroup + "/";
                        }
                        var controllerLevelNum = MonoSingleton<GameController>.Instance.GetMatch3Level(LevelKey, Match2Type.Event);
                        levelNum = controllerLevelNum;
                        levelId = "st10" + levelNum.ToString("D3");
                    }
                    else
                    {
                        DebugHelper.LogError("EventItem == null", DebugLogType.Important);
                    }
                    break;
            }
            NumLevel = levelNum;
            var tabData = MonoSingleton<StorageController>.Instance.SavesData.abData;
            // Cleared before the lookup so a load with no A/B variant does not keep the previous
            // level's variant; the saved level and variant stay 0 unless a variant is found.
            CurrentABVariant = null;
            CurrentABGroupId = string.Empty;
            LevelKey = newLevelKey;
            tabData.level = 0;
            tabData.variant = 0;
            if (!string.IsNullOrEmpty(abGroup))
            {
                // A found variant replaces the file id with its filename and records the level
                // number and variant id in the save data.
                CurrentABVariant = GetABTestVariant(Match2Type, newLevelKey, abGroup, levelId);
                if (CurrentABVariant != null)
                {
                    levelId = CurrentABVariant.filename;
                    CurrentABGroupId = abGroup;
                    tabData.level = levelNum;
                    tabData.variant = CurrentABVariant.id;
                }
            }
            UnityEngine.Debug.LogFormat("[LevelLoadController] Load level: {0} {1} {2} {3}", Match2Type, LevelKey, levelId, abGroup);
            // The cache compares only LevelId, which by now includes any A/B filename. A cache hit
            // returns before the lookup below, so currLevelBalance is left as it was.
            if (cashed && currFieldData != null && currFieldData.LevelId == levelId)
            {
                return currFieldData;
            }
            var fileName = path + levelId;
            var assetLevels = MonoSingleton<AssetBundlesLoader>.Instance.GetLevelSettingsXMLAsset(fileName);
            // A missing asset returns null, which LoadLevel treats as nothing to do; currFieldData
            // still holds the previous level.
            if (!assetLevels)
            {
                DebugHelper.Log("No such resource: " + fileName, DebugLogType.LevelLoadController);
                return null;
            }

            var instanceLevels = new LevelLoaderXML(new MemoryStream(assetLevels.bytes));
            var levelData = instanceLevels.Load<LevelData>();
            currFieldData = levelData.levelData;
            // Stamps the resolved id so a later cached call can recognise this level.
            currFieldData.LevelId = levelId;

            // Cleared so a level with no balance entry ends up with null rather than the previous
            // level's entry.
            currLevelBalance = null;

            // Searches only groups of the same Match2Type. When a level key was resolved, the
            // group key must equal that key plus AdditionGroup. The break leaves only the inner
            // loop, so a later matching group can replace the result.
            for (var i = 0; i < _levelsBalance.groups.Count(); i++)
            {
                if (_levelsBalance.groups[i].type != Match2Type)
                {
                    continue;
                }

                //for match3
                if (!string.IsNullOrEmpty(newLevelKey) && _levelsBalance.groups[i].key != newLevelKey + AdditionGroup)
                {
                    continue;
                }

                for (var j = 0; j < _levelsBalance.groups[i].levels.Count(); j++)
                {
                    if (_levelsBalance.groups[i].levels[j].file == levelId)
                    {
                        currLevelBalance = _levelsBalance.groups[i].levels[j];
                        break;
                    }
                }
            }
            LevelKey = newLevelKey;

            DebugHelper.Log("Finish load level data: " + levelId, DebugLogType.LevelLoadController);
            return currFieldData; 
        }

        //LEVEL EDITOR
        public static FieldData GetCreatorFieldData(int levelNum, string abGroupId)
        {
            // Editor path: the balance and level XML are read straight from streaming assets, and
            // the level file is always stNNN.xml. The A/B group only selects which balance entry
            // matches.
            var levelId = "st" + levelNum.ToString("D3");

            if (_levelsBalance == null)
            {
                var balancePath = string.Empty;
                {
                    balancePath = Application.streamingAssetsPath + "/Match3Levels.xml";
                }
                var instance = new LevelLoaderXML(balancePath);
                _levelsBalance = instance.Load<LevelsBalance>();
            }
            string levelKey = string.Empty;
            // Balance group key: the area key, the event key plus AdditionGroup, or empty for
            // other modes. Unlike GetFieldData, an empty key must match the group key exactly.
            switch (Match2Type)
            {
                case Match2Type.Area:
                    var data = MonoSingleton<GameController>.Instance.AnimalAreaController.activeData;
                    levelKey = data.key;
                    break;
                case Match2Type.Event:
                    levelKey = LevelKey;
                    if (!string.IsNullOrEmpty(AdditionGroup))
                    {
                        levelKey += AdditionGroup;
                    }
                    break;
            }

            currLevelBalance = null;
            for (var i = 0; i < _levelsBalance.groups.Count(); i++)
            {
                if (_levelsBalance.groups[i].type != Match2Type)
                {
                    continue;
                }
                if (_levelsBalance.groups[i].key != levelKey)
                {
                    continue;
                }

                for (var j = 0; j < _levelsBalance.groups[i].levels.Count(); j++)
                {
                    // Level 12 with group "B" matches the balance file "st012-B"; with no group it
                    // matches "st012".
                    if (_levelsBalance.groups[i].levels[j].file == GetLevelFileName(abGroupId, levelId))
                    {
                        currLevelBalance = _levelsBalance.groups[i].levels[j];
                        if (ResourceManager.GetGeneralSettings().DebugMode)
                        {
                            Debug.Log(currLevelBalance);
                        }
                        break;
                    }
                }
            }

            string path = string.Empty;
            {
                path = Application.streamingAssetsPath + $"/{levelId}.xml";
            }
            var instanceLevels = new LevelLoaderXML(path);
            var levelData = instanceLevels.Load<LevelData>();
            currFieldData = levelData.levelData;
            // LevelId is the bare number, such as "12" rather than "st012", so GetFieldData's
            // cache does not match a level loaded here.
            currFieldData.LevelId = levelNum.ToString();
            return currFieldData;
        }

        public static void SaveFieldData(FieldData fieldData, int levelNumber, string abGroup)
        {
            // Writes the edited field to streaming assets as stNNN.xml, ignoring the A/B group for
            // the file name, after first saving the balance data.
            var levelId = "st" + levelNumber.ToString("D3");

            var path = Application.streamingAssetsPath + $"/{levelId}.xml";
            var instanceLevels = new LevelLoaderXML(new MemoryStream());
            var levelData = new LevelData();
            levelData.levelData = fieldData;
            
            SaveLevelBalanceData(levelNumber, abGroup);
            instanceLevels.Save<LevelData>(levelData, path, "UTF-8");
        }

        /// <summary>
        /// Builds the level's path under the settings bundle folder, such as
        /// "Assets/SettingsBundles/Levels/st012-B.xml".
        /// </summary>
        private static string GetLevelFullPath(string abGroupId, string levelId)
        {
            var fileName = GetLevelFileName(abGroupId, levelId);
            var path = "Assets/SettingsBundles/Levels/"+ fileName +".xml";
            return path;
             
        }

        /// <summary>
        /// Appends "-group" only when a group is given: ("st012", "B") gives "st012-B", and
        /// ("st012", "") gives "st012".
        /// </summary>
        private static string GetLevelFileName(string abGroupId, string levelId)
        {   
            var template = !string.IsNullOrEmpty(abGroupId) ? "{0}-{1}" : "{0}";
            var fileName = string.Format(template, levelId, abGroupId);
            return fileName;
        }

        /// <summary>
        /// Returns null when there is no GameController or it has no EventController.
        /// </summary>
        public static EventItem GetEventItemByKey(string key)
        {
            if (MonoSingleton<GameController>.HasInstance &&
                MonoSingleton<GameController>.Instance.EventController != null)
            {
                return MonoSingleton<GameController>.Instance.EventController.GetByKey(key);
            }
            return null;
        }

        /// <summary>
        /// Replaces the matching balance entry with currLevelBalance and rewrites the whole
        /// Match3Levels.xml. Only Area mode sets a group key here, so other modes match only groups
        /// whose key is empty. If _levelsBalance was already cached, that in-memory copy is what
        /// gets written, not a fresh read of the file.
        /// </summary>
        public static void SaveLevelBalanceData(int levelNumber, string abGroup)
        {
            var levelId = "st" + levelNumber.ToString("D3");

            var path = string.Empty;
            
            path = Application.streamingAssetsPath + "/Match3Levels.xml";
           
            var instance = new LevelLoaderXML(path);
            if (_levelsBalance == null)
            {
                _levelsBalance = instance.Load<LevelsBalance>();
            }
            string levelKey = string.Empty;
            switch (Match2Type)
            {
                case Match2Type.Area:
                    var activeData = MonoSingleton<GameController>.Instance.AnimalAreaController.activeData;
                    levelKey = activeData.key;
                    break;
            }

            // With no current balance entry nothing is replaced, but the file is still rewritten
            // from the loaded data.
            if (currLevelBalance != null && _levelsBalance != null)
            {
                for (var i = 0; i < _levelsBalance.groups.Count(); i++)
                {
                    if (_levelsBalance.groups[i].type != Match2Type)
                    {
                        continue;
                    }
                    if (_levelsBalance.groups[i].key != levelKey)
                    {
                        continue;
                    }

                    for (var j = 0; j < _levelsBalance.groups[i].levels.Count(); j++)
                    {
                        // Uses the same file-name rule as the creator load, so an entry found
                        // there is the one replaced here.
                        if (_levelsBalance.groups[i].levels[j].file == GetLevelFileName(abGroup, levelId))
                        {
                            _levelsBalance.groups[i].levels[j] = currLevelBalance;
                            break;
                        }
                    }
                }
            }
            if (_levelsBalance != null)
            {
                instance.Save<LevelsBalance>(_levelsBalance, path, "UTF-8");
            }
            
        }        
    } 
}
