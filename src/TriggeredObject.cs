/*
 * Base trigger component whose enter and exit hooks do nothing, for subclasses to override.
 */
using UnityEngine;

public class TriggeredObject : MonoBehaviour
{
    protected virtual void OnTriggerEnter(Collider other)
    {
        
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        
    }
}
