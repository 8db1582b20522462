/// <summary>
/// How a save-conflict check behaves: the status it shows while running and what it does with
/// matching saves.
/// </summary>
public abstract class BaseResolverBehaviour
{
    public abstract ResolveStatus GetResolvingStatus();

    public abstract AutoMergeBehaviour GetAutoMergeBehaviour();
}
