/*
 * Deactivates its own GameObject in Start, so it stays active only briefly.
 */
using UnityEngine;

public class DisableComponent : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(false);
    }
}
