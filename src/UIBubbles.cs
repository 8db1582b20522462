using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bubbles shown over the garden, turned on and off together.
/// </summary>
public class UIBubbles : MonoBehaviour
{
    public List<GameObject> bubbles = new List<GameObject>();

    public void SetActiveBubbles(bool active)
    {
        foreach (var bubble in bubbles)
        {
            if (bubble != null)
                bubble.SetActive(active);
        }
    }
}
