/// <summary>
/// No and NotLinked are the same state: Unlink sets NotLinked and Login then accepts only No.
/// </summary>
public enum AccountLinkingState
{
    NotLinked = 0,
    No = NotLinked,
    Linking,
    Linked,
}
