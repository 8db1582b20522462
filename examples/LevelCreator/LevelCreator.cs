// The level creator, the designers' editor of the puzzle's levels, as the Unity editor runs it:
// the editor's part and no more. It opens the chosen level (CreatorFieldAssistant.currentLevel) in
// the puzzle scene "ToyToyScene", whose roots it creates as the start does (player's
// Program.CreateRoots), with the creator's own: the creator's field assistant in place of the
// game's and the tool buttons (src/Resources/Scenes/LevelCreator). The scene's level loader opens
// the level from src/StreamingAssets; the given taps go to the tool buttons and the slots; then
// the level is saved back there (stNNN.xml and the balance file Match3Levels.xml).
//   dotnet run --project examples/LevelCreator -- [--level 1] [--tool NAME | --slot X,Y]...
using System;
using Match3Engine;
using Match3Engine.Creator;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class LevelCreator
{
    public static int Main(string[] args)
    {
        int level = 1;
        for (int i = 0; i + 1 < args.Length; i += 2)
            if (args[i] == "--level") level = int.Parse(args[i + 1]);
        Open(level);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--tool") TapTool(args[i + 1]);
            else if (args[i] == "--slot")
            {
                var xy = args[i + 1].Split(',');
                TapSlot(int.Parse(xy[0]), int.Parse(xy[1]));
            }
            else if (args[i] != "--level") { Console.Error.WriteLine("usage: LevelCreator [--level N] [--tool NAME | --slot X,Y]..."); return 2; }
        }
        Save();
        Console.WriteLine("[LevelCreator] level " + level + " saved to " + Application.streamingAssetsPath);
        return 0;
    }

    /// <summary>
    /// Opens the level in the creator: the puzzle scene loads and its level loader builds the field.
    /// </summary>
    public static void Open(int level)
    {
        CreatorFieldAssistant.currentLevel = level;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene("ToyToyScene");
        for (int i = 0; i < 600 && (FieldAssistant.main == null || FieldAssistant.main.field == null); i++)
            Host.RunFrames(1);
        Host.RunFrames(5);
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Program.CreateRoots(scene, scene.name);
        var match3 = GameObject.Find("Match3");
        UnityEngine.Object.DestroyImmediate(match3.GetComponent<FieldAssistant>());
        match3.AddComponent<CreatorFieldAssistant>();
        Program.CreateRoots(scene, "LevelCreator");
    }

    /// <summary>
    /// A tap on a tool button: the tool becomes the current one.
    /// </summary>
    public static void TapTool(string name)
    {
        EventSystem.Click(GameObject.Find("CreatorTools").transform.Find(name).gameObject);
        Host.RunFrames(1);
    }

    /// <summary>
    /// A tap on the slot at x, y (0, 0 the bottom left): the current tool applies to it. A tap
    /// where the field has no cell hits nothing, as a click beside the field.
    /// </summary>
    public static void TapSlot(int x, int y)
    {
        if (FieldAssistant.main.slots.TryGetValue(new Vector2(x, y), out var slot))
            EventSystem.Click(slot.gameObject);
        Host.RunFrames(1);
    }

    /// <summary>
    /// The editor's save: the level with the creator's edits, written where it was opened from.
    /// </summary>
    public static void Save()
    {
        LevelLoadController.SaveFieldData(CreatorFieldAssistant.main.GetFieldData(), CreatorFieldAssistant.currentLevel, CreatorFieldAssistant.currentAbGroup);
    }
}
