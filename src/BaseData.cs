using System;
using System.Runtime.Serialization;

/// <summary>
/// A part of SaveUserData. Update pulls the live game state into the part before a save; Apply
/// pushes the saved state back into the game after a load. Parts with nothing live to sync keep
/// the empty defaults.
/// </summary>
[Serializable]
[DataContract]
public abstract class BaseData
{
    public virtual void Update()
    {
    }

    public virtual void Apply()
    {
    }
}
