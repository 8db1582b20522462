/*
 * Keeps per-level progress snapshots in memory, keyed by level number, with each level holding a
 * list of entries in the order they were added. The nested types convert progress to and from
 * SimpleJSON trees: LevelData holds LevelProgress entries, and each LevelProgress holds
 * CollectProgress items with id, needed and collected counts. LoadCurrent replaces the map with
 * ReadData's result, and SaveCurrent passes it to WriteData with filepath.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class LevelStat : MonoSingleton<LevelStat>
{
    public class CollectProgress
    {
        public int id;
        public int need;
        public int collected;

        public static JSONNode SerializeToJson(CollectProgress ci)
        {
            JSONClass node = new JSONClass();
            node["id"].AsInt = ci.id;
            node["need"].AsInt = ci.need;
            node["collected"].AsInt = ci.collected;
            return node;
        }

        public static CollectProgress DeserializeFromJson(JSONNode json)
        {
            CollectProgress result = new CollectProgress
            {
                id = json["id"].AsInt,
                need = json["need"].AsInt,
                collected = json["collected"].AsInt
            };
            return result;
        }
    }

    public class LevelProgress
    {
        public int moves;
        public int movesLimit;
        public CollectProgress[] collectData;

        public static JSONNode SerializeToJson(LevelProgress data)
        {
            JSONClass node = new JSONClass();
            JSONArray collects = new JSONArray();
            // collectData must be non-null; each entry keeps its index in the JSON array.
            for (int i = 0; i < data.collectData.Length; i++)
            {
                collects[i] = CollectProgress.SerializeToJson(data.collectData[i]);
            }
            node["moves"].AsInt = data.moves;
            node["movesLimit"].AsInt = data.movesLimit;
            node["collectData"] = collects;
            return node;
        }

        public static LevelProgress DeserializeFromJson(JSONNode json)
        {
            // The array size comes from the JSON array's element count, so an empty JSON array
            // gives an empty collectData.
            CollectProgress[] collects = new CollectProgress[json["collectData"].Count];
            for (int i = 0; i < collects.Length; i++)
            {
                collects[i] = CollectProgress.DeserializeFromJson(json["collectData"][i]);
            }
            return new LevelProgress
            {
                moves = json["moves"].AsInt,
                movesLimit = json["movesLimit"].AsInt,
                collectData = collects
            };
        }
    }

    public class LevelData
    {
        public int level;
        public LevelProgress[] progress;

        public static JSONNode SerializeToJson(LevelData data)
        {
            JSONClass node = new JSONClass();
            JSONArray progress = new JSONArray();
            // progress must be non-null; each entry is serialized through LevelProgress in index
            // order.
            for (int i = 0; i < data.progress.Length; i++)
            {
                progress[i] = LevelProgress.SerializeToJson(data.progress[i]);
            }
            node["level"].AsInt = data.level;
            node["progress"] = progress;
            return node;
        }

        public static LevelData DeserializeFromJson(JSONNode json)
        {
            LevelProgress[] progress = new LevelProgress[json["progress"].Count];
            for (int i = 0; i < progress.Length; i++)
            {
                progress[i] = LevelProgress.DeserializeFromJson(json["progress"][i]);
            }
            return new LevelData
            {
                level = json["level"].AsInt,
                progress = progress
            };
        }
    }

    public string filepath = "levelstat.txt";
    /// <summary>
    /// Maps a level number to its progress entries; LoadCurrent replaces the whole map.
    /// </summary>
    private Dictionary<int, List<LevelProgress>> currData = new Dictionary<int, List<LevelProgress>>();

    public void LoadCurrent()
    {
        currData = ReadData(filepath);
    }

    public void SaveCurrent()
    {
        // An empty map is never passed to WriteData.
        if (currData.Count > 0)
            WriteData(currData, filepath);
    }

    public void AddDataForLevel(int levelNum, LevelProgress progress)
    {
        // Creates the list on first use; later calls for the same level append, so duplicate
        // entries are kept.
        if (!currData.ContainsKey(levelNum))
        {
            currData.Add(levelNum, new List<LevelProgress>());
        }
        currData[levelNum].Add(progress);
    }

    public void RemoveDataForLevel(int levelNum)
    {
        // Drops every entry for the level; unknown levels are ignored.
        if (currData.ContainsKey(levelNum))
        {
            currData.Remove(levelNum);
        }
    }

    public List<LevelProgress> GetDataForLevel(int levelNum)
    {
        // Returns the stored list itself, so changes made by the caller alter the kept data;
        // unknown levels give null, which callers must check for.
        if (currData.ContainsKey(levelNum))
            return currData[levelNum];
        return null;
    }

    public static void WriteData(Dictionary<int, List<LevelProgress>> data, string filepath)
    {
    }

    public static Dictionary<int, List<LevelProgress>> ReadData(string filepath)
    {
        Dictionary<int, List<LevelProgress>> result = new Dictionary<int, List<LevelProgress>>();
        return result;
    }
}
