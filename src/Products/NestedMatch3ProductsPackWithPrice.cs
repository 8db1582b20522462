/*
 * Priced nested pack variant whose only change is a SourceTypeId fixed at 0.
 */
using UnityEngine;
using Products;


namespace Products {
	[CreateAssetMenu(menuName = "Products/Packs/NestedMatch3ProductsPackWithPrice")]
	public class NestedMatch3ProductsPackWithPrice : NestedProductsPackWithPrice {
		public override int SourceTypeId {
			get { return 0; }
		}
	}
}
