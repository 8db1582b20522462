using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Icons that the game window keeps over buildings (a build timer, or the button that finishes
/// the build) and the arrow shown while a customizable building is held; each follows its
/// attach point on screen, and tapping an icon acts as a tap on its building.
/// </summary>
public class UIBuildingIconsContainer : MonoBehaviour
{
    public GameObject buildingStateIconTemplate;
    public GameObject waitingForButtonIconTemplate;
    public GameObject pressArrow;

    private readonly Dictionary<Building, GameObject> _icons = new Dictionary<Building, GameObject>();
    private readonly Dictionary<Building, BuildingIconType> _types = new Dictionary<Building, BuildingIconType>();
    private BuildingInteract _arrowTarget;

    /// <summary>
    /// Replaces the building's icon when its type changes; the same type keeps the icon it has.
    /// </summary>
    public void AddBuildingIcon(Building building, BuildingIconType type)
    {
        BuildingIconType current;
        if (_icons.ContainsKey(building) && _types.TryGetValue(building, out current) && current == type)
            return;
        RemoveBuildingIcon(building);

        var template = type == BuildingIconType.BuildingState ? buildingStateIconTemplate : waitingForButtonIconTemplate;
        if (template == null)
            return;
        var icon = Instantiate(template, transform);
        icon.SetActive(true);
        var button = icon.GetComponentInChildren<Button>();
        if (button != null)
            button.onClick.AddListener(building.OnBuildingClick);
        _icons[building] = icon;
        _types[building] = type;
        Place(icon, building.Object != null ? building.Object.GetIconAttachPoint() : null);
    }

    public void RemoveBuildingIcon(Building building)
    {
        GameObject icon;
        if (_icons.TryGetValue(building, out icon))
        {
            if (icon != null)
                Destroy(icon);
            _icons.Remove(building);
            _types.Remove(building);
        }
    }

    public void ShowPressArrow(BuildingInteract interact)
    {
        _arrowTarget = interact;
        if (pressArrow != null)
        {
            pressArrow.SetActive(true);
            Place(pressArrow, interact.arrowIconAttachPoint);
        }
    }

    /// <summary>
    /// Hides the arrow only when it is shown for this building.
    /// </summary>
    public void HidePressArrow(BuildingInteract interact)
    {
        if (_arrowTarget != interact)
            return;
        _arrowTarget = null;
        if (pressArrow != null)
            pressArrow.SetActive(false);
    }

    void LateUpdate()
    {
        foreach (var pair in _icons)
            if (pair.Key.Object != null && pair.Value != null)
                Place(pair.Value, pair.Key.Object.GetIconAttachPoint());
        if (_arrowTarget != null && pressArrow != null)
            Place(pressArrow, _arrowTarget.arrowIconAttachPoint);
    }

    static void Place(GameObject icon, Transform attachPoint)
    {
        if (attachPoint == null || Camera.main == null)
            return;
        icon.transform.position = Camera.main.WorldToScreenPoint(attachPoint.position);
    }
}
