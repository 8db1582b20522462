/*
 * Container of UIShopItem cells keyed by item key, which reuses cells instead of destroying them.
 * Clearing only deactivates children. Filling with a list adds cells for new items, reactivates
 * them and gives each its slot on the page, which sets its background. A chosen cell's description
 * is shown in descriptionText.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Shop;

public class UIShopItemContainer : UIContainer<Shop.UIShopItem, Shop.ShopItem>
{
    public int pageSize;
    
	public TMP_Text descriptionText;

	public RectTransform rectTransform;

	protected override string GetKey(Shop.ShopItem origin)
    {
	    return origin.key;
    }

    public void OnChoise(string key, Shop.UIShopItem uiShopItemObject)
    {
	    descriptionText.text = uiShopItemObject.Origin.LocalizedShopItemDescription;
    }
    
    public void UpdateContainer()
    {
	    DestroyAllInstances();
    }

	public void UpdateContainer(ShopPackType packType)
    {
	    if(ResourceManager.GetGeneralSettings().DebugMode)
	    {
		    Debug.LogWarning("smth went wrong //TODO: use string key?");
	    }

	    // The list is looked up by the pack type's enum name, and the warning above is logged on
	    // every call in debug mode.
	    List<ShopItem> items = ShopController.Instance.shopItemsDictionary[packType.ToString()];
	    
	    UpdateContainer(items);
    }
    
    public void UpdateContainer(List<ShopItem> items)
    {
	    DestroyAllInstances();

	    for (int i = 0; i < items.Count; i++)
	    {
		    if (!Contains(items[i]))
		    {
			    Add(items[i]);
		    }

		    Shop.UIShopItem itemObject = GetByOrigin(items[i]);
		    itemObject.gameObject.SetActive(true);
				    
		    itemObject.parentContainer = this;

		    // The slot index is the position modulo pageSize; with pageSize 3, items 0 to 5 get
		    // slots 0, 1, 2, 0, 1, 2.
		    itemObject.SetBackAndUpdate(i % pageSize);
	    }
    }

	protected override void DestroyInstance(Shop.UIShopItem uiObject)
	{
		uiObject.gameObject.SetActive(false);
	}

	protected override void DestroyAllInstances()
	{
		// Every child of elementsRoot is deactivated, not only item cells, and nothing is
		// destroyed, so existing cells can be reactivated on the next fill.
		foreach (Transform child in elementsRoot)
		{
			child.gameObject.SetActive(false);
		}
	}
}
