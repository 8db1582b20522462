using System.Collections.Generic;
using UnityEngine;

namespace Products
{
	/// <summary>
	/// A pack made of child packs; its products are those of all its children in order.
	/// </summary>
	public abstract class NestedProductsPack<T> : BaseProductsPack where T : BaseProductsPack
	{
		[SerializeField] protected List<T> m_ChildPacks = new List<T>();

		public List<T> ChildPacks
		{
			get { return m_ChildPacks; }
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
