/// <summary>
/// A story photo of the journal with the localization key of its caption.
/// </summary>
public class StoryPhoto
{
    public string Id { get; set; }
    public bool Unlocked { get; set; }
    public string TextKey { get; set; }
}
