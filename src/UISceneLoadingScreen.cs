using System;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Screen shown while a scene or its assets load. It tells what is loading (LoadingMode), may show a
/// random hint, and announces through OnCloseLoadingScreen once it has fully closed.
/// </summary>
public class UISceneLoadingScreen : UIBaseWindow
{
    public enum LoadingMode
    {
        Default,
        Resources,
        Locations
    }

    /// <summary>
    /// Called with the screen's nameId when it has fully closed.
    /// </summary>
    public static event Action<string> OnCloseLoadingScreen;

    public TMP_Text modeText;
    public TMP_Text hintText;
    /// <summary>
    /// Keys of the hints in the "Common" sheet.
    /// </summary>
    public string[] hintKeys = new string[0];

    /// <summary>
    /// Whether the boards of the screen move while it is open.
    /// </summary>
    public bool IsBoardsMoves { get; set; }

    public LoadingMode CurrentLoadingMode { get; private set; }

    public UISceneLoadingScreenAnimation LoadscreenAnimation
    {
        get { return windowAnimation as UISceneLoadingScreenAnimation; }
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();
        SceneLoader.OnSceneWasLoaded += OnSceneWasLoaded;
        // Subscribed after the first hide, so only a real close is announced.
        OnCurrentWindowState += state =>
        {
            if (state == WindowState.Closed)
                EventHelper.SafeCall(OnCloseLoadingScreen, nameId);
        };
    }

    private void OnDestroy()
    {
        SceneLoader.OnSceneWasLoaded -= OnSceneWasLoaded;
    }

    /// <summary>
    /// The scene under the screen has loaded: the load is over, and SceneLoader takes the next one.
    /// </summary>
    private void OnSceneWasLoaded(string lastScene, string currentScene)
    {
        SceneLoader.Instance.ResetLoadingQueue();
    }

    /// <summary>
    /// Shows the mode's text ("LoadingScreen.<mode>Loading" in "Predef"); the default mode shows none.
    /// </summary>
    public void ChangeLoadingMode(LoadingMode mode)
    {
        CurrentLoadingMode = mode;
        if (modeText != null)
            modeText.text = mode == LoadingMode.Default ? string.Empty : Language.Get("LoadingScreen." + mode + "Loading", "Predef");
    }

    public void ShowRandomHintText()
    {
        if (hintText == null || hintKeys.Length == 0)
            return;
        hintText.text = Language.Get(hintKeys[Random.Range(0, hintKeys.Length)], "Common");
    }

    public void PlayCloseAnimation()
    {
        CloseWindow();
    }
}
