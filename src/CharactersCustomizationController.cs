using Shop;

/// <summary>
/// Dresses the farm's characters in the clothes bought in the shop (CharacterCustomizationShopItem,
/// status bought), whenever the location is loaded and when an item is bought.
/// </summary>
public class CharactersCustomizationController : MonoSingleton<CharactersCustomizationController>
{
    protected override void Init()
    {
        base.Init();
        if (GameController.HasInstance)
            GameController.Instance.OnLocationAssetsLoad += ApplyBought;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (GameController.HasInstance)
            GameController.Instance.OnLocationAssetsLoad -= ApplyBought;
    }

    public void ApplyBought()
    {
        if (!ShopController.HasInstance)
            return;
        foreach (ShopItem item in ShopController.Instance.shopItems)
        {
            var cloth = item as CharacterCustomizationShopItem;
            if (cloth != null && cloth.status == Status.bought)
                Wear(cloth.characterName, cloth.key);
        }
    }

    /// <summary>
    /// False when the character is not on the farm or has no such cloth.
    /// </summary>
    public bool Wear(string characterName, string key)
    {
        var character = GameController.Instance.GetCharacterByName(characterName);
        return character != null && character.CharacterCustomizer != null && character.CharacterCustomizer.PutOn(key);
    }
}
