/*
 * Displays one reward pack. It switches between the received and not-received snowflake objects,
 * shows the pack's level and rebuilds the product icons under the anchor each time SetData is
 * called.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Used in NewYearPopup
/// </summary>
public class UISnowflake : MonoBehaviour
{
   [SerializeField] private GameObject currentSnowflake;
   [SerializeField] private GameObject noCurrentSnowflake;
   [SerializeField] private TMP_Text levelNunber;
   [SerializeField] private Transform productsAnchor;
   
   public void SetData(UISnowflakeData data)
   {
      // Earlier product children are destroyed so that repeated SetData calls do not pile up
      // icons; the new icons are added as last siblings.
      foreach (Transform child in productsAnchor) {
         Destroy(child.gameObject);
      }
      
      currentSnowflake.SetActive(data.isReceived);
      noCurrentSnowflake.SetActive(!data.isReceived);

      levelNunber.text = data.productsPack.Level.ToString();
      
      foreach (var product in data.productsPack.Products) {
         // Each product gets a placeholder cloned from placePrefab, and the product's own UI is
         // cloned inside it. The label comes from ConvertProductValueToText using the product
         // count.
         var placeItem = InstantiateExtension.InstantiateClone<RectTransform>(this, data.placePrefab, productsAnchor, Sibling.SetAsLastSibling);
         var arrayItem = InstantiateExtension.InstantiateClone<UIBaseProduct>(this, product.Source.GetUI(), placeItem, Sibling.SetAsLastSibling, true);
         arrayItem.text.text = product.Source.ConvertProductValueToText(product.Count);
      }
   }
}

public class UISnowflakeData
{
   public bool isReceived;
   public Products.ProductsPackWithLevel productsPack;
   public UIChest uiChest;
   public RectTransform placePrefab;
}
