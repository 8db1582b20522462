/// <summary>
/// A friend page of the journal, read from the "journal" settings XML; shows its locked sprite
/// until unlocked.
/// </summary>
public class JournalFriend
{
    public string Id { get; set; }
    public bool Unlocked { get; set; }
    public string UnlockedSprite { get; set; }
    public string LockedSprite { get; set; }

    public string CurrentSpriteName
    {
        get { return Unlocked ? UnlockedSprite : LockedSprite; }
    }

    public string LocalizedName
    {
        get { return Language.Get(string.Format("Friend.{0}.Name", Id), Constants.LOCALIZATION_SHEET_JOURNAL); }
    }

    public string UnavailableName
    {
        get { return Language.Get("Friend.Unavailable.Name", Constants.LOCALIZATION_SHEET_JOURNAL); }
    }
}
