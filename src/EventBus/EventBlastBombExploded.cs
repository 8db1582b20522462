/*
 * Event payload naming an exploded bomb and a list of bombs.
 */
using System.Collections.Generic;
using Match3Engine;

namespace EventBus
{
    public class EventBlastBombExploded : EventBase
    {
        public BombBase Bomb;
        public List<BombBase> FullComboWay;
    }
}
