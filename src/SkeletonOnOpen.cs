/*
 * Re-initializes the assigned SkeletonGraphic on every enable except the first, so each reopening
 * starts it from a fresh state.
 */
using UnityEngine;
using Spine.Unity;

public class SkeletonOnOpen : MonoBehaviour
{
    [SerializeField] 
    private SkeletonGraphic _graphic;

    private bool wasOpen;
    
    private void OnEnable()
    {
        if (wasOpen)
        {
            _graphic.Initialize(true);
        }
        wasOpen = true;
    }
}
