using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Saved state of the special events, one record per event id. The records are of the item's own
/// kind (a group, piggy-bank or chest event has its own record type), so before a save they are
/// sorted into a list per kind, and after a load they are joined back into events.
/// </summary>
[Serializable]
[DataContract]
public class EventData : BaseData
{
    [Serializable]
    [DataContract]
    public class SEvent
    {
        [DataMember(Name = "1")]
        public string id;
        [DataMember(Name = "2")]
        public long startDate;
        [DataMember(Name = "3")]
        public long endDate;
        [DataMember(Name = "4")]
        public bool started;
        [DataMember(Name = "5")]
        public int progress;
        [DataMember(Name = "6")]
        public bool isPresentReceived;
        [DataMember(Name = "7")]
        public bool viewedStartCutscene;
        [DataMember(Name = "8")]
        public bool viewedFinishCutscene;
        [DataMember(Name = "9")]
        public List<int> rewards = new List<int>();
        [DataMember(Name = "10")]
        public List<int> cutscenes = new List<int>();
    }

    [Serializable]
    [DataContract]
    public class SGroupEvent : SEvent
    {
        [DataMember(Name = "11")]
        public string group;
        [DataMember(Name = "12")]
        public bool ISFue;
    }

    [Serializable]
    [DataContract]
    public class SPiggyBankEvent : SEvent
    {
        [DataMember(Name = "13")]
        public int balance;
    }

    [NonSerialized]
    [IgnoreDataMember]
    public List<SEvent> events = new List<SEvent>();

    [DataMember(Name = "1")]
    public List<SEvent> plainEvents = new List<SEvent>();
    [DataMember(Name = "2")]
    public List<SGroupEvent> groupEvents = new List<SGroupEvent>();
    [DataMember(Name = "3")]
    public List<SPiggyBankEvent> piggyBankEvents = new List<SPiggyBankEvent>();
    [DataMember(Name = "4")]
    public List<SChestEvent> chestEvents = new List<SChestEvent>();

    public SEvent GetEventSave(string id)
    {
        return events.Find(x => x.id == id);
    }

    /// <summary>
    /// Writes every running event into its record; records of events that are no longer running
    /// stay until the controller drops them as ended.
    /// </summary>
    public override void Update()
    {
        if (!MonoSingleton<GameController>.HasInstance || GameController.Instance.EventController == null)
            return;

        foreach (var kvp in GameController.Instance.EventController.Events)
        {
            SEvent save = kvp.Value.GetSaveData();
            kvp.Value.Save(save);
            int index = events.FindIndex(x => x.id == save.id);
            if (index == -1)
                events.Add(save);
            else
                events[index] = save;
        }
    }

    public void OnBeforeSerialize()
    {
        plainEvents.Clear();
        groupEvents.Clear();
        piggyBankEvents.Clear();
        chestEvents.Clear();
        foreach (var e in events)
        {
            if (e is SGroupEvent)
                groupEvents.Add((SGroupEvent)e);
            else if (e is SPiggyBankEvent)
                piggyBankEvents.Add((SPiggyBankEvent)e);
            else if (e is SChestEvent)
                chestEvents.Add((SChestEvent)e);
            else
                plainEvents.Add(e);
        }
    }

    public void OnAfterDeserialize()
    {
        events = new List<SEvent>();
        if (plainEvents != null)
            events.AddRange(plainEvents);
        if (groupEvents != null)
            events.AddRange(groupEvents);
        if (piggyBankEvents != null)
            events.AddRange(piggyBankEvents);
        if (chestEvents != null)
            events.AddRange(chestEvents);
    }
}
