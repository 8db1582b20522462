using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel that shows the level's tasks before the level starts.
/// </summary>
public class UITaskPanelWindow : UIBaseWindow
{
    public Transform tasksContainer;
    public GameObject taskTemplate;

    /// <summary>
    /// tasks as LevelLoadController.GetLevelTasks gives them: the value's key is the task icon id
    /// and its value the target amount.
    /// </summary>
    public void SetData(Dictionary<string, KeyValuePair<int, int>> tasks)
    {
        foreach (Transform child in tasksContainer)
            Destroy(child.gameObject);
        if (tasks == null)
            return;
        foreach (var task in tasks)
        {
            var item = Instantiate(taskTemplate, tasksContainer, false).GetComponent<UICollectTaskInfo>();
            item.SetIcon(task.Value.Key);
            item.SetData(task.Value.Value.ToString(), task.Value.Value);
        }
    }
}
