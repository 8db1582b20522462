using TMPro;
using UnityEngine;

/// <summary>
/// Speech bubble over a character of the map.
/// </summary>
public class UIDialogueBubble : UIMapAttachedElement
{
    public TMP_Text text;

    public void Show(CharacterSystem.BaseCharacter character, string message)
    {
        text.text = message;
        SetTarget(character.transform, character.dialogueOffset);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
