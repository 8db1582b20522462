/*
 * Settings asset that can be created from the editor, holding an update sleep time with a default
 * of 600.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IAPSettings", menuName = "Settings/IAPSettings")]
public class IAPSettings : ScriptableObject
{
    public int sleepTimeForUpdate = 600;
}
