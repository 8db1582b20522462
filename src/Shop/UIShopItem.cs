/*
 * Shop list cell for one ShopItem. Whenever the origin is set or the slot index changes, all three
 * status views are hidden and only the one matching the item's status is shown. That view gets a
 * background chosen by the cell's position on the page. Unlocked cells get one price button per
 * price, and bought cells get a button that runs the item's bought action. Choosing a cell asks
 * the parent container to show the item's description.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    public class UIShopItem : UIObject<ShopItem>
    {
        public UIShopItemContainer parentContainer;
        
        public UIPrice[] prices;

        private Status status;

        public UIShopStatus lockedStatus;
        public UIShopStatus unlockedStatus;
        public UIShopStatus boughtStatus;

        public Button boughtButton;
        public TMP_Text boughtButtonText;

        public Sprite sideUnlocked;
        public Sprite sideLocked;
        
        public Sprite middleUnlocked;
        public Sprite middleLocked;

        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Slot index within a page, set by SetBackAndUpdate; it stays 0 until then.
        /// </summary>
        int num;

        int PAGE_SIZE = 3;
        
        protected override void OnOriginSet()
        {
            boughtStatus.Disable();
            unlockedStatus.Disable();
            lockedStatus.Disable();

            status = Origin.status;
            
            // The icon prefab must be a GameObject for this cast to succeed.
            Transform icon = ((GameObject) Origin.GetIconPrefab()).transform;

            switch (status)
            {
                case Status.locked:
                    lockedStatus.SetStatus(status, icon);
                    // End slots use the side sprite and middle slots the middle one, and the last
                    // slot is also mirrored by an x scale of -1. With PAGE_SIZE 3, slot 0 is side,
                    // slot 1 is middle and slot 2 is side flipped. Locked and unlocked cells both
                    // use the locked sprites; only bought cells use the unlocked ones.
                    lockedStatus.back.sprite = (num != 0 && num != PAGE_SIZE - 1) ? middleLocked : sideLocked ;
                    lockedStatus.back.rectTransform.localScale = num != PAGE_SIZE - 1 ?  Vector3.one : new Vector3(-1, 1, 1);
                    break;
                case Status.unlocked:
                    unlockedStatus.SetStatus(status, icon);
                    unlockedStatus.back.sprite = (num != 0 && num != PAGE_SIZE - 1)  ? middleLocked : sideLocked;
                    unlockedStatus.back.rectTransform.localScale = num != PAGE_SIZE - 1 ?  Vector3.one : new Vector3(-1, 1, 1);
                    SetPrices();
                    break;
                case Status.bought:
                    boughtStatus.SetStatus(status, icon);
                    boughtStatus.back.sprite = (num != 0 && num != PAGE_SIZE - 1) ? middleUnlocked : sideUnlocked ;
                    boughtStatus.back.rectTransform.localScale = num != PAGE_SIZE - 1 ? Vector3.one : new Vector3(-1, 1, 1);
                    SetBoughtButton();
                    break; 
            }

        
            										
        }

        void SetBoughtButton()
        {
            boughtButtonText.text = Origin.LocalizedBoughtText;

            UnityEngine.Events.UnityAction onClickAction = null;
					
            onClickAction = () =>
            {
                Origin.BoughtAction();
										
                onClickAction = null;
            };
					
            // Old listeners are removed so one click runs BoughtAction only once after repeated
            // refreshes.
            boughtButton.onClick.RemoveAllListeners();
            boughtButton.onClick.AddListener( onClickAction );
        }
        
        void SetPrices()
        {
            // Each UIPrice slot maps to the price with the same index, and slots beyond the item's
            // price count are hidden. Old listeners are cleared so repeated refreshes do not stack
            // purchase calls.
            for (int i = 0; i < prices.Length; i++)
            {
                int j = i;
                UIPrice uiPrice = prices[j];
                if (i < Origin.prices.Count)
                {
                    // price is a per-iteration local, so each button's closure buys its own price.
                    Price price = Origin.prices[j];
                    
                    uiPrice.button.onClick.RemoveAllListeners();
                    uiPrice.gameObject.SetActive(true);

                    uiPrice.price = price;
                    uiPrice.icon.sprite = price.GetIcon();
                    uiPrice.priceText.text = price.value.ToString();

                    UnityEngine.Events.UnityAction onClickAction = null;
					
                    onClickAction = () =>
                    {
                        Origin.Buy(price);
										
                        onClickAction = null;
                    };
					
                    uiPrice.button.onClick.AddListener( onClickAction );
                    
                    
                }
                else
                {
                    uiPrice.gameObject.SetActive(false);
                }
            }
        }
        
        public void OnChoise()
        {
            // The container uses the cell to show its item's description text.
            parentContainer.OnChoise(Origin.key, this);
        }

        public void SetBackAndUpdate(int number)
        {
            // Called by the container with the index on the page; OnOriginSet re-renders so the
            // background matches the new slot.
            num = number;
            OnOriginSet();
        }
    }
}
