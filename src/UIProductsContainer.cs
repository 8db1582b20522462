/*
 * Fills the store list from the available products on the first call. Later calls only refresh the
 * prices of the elements already shown, so products that become available later are not added.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIProductsContainer : UIContainer<UIProduct, IAPProduct>
{
	private bool _initialized;

	protected override string GetKey(IAPProduct origin)
	{
		return origin.Key;
	}

	public void UpdateContainer()
	{
		if (!_initialized)
		{
			List<IAPProduct> availableProducts = IapController.Instance.GetAvailableProducts();
			foreach (IAPProduct item in availableProducts)
			{
				// A product that fails to add is logged and skipped, so the rest of the list is
				// still built.
				try
				{
					Add(item);
				}
				catch (System.Exception ex)
				{
                    Debug.LogException(ex);
				}
			}
			_initialized = true;
		}
		else
		{
			foreach (KeyValuePair<string, UIProduct> item2 in GetAllItems())
			{
				item2.Value.UpdatePrice();
			}
		}
	}
}
