/*
 * Tutorial popup window holding a text panel with localized text, optional cloned icons and two
 * one-shot close callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine.FUE;
using UnityEngine.Events;
using TMPro;

public class UIMatch3FUEWindow : UIBaseWindow
{
    public RectTransform textPanel;
    public TMP_Text textElement;
    public RectTransform root;
    public RectTransform additionalIconsRoot;
    public UIFUEMaskController mask;

    public UITweenMoveAnimation tween;

    public UnityAction onClose;
    public UnityAction onComplete;

    public List<GameObject> additionalIcons = new List<GameObject>();

    [ContextMenu("CloseWindowButtonAction")]
    public void CloseWindowButtonAction()
    {
        // Each callback is cleared after it runs, so it fires at most once per assignment.
        EventHelper.SafeCall(onClose);
        onClose = null;
    }

    [ContextMenu("CloseWindowByButton")]
    public void CloseWindowByButton()
    {
        // onComplete runs before onClose when the window is closed by its button.
        EventHelper.SafeCall(onComplete);
        onComplete = null;
        CloseWindowButtonAction();
    }

    public void ShowTextBox(string localizationTextKey)
    {
        textPanel.gameObject.SetActive(true);
        // The text comes from the "FUE" table of Language using the given key.
        textElement.text = Language.Get(localizationTextKey, "FUE");
    }

    public void ShowAdditionalIcons(List<GameObject> icons)
    {
        // A null or empty list leaves the icon root as it was. Otherwise each prefab is cloned
        // under it and tracked for removal.
        if (icons != null && icons.Count > 0)
        {
            additionalIconsRoot.gameObject.SetActive(true);

            for (int i = 0; i < icons.Count; i++)
            {
                GameObject icon = Instantiate(icons[i].gameObject, additionalIconsRoot);
                additionalIcons.Add(icon);
            }
        }
    }

    public void HideTextBox()
    {
        textPanel.gameObject.SetActive(false);
    }

    public void HideAdditionalIcons()
    {
        if (additionalIconsRoot)
            additionalIconsRoot.gameObject.SetActive(false);

        for (int i = 0; i < additionalIcons.Count; i++)
            Destroy(additionalIcons[i].gameObject);

        additionalIcons.Clear();
    }

    /// <summary>
    /// Closing the window also hides the icon root and destroys every tracked icon clone.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();
        HideAdditionalIcons();
    }
}
