/*
 * Hint panel for a building skin, titled with the localized skin name from the Buildings table
 * under the key BuildingId.Name. Exactly one of three states shows: free customization hides both
 * price and purchased marker, a purchased skin shows the marker, and any other skin shows its
 * price.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UICustomizeBuildingHint : MonoBehaviour
{
    public TMP_Text titleTextElement;
    public TMP_Text priceTextElement;
    public GameObject goAlreadyPurchased;
    public GameObject goPrice;
  
    public RectTransform RectTransform { get; private set; }

    void Awake()
    {
        // Cached in Awake so skin elements can tween it; it is null before Awake runs.
        RectTransform = GetComponent<RectTransform>();
    }

    public void ShowHint(UICustomizeBuildingElement customizeBuildingElement, bool freeCustomization)
    {
        var skinOption = customizeBuildingElement.SkinOption;
        var skinName = Language.Get(string.Format("{0}.{1}", skinOption.BuildingId, skinOption.Name), "Buildings");
        // A colon follows the title only outside free mode, where a price or purchased marker
        // appears after it.
        titleTextElement.text = skinName + (!freeCustomization ? ":" : string.Empty);
        
        if (freeCustomization)
        {
            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(false);
        }
        else if(skinOption.Purchased)
        {
            goAlreadyPurchased.SetActive(true);
            goPrice.SetActive(false);
        }
        else
        {
            var priceString = skinOption.Price.ToString();
            priceTextElement.text = priceString;
            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(true);
        }
    }
}
