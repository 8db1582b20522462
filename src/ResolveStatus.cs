/// <summary>
/// Save resolution states, with Resolved at zero followed by three resolving variants.
/// </summary>
public enum ResolveStatus
{
    Resolved = 0,
    ResolvingSaves,
    ResolvingSavesOnMismatch,
    ResolvingSavesOnInternetBecameAvailable,
}
