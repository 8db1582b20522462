using System.Collections.Generic;
using UnityEngine;

namespace Products
{
	/// <summary>
	/// A pack of products of one kind; each product is told its pack when the asset is enabled.
	/// </summary>
	public abstract class BaseGenericProductsPack<T> : BaseProductsPack where T : BaseProduct
	{
		[SerializeField] protected List<T> m_Products = new List<T>();

		public List<T> Products
		{
			get { return m_Products; }
		}

		protected virtual void OnEnable()
		{
			foreach (var product in m_Products)
			{
				if (product != null)
				{
					product.ParentProductsPack = this;
				}
			}
		}

		public override List<BaseProduct> GetBaseProducts()
		{
			return new List<BaseProduct>(m_Products);
		}
	}
}
