/*
 * Integer GenericConstant whose defaults are key "none" and value -1.
 */
using UnityEngine;

[System.Serializable]
public class IntConstant : GenericConstant<int>
{
    public IntConstant()
    {
        key = "none";
        value = -1;
    }
}
