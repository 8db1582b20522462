/*
 * Abstract base for a purchasable shop entry stored as a ScriptableObject. Buy checks whether the
 * player can afford the chosen price. If so, it keeps the price and plays the item's cutscene
 * through ActionManager; if not, it records the shop as the purchase source and opens the bank
 * popup. Currency is only taken in Complete, which OnChoise reaches when a popup is accepted;
 * Complete then records the purchase with ShopController and analytics. Subclasses supply Type and
 * may override the empty hooks, the icon getters and the text properties.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Shop
{
    public abstract class ShopItem : ScriptableObject
    {
        public string key;

        [Header("Status")]
        public Status serializedStatus;

        [HideInInspector]
        public List<ConditionNode> conditions = new List<ConditionNode>();

        [Header("Prices")]
        public List<Price> prices = new List<Price>();

        [Header("Cutscene")]
        public string cutsceneObjectName;

        [Header("IdleAction")]
        public string idleObjectName;

        /// <summary>
        /// Runtime status, kept apart from serializedStatus and not saved with the asset.
        /// </summary>
        [NonSerialized]
        public Status status;

        [Header("Icon")]
        public string iconPrefabPath;
        [AssetBundle("iconPrefabGuid")]
        public string iconPrefabBundleName;
        [AssetPath(typeof(GameObject), "iconPrefabPath", "iconPrefabBundleName", "", true)]
        public string iconPrefabGuid;

        /// <summary>
        /// Price chosen in Buy; Complete charges this price, so a successful Buy must set it first.
        /// </summary>
        protected Price m_Price;
        public abstract ShopItemType Type { get; }

        /// <summary>
        /// Does nothing when there is no cutscene name. Otherwise it closes the journal window and
        /// replaces ActionManager's queue with the named cutscene from "Shop/Cutscenes", using a
        /// new empty Quest as its parent, then starts it.
        /// </summary>
        public virtual void ShowCutsene()
        {
            if (string.IsNullOrEmpty(cutsceneObjectName))
                return;

            UIQuestJournalWindow shopWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            shopWindow.CloseWindow();

            MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.ReadFromScriptableObject(
                    @"Shop/Cutscenes", cutsceneObjectName, new Assets.Scripts.Quests.Quest(), clear: true);
            MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.DoStart();
        }

        public virtual void LoadIdle()
        {

        }

        public virtual void ShowPopup()
        {

        }

        public virtual void Buy(Price price)
        {
            if (MonoSingleton<GameController>.Instance.HasCurrencyAmount(price.value, price.currencyType))
            {
                m_Price = price;
                ShowCutsene();
                LoadIdle();
            }
            else
            {
                MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.Shop, key);
                UIMainController.Instance.GetWindow("BankPopup").OpenWindow();
            }
        }

        public virtual void OnChoise(PopupCallbackType type)
        {
            if (type == PopupCallbackType.Accepted)
                Complete();
            else
                Cancel();
        }

        public virtual void Complete()
        {
            // Names the transaction "[Type]key"; for example, a Type that prints as Pet and the
            // key "dog" give "[Pet]dog".
            string transactionName = string.Format("[{0}]{1}", Type, key);
            // The purchase is recorded and tracked only if the subtraction succeeds; otherwise
            // nothing further happens.
            if (MonoSingleton<GameController>.Instance.TrySubstractCurrency(m_Price.value, m_Price.currencyType, PurchaseCategory.Shop, transactionName))
            {
                MonoSingleton<ShopController>.Instance.BuyShopItem(key, CurrencySource.None);
                MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance
                    .TrackShopPurchase(key, m_Price.value, m_Price.currencyType.ToString(), Type.ToString());
            }
        }

        public virtual void Cancel()
        {

        }

        public virtual void BoughtAction()
        {

        }

        public virtual UnityEngine.Object GetIconPrefab()
        {
            return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<UnityEngine.Object>(iconPrefabBundleName, iconPrefabPath);
        }

        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual Sprite GetIconSprite()
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Returns an empty string unless a subclass overrides it.
        /// </summary>
        public virtual string LocalizedShopItemDescription
        {
            get{return "";}
        }
        
        public virtual string LocalizedBoughtText
        {
            get{return "";}
        }
    }
}
