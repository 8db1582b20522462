/*
 * Nested pack asset whose children are ProductsPackWithPrice packs, with no extra members.
 */
using UnityEngine;
using Products;


namespace Products {
	[CreateAssetMenu(menuName = "Products/Packs/NestedProductsPackWithPrice")]
	public class NestedProductsPackWithPrice : NestedProductsPack<ProductsPackWithPrice> {
	}
}
