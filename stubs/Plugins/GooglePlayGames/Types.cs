// Stands in for the Google Play Games plug-in types that the plug-in files in src/GooglePlayGames name
// but src/ lacks; none of their members is called, and nobody is ever signed in.
namespace GooglePlayGames
{
    internal interface TokenClient { }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { }
    public enum ResponseStatus { }
    public struct PlayGamesClientConfiguration { }
    public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
    public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails { }
}

namespace GooglePlayGames.Native.PInvoke
{
    internal sealed class PlatformConfiguration { }
}
