/// <summary>
/// Links a key and localization name to a FacebookActions.FriendInfo record.
/// </summary>
public class Friend {
    public string Key { get; set; }
    public string LocalizationName { get; set; }

    public FacebookActions.FriendInfo UserInfo;
}
