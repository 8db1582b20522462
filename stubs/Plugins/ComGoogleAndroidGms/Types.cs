// Stands in for the Google Play services Java bindings (Com.Google.Android.Gms...) that the files in
// src/Com name but src/ lacks; none of their members is called, and nobody is ever signed in.
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient { }
    public class PendingResult<R> { }
    public class Status { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats { }
    public class Stats_LoadPlayerStatsResultObject { }
}
