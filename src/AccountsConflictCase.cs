/// <summary>
/// A conflict between the current account and another one found through a linked service
/// (reason); the other account's save is the one loaded.
/// </summary>
public class AccountsConflictCase : ConflictCase
{
    public GameServerAccount conflictAccount;
    public string reason;

    public override GameServerAccount GetSyncAccount()
    {
        return conflictAccount;
    }
}
