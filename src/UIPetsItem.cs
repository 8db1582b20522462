using UnityEngine;

/// <summary>
/// One pet's tab in the pets container: shows its active look when chosen, the idle one
/// otherwise.
/// </summary>
public class UIPetsItem : MonoBehaviour
{
    public GameObject activeState;
    public GameObject inactiveState;

    public void Activate()
    {
        SetState(true);
    }

    public void Deactivate()
    {
        SetState(false);
    }

    void SetState(bool active)
    {
        if (activeState != null) activeState.SetActive(active);
        if (inactiveState != null) inactiveState.SetActive(!active);
    }
}
