/// <summary>
/// Kind of art a dialogue character is shown with: a plain sprite image or an animated (Spine)
/// one. Read by name from the cutscene data.
/// </summary>
public enum DialogueGameObjectSpriteType
{
    Sprite,
    Spine
}
