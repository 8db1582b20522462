/*
 * Event part tied to one match-3 level track, given by the key and type in match3Data. It can
 * reset that track to level 1 when the event starts. After a level of the same track is played, it
 * shows the event popup. It also round-trips an integer Progress through the event save data.
 */
using System;
using Products;

[Serializable]
public class LevelEventPart : EventPart
{
    public AdditionalMatch3Data match3Data;

    public bool clearOnStart;

    public int Progress { get; set; }

    public int MaxLevel
    {
        get
        {
            GameSettings settings = ResourceManager.GetGameSettings();
            int maxLevel = settings.GetMaxMatch3Level(match3Data.type, match3Data.key);
            // Zero means no maximum is registered yet. In that case match3Data.level is registered
            // and returned, so later reads get the same value from settings.
            if (maxLevel == 0)
            {
                settings.AddMaxMatch3Level(match3Data.type, match3Data.key, match3Data.level);
                maxLevel = match3Data.level;
            }

            return maxLevel;
        }
    }

    public override void OnInit()
    {
        
    }

    public override void StartEvent()
    {
        base.StartEvent();
        if (clearOnStart)
        {
            AdditionalMatch3Data data =
                GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).progressData.GetMatch3Data(match3Data.key, match3Data.type);
           
            data.level = 1;
        }
    }
    
    public override void UpdateEvent()
    {
        base.UpdateEvent();
        var match2Type = Match3Engine.LevelLoadController.Match2Type;
        var key = Match3Engine.LevelLoadController.LevelKey;
        // Runs only when the last loaded level belongs to this part's key and type; a positive
        // winning streak counts as a win.
        if (match3Data.key == key && match3Data.type == match2Type)
        {
            var win = GameController.Instance.GetWinningStreakValue() >0 ;
            UpdateAfterLevel(win);
        }
    }

    public virtual void UpdateAfterLevel(bool win)
    {
        // While a cutscene action is running, the popup is deferred to its finish callback so the
        // two do not overlap.
        if (!Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning)
        {
            EventItem.ShowPopup();
        }
        else
        {
            
            Assets.Scripts.Cutscene.ActionManager.AddOnFinishCallback(EventItem.ShowPopup);
        }
    }
    
    public override void Load(EventData.SEvent sEvent)
    {
        base.Load(sEvent);
        Progress = sEvent.progress;
    }
    
    public override void Save(EventData.SEvent sEvent)
    {
        sEvent.progress = Progress;
        base.Save(sEvent);
    }

}
