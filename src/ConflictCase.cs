using System;

/// <summary>
/// One save-conflict check: the account whose server save is compared with the local one, how the
/// check behaves, and what it has found so far.
/// </summary>
public class ConflictCase
{
    public GameServerAccount account;
    public Action<ResolveResult> callback;
    public BaseResolverBehaviour behaviour;
    public bool IsInitialConflictCase;
    public SaveUserData localState;
    public SaveLoadResult serverSave;

    /// <summary>
    /// The account whose server save is loaded.
    /// </summary>
    public virtual GameServerAccount GetSyncAccount()
    {
        return account;
    }
}
