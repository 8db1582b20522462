/*
 * Maps booster and currency types to sprites from the two serialized lists, plus single sprites
 * for extra moves and unlimited lives.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Icons of boosters, currencies and other rewards that the reward views show.
/// </summary>
[CreateAssetMenu(menuName = "Settings/GameIconsSettings")]
public class GameIconsSettings : SingleScriptableObject<GameIconsSettings>
{
    [SerializeField] private KVPList<BoosterType, Sprite> boosterIcons = new KVPList<BoosterType, Sprite>();
    [SerializeField] private KVPList<SoftCurrencyType, Sprite> currencyIcons = new KVPList<SoftCurrencyType, Sprite>();

    public Sprite PlusMoves;
    public Sprite UlimitedLifes;

    private Dictionary<BoosterType, Sprite> _boosterIcons;
    private Dictionary<SoftCurrencyType, Sprite> _currencyIcons;

    public Dictionary<BoosterType, Sprite> BoosterIcons
    {
        // Built on the first read and then cached, so edits to the serialized list after that are
        // not reflected; CurrencyIcons below works the same way.
        get { return _boosterIcons ?? (_boosterIcons = boosterIcons.ToDictionary()); }
    }

    public Dictionary<SoftCurrencyType, Sprite> CurrencyIcons
    {
        get { return _currencyIcons ?? (_currencyIcons = currencyIcons.ToDictionary()); }
    }
}
