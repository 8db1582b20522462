/*
 * Journal window that blocks or unblocks input by toggling a blocker object, and reports whether
 * that blocker is active.
 */
using UnityEngine;

public class UIBaseJournalWindow : UISimpleWindow
{
    public GameObject InputBlocker;

    public UIQuestJournal questJournal;

    public void BlockInput()
    {
        InputBlocker.SetActive(true);
    }

    public void UnlockInput()
    {
        InputBlocker.SetActive(false);
    }

    public bool IsBlockInput()
    {
        return InputBlocker.activeSelf;
    }
}
