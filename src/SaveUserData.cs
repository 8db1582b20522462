/*
 * Holds the whole player save as one serializable object: a section per game area, plus a device
 * id and a save version. Before saving, Update pulls the game's current state into the sections;
 * after loading, Apply(bool) pushes them back into the game. ToJson and ToMsgPack run
 * OnBeforeSerialize first, and FromJson and FromMsgPack run OnAfterDeserialize, which also calls
 * Init, so both formats get the same preparation. QuestData turns the quest system into a flat
 * list of SQuest records and, on restore, replays their statuses, timers and unlocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mime;
using System.Runtime.Serialization;
using Assets.Scripts.Quests;
using GameDevWare.Serialization;
using GS.Models.Requests;
using UnityEngine;

[Serializable, DataContract]
public class SaveUserData
{
    /// <summary>
    /// Has no DataMember, but JsonUtility writes public fields by field name and ignores
    /// DataMember, so it still lands in the JSON file; the numbered names only matter to
    /// serializers that read DataContract attributes.
    /// </summary>
    public SaveCustomVal CustomValues = new SaveCustomVal();
    [DataMember(Name = "20")]
    public string deviceUniqueId;
    [DataMember(Name = "21")]
    public int saveVersion;
    //не менять номера
    [DataMember(Name = "1")]
    public ProgressData progressData = new ProgressData();

    [DataMember(Name = "2")]
    public QuestData questData = new QuestData();

    [DataMember(Name = "3")]
    public BuildingData buildingData = new BuildingData();

    [DataMember(Name = "4")]
    public BusinessData businessData = new BusinessData();

    [DataMember(Name = "5")]
    public CharacterData characterData = new CharacterData();

    [DataMember(Name = "6")]
    public AreaData areaData = new AreaData();

    [DataMember(Name = "7")]
    public AdvertisementData adsData = new AdvertisementData();

    [DataMember(Name = "8")]
    public RequestData requestData = new RequestData();

    [DataMember(Name = "9")]
    public UserData userData = new UserData();

    [DataMember(Name = "10")]
    public IAPData iapData = new IAPData();

    [DataMember(Name = "11")]
    public AdjustData adjustData = new AdjustData();

    [DataMember(Name = "12")]
    public MailData mailData = new MailData();

    [DataMember(Name = "13")]
    public FUEData fueData = new FUEData();

    [DataMember(Name = "14")]
    public ABTestData abData = new ABTestData();

    [DataMember(Name = "15")]
    public ShopData shopData = new ShopData();

    [DataMember(Name = "16")]
    public SafesData safesData = new SafesData();

    [DataMember(Name = "17")]
    public JournalData journalData = new JournalData();

    [DataMember(Name = "18")]
    public EventData eventData = new EventData();

    [DataMember(Name = "19")]
    public AnalyticsData analyticsData = new AnalyticsData();

    private object _lockSerialization = new object();

    /// <summary>
    /// The save timestamp, stored as userData.lastSaveTime; LocalStorage reads and writes it as the
    /// last save date.
    /// </summary>
    public long Check
    {
        get
        {
            return userData.lastSaveTime;
        }
        set
        {
            userData.lastSaveTime = value;
        }
    }

    /// <summary>
    /// Runs after every deserialization, and only for these four sections.
    /// </summary>
    public void Init()
    {
        buildingData.Init();
        characterData.Init();
        shopData.Init();
        questData.Init();
    }

    /// <summary>
    /// Refreshes CustomValues first, then copies game state into the sections and stamps this
    /// device's id, which IsCanBeResolved later compares.
    /// </summary>
    public void Update()
    {
        UpdateCustomValues();

        progressData.Update();
        questData.Update();
        journalData.Update();
        buildingData.Update();
        characterData.Update();
        userData.Update();
        iapData.Update();
        adsData.Update();
        shopData.Update();
        safesData.Update();
        eventData.Update();

        deviceUniqueId = AppUtils.GetDeviceId();
    }

    /// <summary>
    /// With dontApplyCharacters true, character data is left as the game has it. A call with no
    /// arguments does not reach this method: C# binds it to the parameterless Apply below.
    /// </summary>
    public void Apply(bool dontApplyCharacters = false)
    {
        progressData.Apply();
        questData.Apply();
        journalData.Apply();
        buildingData.Apply();

        if (!dontApplyCharacters)
            characterData.Apply();

        userData.Apply();
        iapData.Apply();
        adsData.Apply();
        shopData.Apply();
        safesData.Apply();
    }

    /// <summary>
    /// Recreates CustomValues if missing and returns that same object; Stars are kept in the Keys
    /// field.
    /// </summary>
    public SaveCustomVal UpdateCustomValues()
    {
        if (CustomValues == null)
            CustomValues = new SaveCustomVal();

        CustomValues.Coins = progressData.GetCurrency(SoftCurrencyType.Coins);
        CustomValues.Keys = progressData.GetCurrency(SoftCurrencyType.Stars);
        CustomValues.Hearts = progressData.Hearts;
        CustomValues.Level = progressData.Match3Level;
        return CustomValues;
    }

    /// <summary>
    /// A Level of 0 counts as unset and leaves the current Match3 level alone.
    /// </summary>
    public void ApplyCustomValues()
    {
        progressData.SetCurrency(CustomValues.Coins, SoftCurrencyType.Coins);
        progressData.SetCurrency(CustomValues.Keys, SoftCurrencyType.Stars);
        progressData.Hearts = CustomValues.Hearts;
        if (CustomValues.Level != 0)
        {
            progressData.Match3Level = CustomValues.Level;
        }
    }

    /// <summary>
    /// Reached by every argument-free Apply() call, including the one in LocalStorage after
    /// loading: it touches no sections, and only in the Production environment copies the saved log
    /// and cheat flags into the general settings.
    /// </summary>
    public void Apply()
    {
        var generalSettings = ResourceManager.GetGeneralSettings();

        if (generalSettings.Environment == GeneralSettings.EEnvironment.Production)
        {
            generalSettings.LogsEnabled = CustomValues.LogsEnabled;
            generalSettings.isForceEnableCheats = CustomValues.CheatsEnabled;
        }
    }

    /// <summary>
    /// The lock covers only the event data's preparation, not the serialization that follows.
    /// </summary>
    public void OnBeforeSerialize()
    {
        lock (_lockSerialization)
        {
            eventData.OnBeforeSerialize();
        }
    }

    public void OnAfterDeserialize()
    {
        Init();
        eventData.OnAfterDeserialize();
    }

    public override string ToString()
    {
        return ToJson();
    }

    public string ToJson()
    {
        OnBeforeSerialize();
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// OnAfterDeserialize runs on the result, so sections are already initialized when it is
    /// returned.
    /// </summary>
    public static SaveUserData FromJson(string json)
    {
        SaveUserData data = JsonUtility.FromJson<SaveUserData>(json);
        data.OnAfterDeserialize();
        return data;
    }


    /// <summary>
    /// Serializes into a MemoryStream and returns a copy of its bytes, after the same preparation
    /// as ToJson.
    /// </summary>
    public byte[] ToMsgPack(SerializationContext context)
    {
        OnBeforeSerialize();
        using (MemoryStream stream = new MemoryStream())
        {
            GameDevWare.Serialization.MsgPack.Serialize(this, stream, context);
            return stream.ToArray();
        }
    }

    public static SaveUserData FromMsgPack(byte[] data, SerializationContext context)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            SaveUserData s = GameDevWare.Serialization.MsgPack.Deserialize<SaveUserData>(stream, context);
            s.OnAfterDeserialize();
            return s;
        }
    }

    /// <summary>
    /// Another save counts as resolvable only when it exists and matches on device id, progress
    /// creation time and save version, and this save has completed at least as many levels.
    /// Example: last levels 40 here and 38 there give true; 37 here gives false.
    /// </summary>
    public bool IsCanBeResolved(SaveUserData other)
    {
        if (other != null)
            DebugHelper.Log(string.Format("deviceUniqueId {0}, other.deviceUniqueId {1}, " +
                                          "progressData.CreateTime {2}, other.progressData.CreateTime {3}, " +
                                          "saveVersion {4}, other.saveVersion {5} " +
                                          "rogressData.LastLevelCompleted {6} other.progressData.LastLevelCompleted {7}",
                deviceUniqueId, other.deviceUniqueId, progressData.CreateTime, other.progressData.CreateTime,
                saveVersion, other.saveVersion, progressData.LastLevelCompleted, other.progressData.LastLevelCompleted), DebugLogType.Important);
        return other != null && deviceUniqueId == other.deviceUniqueId && progressData.CreateTime == other.progressData.CreateTime
            && saveVersion == other.saveVersion && progressData.LastLevelCompleted >= other.progressData.LastLevelCompleted;
    }
}


/// <summary>
/// Quest progress section: current chapter, day, and the quests that have left the Locked state.
/// </summary>
[Serializable, DataContract]
public class QuestData : BaseData
{
    /// <summary>
    /// Defaults used by a new save until Update copies the quest system's values.
    /// </summary>
    [DataMember(Name = "1")]
    public string currentChapter = "training";
    [DataMember(Name = "2")]
    public int currentDay = 1;
    [DataMember(Name = "3")]
    public List<SQuest> quests = new List<SQuest>();

    public QuestData()
    {
    }

    /// <summary>
    /// Fills each quest's NameId from its plain Name and then clears Name, so NameId is what Apply
    /// looks quests up by.
    /// </summary>
    public void Init()
    {
        foreach (var quest in quests)
        {
            ObjectIdSettings.Asset.Quests.InitializeField(ref quest.NameId, quest.Name);

            quest.Name = null;
        }
    }

    public override void Update()
    {
        currentChapter = QuestSystem.Instance.CurrentChaperId;
        currentDay = QuestSystem.Instance.GetCurrentChapter().CurrentDayId;
        // Rebuilt from scratch each time; quests still Locked are never stored.
        quests.Clear();

        foreach (KeyValuePair<string, Assets.Scripts.Quests.Quest> pair in QuestSystem.Instance.AllQuests)
        {
            if (pair.Value.Status == Assets.Scripts.Quests.Quest.State.Locked)
                continue;
            SQuest sQuest = SQuest.From(pair.Value);
            quests.Add(sQuest);
        }
    }

    /// <summary>
    /// Relations are rebuilt first, then each saved quest found by name is restored. Only Building
    /// and Complete records change a quest's status; both unlock its QuestsOnStart, and Complete
    /// also unlocks QuestsOnFinish. Unknown quest names and follow-up ids are skipped; chapter and
    /// day are set last.
    /// </summary>
    public override void Apply()
    {
        var allQuests = QuestSystem.Instance.AllQuests;
        QuestSystem.Instance.UpdateQuestsRelations();
        foreach (var sQuest in quests)
        {
            Assets.Scripts.Quests.Quest q = QuestSystem.Instance.GetQuestByName(sQuest.NameId.StringID);
            if (q == null)
                continue;
            if (sQuest.State == Assets.Scripts.Quests.Quest.State.Building || sQuest.State == Assets.Scripts.Quests.Quest.State.Complete)
            {
                q.Status = sQuest.State;
                // A building quest's timer goes on from its saved end time.
                if (sQuest.State == Assets.Scripts.Quests.Quest.State.Building)
                {
                    q.TimedBuilding = sQuest.TimedBuilding;
                    q.RestartTimer(sQuest.EndTime);
                }
                foreach (string qonstart in q.QuestsOnStart)
                {
                    if (allQuests.ContainsKey(qonstart))
                    {
                        allQuests[qonstart].MakeAvailable(false);
                    }
                }
            }
            if (sQuest.State == Assets.Scripts.Quests.Quest.State.Complete)
            {
                foreach (string qonstart in q.QuestsOnFinish)
                {
                    if (allQuests.ContainsKey(qonstart))
                    {
                        allQuests[qonstart].MakeAvailable(false);
                    }
                }
            }
        }
        QuestSystem.Instance.CurrentChaperId = currentChapter;
        QuestSystem.Instance.GetCurrentChapter().CurrentDayId = currentDay;
    }


    /// <summary>
    /// One saved quest; Name has no DataMember and is cleared by Init once NameId is filled.
    /// </summary>
    [Serializable, DataContract]
    public class SQuest
    {
        [DataMember(Name = "1")]
        public SerializableID NameId;

        public string Name;
        [DataMember(Name = "2")]
        public Assets.Scripts.Quests.Quest.State State;
        [DataMember(Name = "3")]
        public int EndTime;
        [DataMember(Name = "4")]
        public string TimedBuilding;
        [DataMember(Name = "5")]
        public int DurationTotal;

        public SQuest()
        {

        }

        /// <summary>
        /// Builds a record from a live quest; Name stays null, since NameId is created from the
        /// quest's Id.
        /// </summary>
        public static SQuest From(Assets.Scripts.Quests.Quest quest)
        {
            SQuest result = new SQuest();

            result.NameId = ObjectIdSettings.Asset.Quests.Create(quest.Id);

            result.State = quest.Status;
            result.TimedBuilding = quest.TimedBuilding;
            result.EndTime = quest.GetEndTime();
            result.DurationTotal = quest.DurationTotal;
            return result;
        }
    }
}
