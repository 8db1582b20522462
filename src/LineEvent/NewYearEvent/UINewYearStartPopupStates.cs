/*
 * Lists the two states of the new year start popup: greetings and how to start.
 */
using Lootbox;
using Products;

namespace LineEvent.NewYearEvent
{
    public enum UINewYearStartPopupStates
    {
        GreetingsPopup,
        HowToStartPopup,
    }
}
