/*
 * Checkpoint variant of the level event part. When the player loses a level of this event, or
 * returns from a match-3 level of this event, the stored level is rolled back to the nearest
 * checkpoint. The line event item is then refreshed with that level and a present-received flag.
 */
using System.Collections.Generic;

using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;
using System;

using LineEvent;


[Serializable]
public class CheckPointLevelEventPart : LevelEventPart
{
    protected bool exitAndFailedLevel;

    public List<int> checkPoints = new List<int>();

    public override void OnInit()
    {
        var item = (LineEventItem)EventItem;
        if (item)
        {
            item.CurrentLevel = StorageController.Instance.Progress.GetMatch3Data(match3Data.key, match3Data.type).level;
        }
        if (exitAndFailedLevel)
        {
            item.IsPresentReceived = true;
        }
        base.OnInit();
    }

    public override void UpdateAfterLevel(bool win)
    {
        if (!win)
        {
            // Rollback runs first, so the level copied to the item below is already the checkpoint
            // level.
            TryReturnToCheckPoint();
        }

        var item = (LineEventItem)EventItem;
        if (item)
        {
            item.IsPresentReceived = !win;
            item.CurrentLevel = StorageController.Instance.Progress.GetMatch3Data(match3Data.key, match3Data.type).level;
        }
        base.UpdateAfterLevel(win);
    }

    private void TryReturnToCheckPoint()
    {
        // Scans from the end of the list. With checkpoints [1, 5, 10] and level 7, 10 is skipped
        // and the level becomes 5. If no checkpoint is at or below the level, the level is left as
        // is.
        for (int i = checkPoints.Count - 1; i >= 0; i--)
        {
            int checkpoint = checkPoints[i];

            AdditionalMatch3Data data = StorageController.Instance.Progress.GetMatch3Data(match3Data.key, match3Data.type);
            
            if (data.level >= checkpoint)
            {
                data.level = checkpoint;
                return;    
            }
            
        }
    }
    
    public override void Load( EventData.SEvent sEvent)
    {
        base.Load(sEvent);
        // Set only when returning from match-3 and the last played level key is this event's key.
        exitAndFailedLevel = GameController.Instance.WasLoadedFromMatch3 && match3Data.key.Equals(StorageController.Instance.Progress.LastLevelKey);
        if (exitAndFailedLevel)
        {
            TryReturnToCheckPoint();
        }
    }
}
