using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks whether to quit the level, showing the level's tasks and how far they are done.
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
}
