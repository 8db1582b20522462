/*
 * Nested pack of weighted child packs that copies its children into a WeightedList so one of them
 * can be picked by weight.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Products {
	[CreateAssetMenu(menuName = "Products/Packs/NestedProductsPackWithWeight")]
	public class NestedProductsPackWithWeight : NestedProductsPack<ProductsPackWithWeight> {
		protected WeightedList<ProductsPackWithWeight> m_WeightedPacks = new WeightedList<ProductsPackWithWeight>();
		public WeightedList<ProductsPackWithWeight> WeightedPacks {
			get { return m_WeightedPacks;}
		}

		/// <summary>
		/// Clearing first keeps repeated enables from adding the children twice.
		/// </summary>
		private void OnEnable() {
			m_WeightedPacks.Clear();
			m_WeightedPacks.AddRange(this.m_ChildPacks);
		}
	}
}
