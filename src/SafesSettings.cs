/*
 * Designer list of safe packs, looked up by id or by position.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (menuName = "Settings/Safes Settings")]
public class SafesSettings : ScriptableObject
{
    public List<SafesController.SafePackSettings> SafeSettingsPacks;
    
    public SafesController.SafePackSettings GetPackById(string id)
    {
        // Returns the first pack whose Id matches; a missing id gives the default value.
        return SafeSettingsPacks.Find(x => x.Id == id);
    }

    public SafesController.SafePackSettings GetPackByNum(int num)
    {
        // Out-of-range numbers give null instead of throwing.
        if (num >= 0 && SafeSettingsPacks.Count > num)
        {
            return SafeSettingsPacks[num];
        }

        return null;
    }

    public int GetPackNumById(string id)
    {
        // Returns -1 when no pack has this id.
        return SafeSettingsPacks.FindIndex(x => x.Id == id);
    }
}
