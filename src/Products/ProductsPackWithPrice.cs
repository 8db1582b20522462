/*
 * Products pack asset with a serialized integer price, zero by default, exposed read-only.
 */
using UnityEngine;

namespace Products {
	[CreateAssetMenu(menuName = "Products/Packs/ProductsPackWithPrice")]
	public class ProductsPackWithPrice : ProductsPack {
		[SerializeField]
		protected int m_Price = 0;
		
		public int Price {
			get { return m_Price;}
		}
	}
}
