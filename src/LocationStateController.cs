/*
 * Holds one flag, true by default, exposed through a plain property with no further logic.
 */
using UnityEngine;

public class LocationStateController : MonoBehaviour
{
    private bool objectStateIsDefault = true;
    public bool ObjectStateIsDefault
    {
        get
        {
            return objectStateIsDefault;
        }
        set
        {
            objectStateIsDefault = value;
        }
    }
}
