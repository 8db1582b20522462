using UnityEngine;

/// <summary>
/// The story photos page of the journal; the journal window only holds a reference to it.
/// </summary>
public class UIStoryPhotosContainer : MonoBehaviour
{
}
