/*
 * Static record of the current level's task target ids and required counts, filled from the
 * session's task list.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;


public static class LevelAttemptsAnalyticsObject
{
    public static List<int> tileKeys = new List<int>();
    public static Dictionary<int, int> tileNeeds = new Dictionary<int, int>();

    /// <summary>
    /// Заполнение заданий
    /// </summary>
    public static void AddTasks()
    {
        foreach(var item in Match3Engine.SessionAssistant.logic.TaskList)
        { 
            tileKeys.Add(item.TargetId);
            // Dictionary.Add throws on a repeated TargetId, so Clear must run before AddTasks is
            // called again.
            tileNeeds.Add(item.TargetId, item.Need);
        }
    }

    public static void Clear()
    {
        tileKeys.Clear();
        tileNeeds.Clear();
    }
}
