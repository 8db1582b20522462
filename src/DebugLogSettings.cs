using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which DebugLogType categories DebugHelper writes, and the prefix each line gets. A category
/// missing from the list is not logged; an empty prefix falls back to the category name.
/// </summary>
[CreateAssetMenu(menuName = "Settings/DebugLogSettings")]
public class DebugLogSettings : ScriptableObject
{
    [Serializable]
    public class LogTypeSettings
    {
        public DebugLogType type;
        public bool enabled;
        public string prefix;
    }

    [SerializeField] private List<LogTypeSettings> logTypes = new List<LogTypeSettings>();

    public bool IsNeedLog(DebugLogType type)
    {
        LogTypeSettings settings = Find(type);
        return settings != null && settings.enabled;
    }

    public string GetPrefix(DebugLogType type)
    {
        LogTypeSettings settings = Find(type);
        return settings != null && !string.IsNullOrEmpty(settings.prefix) ? settings.prefix : "[" + type + "]";
    }

    private LogTypeSettings Find(DebugLogType type)
    {
        return logTypes.Find(x => x.type == type);
    }
}
