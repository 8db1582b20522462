/*
 * Picks one product from each weighted child pack. It either draws fresh by weight or replays a
 * saved index array, so the same picks can be reproduced. Each pick is also written to the child's
 * RandomIndex.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Products {
	[CreateAssetMenu(menuName = "Products/Packs/NestedWeightedPack")]
	public class NestedWeightedProductsPack : NestedProductsPack<WeightedProductsPack> {
		/// <summary>
		/// Indexes match children by position. An index at or past a child's product count adds
		/// nothing, so the result can be shorter than the child list.
		/// </summary>
		protected void GetProductsByIndexes(List<Product> outProducts,int[] indexes) {

			for(var i = 0;i  < m_ChildPacks.Count; i++) {
				var childPack   = m_ChildPacks[i];
				var index		= indexes[i];

				childPack.RandomIndex = indexes[i];

				if(index < childPack.Products.Count) {
					var product = childPack.Products[index];
					outProducts.Add(product);
				}

			}
		}

		/// <summary>
		/// Replaces the caller's array with a new one sized to the children and fills it from the
		/// weighted draws, so the caller can save these picks.
		/// </summary>
		protected void GetRandomProductsByIndexes(List<Product> outProducts,ref int[] indexes) {

			indexes = new int[m_ChildPacks.Count];

			for(var i=0;i < m_ChildPacks.Count; i++) {

				var childPack = m_ChildPacks[i];
				var randomProduct = childPack.WeightedProducts.GetRandomWeightedItem(out indexes[i]);

				childPack.RandomIndex = indexes[i];

				outProducts.Add(randomProduct);
			}
		}

		public virtual List<Product> GetWeightedProducts(ref int[] randomIndexes) {
			
			List<Product> outProducts = new List<Product>();

			// Replays only when the array length matches the child count. Null, or a length of 2
			// for 3 children, triggers a new draw.
			if(randomIndexes != null && randomIndexes.Length == m_ChildPacks.Count ) {
				GetProductsByIndexes(outProducts,randomIndexes);
			} else {
				GetRandomProductsByIndexes(outProducts,ref randomIndexes);	

			}
			
			return outProducts;
		}
	}
}
