/*
 * Singleton holding the shop's items, which are loaded at Init from a shop settings asset and
 * merged with saved statuses. InitStorage has to run before InitShopItems, because the latter
 * reads shopPacksStorage. Items are held in a flat list, in per-pack lists keyed by pack key, and
 * in a per-item lookup by key; all three share the same ShopItem objects, so a status change
 * through one is seen in all. Status changes come from buying, unlocking, setting directly or
 * condition checks, and among these only BuyShopItem saves.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Shop
{
    public class ShopController : MonoSingleton<ShopController>
    {
        public ShopPacksStorage shopPacksStorage;
        
        public List<ShopItem> shopItems = new List<ShopItem>();
        /// <summary>
        /// Holds the same list instances built in InitShopItems, keyed by pack key.
        /// </summary>
        public Dictionary<string, List<ShopItem>> shopItemsDictionary = new Dictionary<string, List<ShopItem>>();
        
        public bool isAvailableChickoTab = false;
        public bool isAvailableHorseTab = false;
        public bool isAvailableWardobeTab = false;
        public bool isAvailableDecorTab = false;

        public bool isAvailableChickoFeed = false;
        public bool isAvailableHorseFeed = false;

        public bool isOn = false;
        public bool isAvailableJournalFUE;

        /// <summary>
        /// Lookup by item key for GetShopItemByKey; keys must be unique across all packs.
        /// </summary>
        private Dictionary<string, ShopItem> _allShopItems = new Dictionary<string, ShopItem>();

        protected override void Init()
        {
            base.Init();
            
            InitStorage();
            InitShopItems();
        }

        public List<ShopItem> GetShopItems(string key)
        {
            // Unknown keys give null.
            return shopItemsDictionary.ContainsKey(key) ? shopItemsDictionary[key] : null;
        }
        
        public List<ShopItem> GetAndCheckShopItems(string key)
        {
            // Running the condition check first means that locked items whose conditions now hold
            // come back unlocked.
            CheckShopItemsConditions();
            return shopItemsDictionary.ContainsKey(key) ? shopItemsDictionary[key] : null;
        }

        private void InitStorage()
        {
            shopPacksStorage = MonoSingleton<AssetBundlesLoader>.Instance.GetShopSettings(null, "ShopSettings");
            isOn = shopPacksStorage.isOn;
        }

        private void InitShopItems()
        {
            var storedPacks = shopPacksStorage.GetAllShopPacks();

            foreach (var pack in storedPacks)
            {
                // The new list holds the same item objects as the pack, so statuses written below
                // change the pack's items too.
                var packlItems = new List<ShopItem>(pack.shopItems);
                for (var index = 0; index < packlItems.Count; index++)
                {
                    var itemCache = packlItems[index];
                    var saveItem =
                        MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SavesData.shopData.shopItems
                            .Find(
                                x => x.keyId.StringID == itemCache.key);

                    // A saved entry with a matching key wins; otherwise the item keeps its
                    // serialized default status.
                    itemCache.status = saveItem == null ? itemCache.serializedStatus : saveItem.status;

                    // Character customization items with no status start locked, so that
                    // CheckShopItemsConditions can unlock them later.
                    if (itemCache is CharacterCustomizationShopItem item && item.status == Status.none)
                    {
                        itemCache.status = Status.locked;
                    }
                }

                shopItems.AddRange(packlItems);
                // Dictionary.Add throws ArgumentException on a repeated pack key here or a
                // repeated item key below.
                shopItemsDictionary.Add(pack.key, packlItems);
                foreach (var shopitem in packlItems)
                {
                    _allShopItems.Add(shopitem.key, shopitem);
                }
            }
        }

        public ShopItem GetShopItemByKey(string key)
        {
            return _allShopItems.ContainsKey(key) ? _allShopItems[key] : default;
        }

        public void BuyShopItem(string key, CurrencySource source)
        {
            // An unknown key leaves statuses unchanged, but the analytics call and the save below
            // still run.
            var item = shopItems.Find(x => x.key == key);

            if (item)
            {
                item.status = Status.bought;
                
                if (MonoSingleton<Achievements>.Instance != null)
                {
                    MonoSingleton<Achievements>.Instance.TrackBuyNewCloth(key);
                }
            }

            // Analytics runs only when a real currency source is given.
            if (MonoSingleton<RanchoBlastAnalyticsController>.Instance != null && source != CurrencySource.None)
            {
                MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackReward(key, source.ToString(), 1);
            }

            MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SavesData.characterData.Update();
            MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false, false, false);
        }

        public void UnlockShopItem(string key)
        {
            var item = shopItems.Find(x => x.key == key);
            if (item) item.status = Status.unlocked;
        }

        public void SetShopItemStatus(string key, Status status)
        {
            var item = shopItems.Find(x => x.key == key);
            if (item) item.status = status;
        }

        public void CheckShopItemsConditions()
        {
            for (var i = 0; i < shopItems.Count; i++)
            {
                var shopItem = shopItems[i];
                var checkCond = true;
                // Only locked items are checked. The item is unlocked when every condition's
                // GetState is true; with no conditions the item stays locked.
                if (shopItem.status == Status.locked)
                {
                    for (var index = 0; index < shopItem.conditions.Count; index++)
                    {
                        var condition = shopItem.conditions[index].GetCondition();
                        condition.Update();
                        checkCond = checkCond && condition.GetState();
                    }

                    if (checkCond && shopItem.conditions.Count > 0)
                        shopItem.status = Status.unlocked;
                }
            }
        }

        public void TryShowJournalFue()
        {
            if (isAvailableJournalFUE)
            {
                UIGameFUEWindow fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
                fueWindow.OpenWindow();
                fueWindow.LoadFUE("open_journal");
            }
        }

        public void RepairItems()
        {
            // For each bought building item, the matching skin on its building is marked unlocked
            // and purchased; items that are not bought are left as they are.
            var buildingItems = shopItems.FindAll(x => x is BuildingShopItem);
            foreach (var shopItem in buildingItems)
            {
                var buildingItem = shopItem as BuildingShopItem;

                if (buildingItem != null)
                {
                    var building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(buildingItem.buildingName);
                    if (shopItem.status == Status.bought)
                    {
                        BuildingSkinOption skin = building.SkinOptions[buildingItem.skinName];
                        skin.status = Status.unlocked;
                        skin.Purchased = true;
                    }
                }
            }
        }
    }
}
