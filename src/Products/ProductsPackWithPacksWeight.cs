using System.Collections.Generic;
using UnityEngine;

namespace Products
{
	/// <summary>
	/// A weighted pack whose children are weighted packs (of products or of further packs).
	/// </summary>
	[CreateAssetMenu(menuName = "Products/Packs/ProductsPackWithPacksWeight")]
	public class ProductsPackWithPacksWeight : BaseProductsPack, IWeightObject
	{
		[SerializeField] protected float m_Weight;
		[SerializeField] protected List<BaseProductsPack> m_ChildPacks = new List<BaseProductsPack>();

		/// <summary>
		/// Built from the weighted child packs when the asset is enabled, so it is not serialized.
		/// </summary>
		protected WeightedList<IWeightObject> m_ChildProductsPacks = new WeightedList<IWeightObject>();

		public float Weight
		{
			get { return m_Weight; }
		}

		public WeightedList<IWeightObject> ChildProductsPacks
		{
			get { return m_ChildProductsPacks; }
		}

		private void OnEnable()
		{
			m_ChildProductsPacks.Clear();
			foreach (var pack in m_ChildPacks)
			{
				if (pack is IWeightObject weighted)
				{
					m_ChildProductsPacks.Add(weighted);
				}
			}
		}

		public override List<BaseProduct> GetBaseProducts()
		{
			var products = new List<BaseProduct>();
			foreach (var pack in m_ChildPacks)
			{
				products.AddRange(pack.GetBaseProducts());
			}
			return products;
		}
	}
}
