using System;
using UnityEngine;

/// <summary>
/// Reward mail of a completed chapter, with the location's characters shown as asked.
/// </summary>
public class UIChapterCompleteRewardPopup : UIBaseMailPopup
{
    public GameObject character1;
    public GameObject character2;

    public string LocationId { get; private set; }

    public void OpenMailPopup(Mail mail, string locationId, Action<PopupCallbackParameters> callback, bool showCharacter1, bool showCharacter2)
    {
        LocationId = locationId;
        if (character1 != null)
            character1.SetActive(showCharacter1);
        if (character2 != null)
            character2.SetActive(showCharacter2);
        OpenMailPopup(mail, callback);
    }
}
