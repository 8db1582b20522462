/*
 * Skin component that passes SetSkin on to an array of child skin components. It shows itself
 * first and fires any instantiate triggers on the same object. OnComplete later sets its own
 * active state to the stored value.
 */
using UnityEngine;
public class BuildingSkinWithChildsComponent : BuildingSkinComponent
{
    [Tooltip("Components type of BuildingSkinChildItem (BuildingSkinHideChildItem etc.)")]
    public BuildingSkinComponent[] buildingSkinChildItems;

    /// <summary>
    /// Target state used by OnComplete; ForceSetSkin and SetSkin both update it.
    /// </summary>
    protected bool _value;

    public override void ForceSetSkin(bool value)
    {
        _value = value;

        base.ForceSetSkin(value);
    }

    public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        _value = value;

        // Shown even when hiding, so the children can play their transitions.
        gameObject.SetActive(true);
        
        // An optional InstantiateComponentsArray on the same object has its InstantiateTrigger
        // called for each object before the children are updated.
        var comp = GetComponent<InstantiateComponentsArray>();
        if (comp)
        {
            for (var i = 0; i < comp.objects.Length; i++)
            {
                comp.objects[i].InstantiateTrigger();
            }
        }

        for (int i = 0, l = buildingSkinChildItems.Length; i < l; i++)
        {
            // An exception from one child is swallowed, so the remaining children still receive
            // SetSkin.
            try
            {
                buildingSkinChildItems[i].SetSkin(value, type);
            }
            catch { }
        }
    }

    public override void OnComplete()
    {
        gameObject.SetActive(_value);
    }
}
