using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the player choose the look of a building: a card per customization skin in a turning pick
/// row. Picking a card shows its skin on the building and its hint; the card's accept takes the
/// skin (free in a free customization, else bought for coins unless owned) and answers Accepted;
/// declining puts the building's skin back and answers Denied.
/// </summary>
public class UICustomizeBuildingWindow : UIBaseWindow
{
    [SerializeField] private UITurningPickGroup pickGroup;
    [SerializeField] private UICustomizeBuildingElement elementTemplate;

    private readonly List<UICustomizeBuildingElement> _elements = new List<UICustomizeBuildingElement>();
    private Action<PopupCallbackParameters> _callback;
    private string _startSkin;

    public Building Building { get; private set; }

    public bool FreeCustomization { get; private set; }

    public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization)
    {
        Building = building;
        FreeCustomization = freeCustomization;
        _callback = callback;
        _startSkin = building.CurrentSkin;
        OpenWindow();
        FillElements();
    }

    private void FillElements()
    {
        pickGroup.ClearElements();
        foreach (var element in _elements)
            Destroy(element.gameObject);
        _elements.Clear();

        foreach (var skinOption in Building.SkinOptions.Values)
        {
            var element = Instantiate(elementTemplate, pickGroup.transform, false);
            element.gameObject.SetActive(true);
            element.SetSkin(skinOption);
            element.HideHint(true);
            element.button.onClick.AddListener(() => OnElementPick(element));
            element.acceptButton.onClick.AddListener(() => OnElementAccept(element));
            element.declineButton.onClick.AddListener(OnDeclineButtonClick);
            pickGroup.AddElement(element);
            _elements.Add(element);
        }
        pickGroup.RebuildElements(true);
    }

    private void OnElementPick(UICustomizeBuildingElement picked)
    {
        Building.ChangeCustomizeSkin(picked.SkinOption.Name);
        foreach (var element in _elements)
        {
            if (element == picked)
                element.ShowHint(FreeCustomization);
            else if (element.Hint.gameObject.activeSelf)
                element.HideHint();
        }
    }

    /// <summary>
    /// A skin that is neither free nor owned is bought first; without enough coins the bank opens
    /// and the window stays.
    /// </summary>
    private void OnElementAccept(UICustomizeBuildingElement element)
    {
        var skinOption = element.SkinOption;
        if (FreeCustomization)
        {
            Building.GetFreeCustomization(skinOption);
        }
        else
        {
            if (!skinOption.Purchased && !Building.BuyCustomiazation(skinOption))
            {
                UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").OpenPopup(x => { });
                return;
            }
            Building.TryUpdateCustomization(skinOption);
        }
        Close(PopupCallbackType.Accepted);
    }

    public void OnAcceptButtonClick()
    {
        Close(PopupCallbackType.Accepted);
    }

    public void OnDeclineButtonClick()
    {
        Building.ChangeCustomizeSkin(_startSkin);
        Close(PopupCallbackType.Denied);
    }

    private void Close(PopupCallbackType answer)
    {
        var callback = _callback;
        _callback = null;
        Building.FinishChangeSkin();
        CloseWindow();
        EventHelper.SafeCall(callback, new PopupCallbackParameters { CallbackType = answer });
    }
}
