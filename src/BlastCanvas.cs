using UnityEngine;

/// <summary>
/// Canvas of the blast scene's interface; SceneLoader shows it in the blast scene and hides it in
/// the garden.
/// </summary>
public class BlastCanvas : MonoSingleton<BlastCanvas>
{
}
