using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Products;
using UnityEngine;

/// <summary>
/// A tournament round of an event: the player's score and zero-based place once the round is
/// over, and the reward packs by place (places past the list get the last pack).
/// </summary>
[NodeGroup("Tournaments")]
public class TournamentPart : EventPart
{
    public TournamentEventItem.TournamentType type;

    [SerializeField]
    protected List<ProductsPack> rewards = new List<ProductsPack>();

    public int Scores { get; set; }

    public int Position { get; set; }

    public override void OnInit()
    {
    }

    public ProductsPack GetReward()
    {
        if (rewards.Count == 0)
            return null;
        return rewards[Mathf.Clamp(Position, 0, rewards.Count - 1)];
    }
}
