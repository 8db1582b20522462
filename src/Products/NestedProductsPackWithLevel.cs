/*
 * Nested pack asset whose children are ProductsPackWithLevel packs; it adds nothing else.
 */
using UnityEngine;

namespace Products {
	[CreateAssetMenu(menuName = "Products/Packs/NestedProductsPackWithLevel")]
	public class NestedProductsPackWithLevel : NestedProductsPack<ProductsPackWithLevel> { }
}
