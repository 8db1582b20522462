using UnityEngine;

/// <summary>
/// A character of the dialogue window: it plays the show/hide/active/passive actions, swaps its
/// image prefab and reports whether an action is still playing.
/// </summary>
public abstract class BaseDialogueGameObject : MonoBehaviour
{
    public abstract void DoAction(DialogueObjectActionType actionType, string actionValue);

    public abstract void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject prefab, bool isShowExplPoint);

    public abstract bool IsActionPlaying();
}
