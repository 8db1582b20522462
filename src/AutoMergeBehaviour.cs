/// <summary>
/// What a resolver does with saves whose level, coins and stars match: nothing (the usual checks
/// go on) or keep the local one.
/// </summary>
public enum AutoMergeBehaviour
{
    None,
    KeepLocal,
}
