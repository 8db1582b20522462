/*
 * Event payload naming the booster that was used and where; Position defaults to the origin.
 */
using UnityEngine;

namespace EventBus
{
    public class EventBoosterUsed : EventBase
    {
        public BoosterType BoosterType;
        public Vector3 Position = Vector3.zero;
    }
}
