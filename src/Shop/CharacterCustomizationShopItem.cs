using UnityEngine;

namespace Shop
{
    /// <summary>
    /// A cloth for a character (the key names the cloth on the character's CharacterCustomizer);
    /// once bought the character wears it.
    /// </summary>
    [CreateAssetMenu(menuName = "Shop/CharacterCustomizationShopItem")]
    public class CharacterCustomizationShopItem : ShopItem
    {
        public string characterName;

        public override ShopItemType Type
        {
            get { return ShopItemType.skin; }
        }

        public override void Complete()
        {
            base.Complete();
            if (status == Status.bought)
                BoughtAction();
        }

        public override void BoughtAction()
        {
            base.BoughtAction();
            CharactersCustomizationController.Instance.Wear(characterName, key);
        }
    }
}
