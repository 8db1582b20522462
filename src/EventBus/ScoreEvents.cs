/*
 * Event payloads carrying a tournament score change, raised when awarded and when its animation
 * ends.
 */
using UnityEngine;

namespace EventBus
{
    public class EventTournamentScoreReceived : EventBase
    {
        public int ScoreDelta;
    }

    public class EventTournamentScoreReceivedAnimationEnded : EventBase
    {
        public int ScoreDelta;
    }
}
