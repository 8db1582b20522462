/*
 * Popup whose texts are re-read from the localization table each time it opens and on each
 * language switch.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBlastChestPopup : UIBaseWindow, ILocalize
{
    public TMP_Text Header;
    public TMP_Text Description;
    public TMP_Text Button;

    public override void OpenWindow()
    {
        base.OpenWindow();

        Refresh();
    }

    public void OnLanguageSwitch()
    {
        Refresh();
    }

    void Refresh()
    {
        Header.text = Language.Get("BlastChestPopup.Title");
        // The description is a format pattern; {0} becomes GameController's NextChestLevel.
        Description.text = string.Format(Language.Get("BlastChestPopup.Description"), GameController.Instance.NextChestLevel);
        Button.text = Language.Get("BlastChestPopup.Button");
    }
}
