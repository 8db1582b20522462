/// <summary>
/// The check at start-up and login: saves with the same level, coins and stars are kept local.
/// </summary>
public class OnStartResolverBehaviour : BaseResolverBehaviour
{
    public override ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSaves;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.KeepLocal;
    }
}
