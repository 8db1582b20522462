/*
 * Pairs a level with a product pack. The Received flag is NonSerialized, so it starts false after
 * deserialization and is not stored with the data.
 */
using Products;
using UnityEngine;

[System.Serializable]
public class RewardEventData {
    [System.NonSerialized] private bool _received = false;

    public int level;

    public bool Received {
        get => _received;
        set => _received = value;
    }

    public ProductsPack pack;
}
