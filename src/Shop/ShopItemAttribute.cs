/*
 * Attribute that tags a shop item class with a group name; GroupConstants holds the animal and
 * building group names.
 */
using System;

namespace Shop
{
    public class ShopItemAttribute : Attribute
    {
        public class GroupConstants
        {
            public const string ANIMAL_SHOP_ITEM = "Animal";
            public const string BUILDING_SHOP_ITEM = "Building";
        }
        
        public string groupName;

        public ShopItemAttribute(string name)
        {
            groupName = name;
        }
    }
}
