using System.Collections.Generic;
using UnityEngine;

namespace Products
{
	/// <summary>
	/// Settings asset ("ProductsPackStorage") that holds the game's product packs.
	/// </summary>
	[CreateAssetMenu(menuName = "Products/ProductsPackStorage")]
	public class ProductsPackStorage : ScriptableObject
	{
		[SerializeField] protected List<BaseProductsPack> m_Packs = new List<BaseProductsPack>();
	}
}
