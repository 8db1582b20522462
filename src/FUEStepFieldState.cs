/*
 * Asset holding step field data: slot grid positions, mask and popup prefabs, shown and hidden
 * popup anchor pairs, popup items, a text key and a collect ID.
 */
using UnityEngine;

public class FUEStepFieldState : ScriptableObject
{
    public Pos[] availSlotsPos;
    public Pos centerSlotPos;
    public Pos nearSlotPos;
    public GameObject maskPrefab;
    public GameObject popupPrefab;
    public GameObject[] prefabs;
    public Vector2 popupShownPos;
    public Vector2 popupHidePos;
    public Vector2 popupShownPos2;
    public Vector2 popupHidePos2;
    public GameObject[] popupItems;
    public string popupTextKey;
    [Header("Collect panel")]
    public int collectID;

    [System.Serializable]
    public struct Pos
    {
        public int x;
        public int y;
    }
}
