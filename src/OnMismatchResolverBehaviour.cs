/// <summary>
/// The check after the server refused a save as out of date: the saves are compared in full.
/// </summary>
public class OnMismatchResolverBehaviour : BaseResolverBehaviour
{
    public override ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSavesOnMismatch;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.None;
    }
}
