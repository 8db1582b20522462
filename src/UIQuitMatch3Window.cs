using System.Collections.Generic;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;

/// <summary>
/// Asks whether to quit the level, showing the level's tasks and how far they are done. Quitting
/// gives the level up as running out of moves does (a life lost) and goes back to the garden;
/// going on resumes the paused level.
/// </summary>
public class UIQuitMatch3Window : UIPopupWindow
{
    public Transform taskItemsContainer;
    public GameObject taskItemTemplate;

    public void SetData(List<CollectingTask> tasks)
    {
        foreach (var task in tasks)
        {
            // Negative target ids have no row, as in the other task lists.
            if (task.TargetId < 0)
                continue;
            var item = Instantiate(taskItemTemplate, taskItemsContainer, false).GetComponent<UICollectTaskInfo>();
            item.SetIcon(task.TargetId);
            item.SetData(task.Collected, task.Need);
        }
    }

    public void ButtonQuitAction()
    {
        SessionAssistant.logic.TrackLevelFailed();
        SessionAssistant.Instance.EndSession();
        GameController.Instance.TrySubstractHeart(false);
        StorageController.Instance.Match3LevelStarted(false);
        StorageController.Instance.SaveAll(true, false, false);
        CloseWindow();
        GameController.Instance.QuitMatch3Level(false);
    }

    public void ButtonContinueAction()
    {
        CloseWindow();
        SessionAssistant.Instance.ContinueSession();
    }
}
