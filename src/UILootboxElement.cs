/*
 * Presents one purchasable lootbox pack with its item multiplier and store price, and reports buy
 * presses to subscribers of onBuyButtonPressed. Assigning ProductData sets the multiplier from the
 * first product's count, assigning IAPProduct writes the price and currency, and BuySuccsess plays
 * the opening animation.
 */
using UnityEngine;
using TMPro;
using Products;
using System;

public class UILootboxElement : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI multiplierText;
    [SerializeField]
    private TextMeshProUGUI priceText;

    [Header("Animation")]
    [SerializeField] private Animator lootboxAnimator;

    public Action<UILootboxElement> onBuyButtonPressed;

    private ProductsPack productData;
    private IAPProduct iapProduct;

    private int Multiplier
    {
        set
        {
            if (multiplierText != null)
            {
                multiplierText.text = string.Format("x{0}", value);
            }
            else
            {
                Debug.LogError("'multiplier' TextMeshPro object is missing. You had to define it in inspector");
            }
        }
    }

    private float Price
    {
        set
        {
            if (priceText != null)
            {
                priceText.text = value.ToString();
            }
            else
            {
                Debug.LogError("'price' TextMeshPro object is missing. You had to define it in inspector");
            }
        }
    }

    public ProductsPack ProductData
    {
        get => productData;
        set
        {
            productData = value;
            // Only the first product in the pack drives the label, so a pack whose first product
            // has count 5 shows x5; an empty Products list throws here.
            Multiplier = productData.Products[0].Count;
        }
    }

    public IAPProduct IAPProduct
    {
        get => iapProduct;
        set
        {
            iapProduct = value;

            SetPrice(iapProduct);
        }
    }

    public void BuyButtonPressed()
    {
        // Passes this element so a single shared handler can tell which pack was pressed.
        onBuyButtonPressed.Invoke(this);
    }

    public void BuySuccsess()
    {
        lootboxAnimator.SetBool("OnClick", true);
    }

    private void SetPrice(IAPProduct iapProduct)
    {
        // Writes priceText directly, so unlike the Price setter, it has no missing-field check;
        // price and currency are joined by one space.
        priceText.text = string.Format("{0} {1}", iapProduct.GetPrice(), iapProduct.GetCurrency());
    }
}
