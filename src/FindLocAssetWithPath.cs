/*
 * Editor helper: ticking find in the inspector collects every LocationSpriteAsset under this
 * object, inactive ones included, whose full path starts with pathStart.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindLocAssetWithPath : MonoBehaviour
{
    public string pathStart;
    public List<GameObject> list;
    public bool find;

    void OnValidate()
    {
        if (this.find)
        {
            // Resetting the flag makes it act as a one-shot button, and each run replaces the list
            // rather than appending to it.
            this.find = false;
            this.list = new List<GameObject>();
            LocationSpriteAsset[] componentsInChildren = base.GetComponentsInChildren<LocationSpriteAsset>(true);
            foreach (LocationSpriteAsset componentsInChildren2 in componentsInChildren)
            {
                if (componentsInChildren2.GetFullPath().StartsWith(this.pathStart))
                {
                    this.list.Add(componentsInChildren2.gameObject);
                }
            }
        }
    }
}
