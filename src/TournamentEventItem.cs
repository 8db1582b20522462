using UnityEngine;

/// <summary>
/// A tournament run as a special event; its type says how long one round lasts.
/// </summary>
[CreateAssetMenu(menuName = "SpecialEvent/TournamentEventItem")]
public class TournamentEventItem : SpecialEventItem
{
    public enum TournamentType
    {
        day,
        week,
        month
    }
}
