/*
 * Holds a public message name string and an OnPrefabInstanceUpdate hook with an empty body.
 */
using System.Collections.Generic;
using UnityEngine;


public static class PrefabExtension
{
    public static string OnApplyPrefab = "OnApplyPrefab";

    static List<int> m_dirtys = new List<int>();

    public static void OnPrefabInstanceUpdate(GameObject instance)
    {
    }
}
