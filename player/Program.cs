// The start: does what the Unity player does for this game and no more. It starts the stand-in game
// server in-process on 127.0.0.1 (or uses one given by --server), points the game's own server
// setting (GeneralSettings' server address, as ConstantsNetwork reads it) at it, loads the first
// scene "GameStart" and puts into it, and into the garden scene "Level_scene" and the puzzle scene
// "ToyToyScene" when they load, the root objects that those scenes hold in the Unity project (scenes are not written; the roots with
// serialized values are prefab files under src/Resources/Scenes/<scene>), then runs frames
// until the game quits or the frame limit is reached. The game's Debug log goes to the console.
//   dotnet run --project player -- [--port 5080 | --server http://127.0.0.1:5080] [--key KEY]
//                                  [--data FOLDER] [--frames 3600]
using System;
using System.Threading;
using Assets.Scripts.Core;
using StandInServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = 5080, frames = 3600;
        string server = null, data = null;
        string key = Environment.GetEnvironmentVariable("GAME_SERVER_KEY") ?? string.Empty;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--server") server = args[i + 1];
            else if (args[i] == "--key") key = args[i + 1];
            else if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
            else { Console.Error.WriteLine("usage: Player [--port N | --server URL] [--key KEY] [--data FOLDER] [--frames N]"); return 2; }
        }
        using (var host = server == null ? ServerHost.Start(port, key, data) : null)
        {
            Boot(server ?? host.BaseUrl, key);
            int run = 0;
            while (run < frames && !Host.QuitRequested)
            {
                AcceptPrivacyNotice();
                run += Host.RunFrames(1);
                Thread.Sleep(1); // lets the server's replies come in between frames
            }
            Console.WriteLine("[Player] " + run + " frames run" + (Host.QuitRequested ? ", the game quit" : ""));
        }
        return 0;
    }

    /// <summary>
    /// Points the game at the server and loads the first scene; frames do the rest.
    /// </summary>
    public static void Boot(string serverUrl, string key)
    {
        string url = serverUrl.TrimEnd('/');
        JsonUtility.FromJsonOverwrite("{\"_serverBaseUrl\":[\"" + url + "\",\"" + url + "\",\"" + url + "\",\"" + url + "\"]}",
            ResourceManager.GetGeneralSettings());
        ConstantsNetwork.ServerKey = key;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        GameController.OnGameReady -= OnGameReady;
        GameController.OnGameReady += OnGameReady;
        SceneManager.LoadScene("GameStart");
    }

    /// <summary>
    /// The player's tap on OK of the privacy notice, which a first start shows before the login.
    /// </summary>
    public static void AcceptPrivacyNotice()
    {
        if (!UIMainController.HasInstance || !UIMainController.Instance.HasWindow("BasicInfoPopup")) return;
        var notice = UIMainController.Instance.GetWindow("BasicInfoPopup");
        if (notice.IsWindowCompletelyOpen()) EventSystem.Click(notice.transform.Find("OK").gameObject);
    }

    static void OnGameReady()
    {
        var progress = StorageController.Instance.Progress;
        Console.WriteLine("[Player] game ready: account " + GameServer.Instance.GetActualId + ", level " + progress.Match3Level
            + ", coins " + progress.GetCurrency(SoftCurrencyType.Coins) + ", hearts " + progress.Hearts);
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Console.WriteLine("[Player] scene " + scene.name + " loaded");
        if (scene.name == "GameStart")
        {
            new GameObject("Entry").AddComponent<Entry>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("EventBusCommon").AddComponent<EventBus.EventBusCommon>();
            // The logo's animation ends with an event that calls OnLogoFinish; its listener is the
            // scene's wiring to SceneLoader.OnLogoShown.
            var logo = new GameObject("Logo").AddComponent<LogoManager>();
            logo.onLogoFinish.AddListener(() => SceneLoader.Instance.OnLogoShown());
            logo.Invoke("OnLogoFinish", 0f);
        }
        else if (scene.name == "Level_scene")
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("GameController").AddComponent<GameController>();
        }
        CreateRoots(scene, scene.name);
    }

    /// <summary>
    /// The scene's roots that hold serialized values (the garden's camera, ...): the prefab files
    /// under Resources/Scenes/folder, put into the scene.
    /// </summary>
    public static void CreateRoots(Scene scene, string folder)
    {
        foreach (var root in Resources.LoadAll<GameObject>("Scenes/" + folder))
        {
            var go = UnityEngine.Object.Instantiate(root);
            go.name = root.name;
            SceneManager.MoveGameObjectToScene(go, scene);
        }
    }
}
