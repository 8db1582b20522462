using System;
using UnityEngine;

/// <summary>
/// A price in one soft currency; a value of -1 means the item is not sold for that currency.
/// </summary>
[Serializable]
public class Price
{
	public int value;
	public SoftCurrencyType currencyType;

	public Sprite GetIcon()
	{
		// An entry is a struct, so a currency with no entry gives no sprite.
		return ResourceManager.GetCurrencySettings().availableCurrency.Find(x => x.type == currencyType).sprite;
	}
}
