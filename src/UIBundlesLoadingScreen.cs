/*
 * Loading window whose text shows the locations controller's loading progress string, refreshed by
 * a UIUpdater that runs from OpenWindow until CloseWindow stops it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBundlesLoadingScreen : UIBaseWindow
{
    public TMP_Text progressTextElement;
    public UIUpdater progressTextUpdater;

    public override void OpenWindow()
    {
        progressTextUpdater.StartUpdater(UpdateProgressText, 0);
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        progressTextUpdater.StopUpdater();
        base.CloseWindow();
    }

    private void UpdateProgressText()
    {
        var locationController = MonoSingleton<GameController>.Instance.Locations;
        // The text keeps its last value while the locations controller is null.
        if (locationController != null)
        {
            progressTextElement.text = locationController.GetLoadingProgressString();
        }
    }
}
