using UnityEngine;

/// <summary>
/// Window animation of a loading screen; the loading bar appears BarAppearingDelay seconds after the
/// screen starts opening, and scene loading waits that long.
/// </summary>
public class UISceneLoadingScreenAnimation : UIBaseWindowAnimation
{
    public float BarAppearingDelay = 1f;
}
