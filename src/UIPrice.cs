/*
 * Shows one price as a currency icon and amount on a button, or hides the button when there is no
 * price.
 */
using UnityEngine;
using UnityEngine.UI;

using Match3Engine;

using TMPro;

public class UIPrice : MonoBehaviour
    {
        public Price price;
        public Image icon;
        public TMP_Text priceText;

        public Button button;
        
        private CurrencySettings.CurrencySettingsItem settingsItem;

        public void OnOriginSet(Price price)
        {
            Refresh(price);
        }

        public  void Refresh(Price price)
        {
            this.price = price;

            // A null price or a value of -1 hides the button; any other value shows it.
            if (price == null || price.value == -1)
            {
                button.gameObject.SetActive(false);
            }
            else
            {
                button.gameObject.SetActive(true);

                // The icon comes from the currency settings entry whose type matches the price's
                // currency; the icon image is optional.
                settingsItem =
                    ResourceManager.GetCurrencySettings().availableCurrency.Find(x => x.type == price.currencyType);
                if (icon)
                {
                    icon.sprite = settingsItem.sprite;
                }

                priceText.text = price.value.ToString();
            }
        }
    }
