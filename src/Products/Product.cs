/*
 * A product that passes use and availability checks to its ProductSource asset along with its
 * count; its tracking overloads do nothing.
 */
using System;
using UnityEngine;

namespace Products
{
	[Serializable]
	public class Product : BaseProduct
	{
		[SerializeField] protected ProductSource m_Source;

		/// <summary>
		/// This constructor leaves the count at 0 and the source null, so Use and CanBeUsed need
		/// the source filled in by Unity serialization.
		/// </summary>
		public Product()
		{ }

		public Product(int count, ProductSource source)
		{
			m_Count = count;
			m_Source = source;
		}

		public ProductSource Source
		{
			get { return m_Source; }
		}

		public override void Use()
		{
			m_Source.DoAction(m_Count);
		}

		public override bool CanBeUsed()
		{
			return m_Source.CanBeDone();
		}

		public override void Track(int productActionId)
		{
		}

		public override void Track(int productActionId, string adsPlacement)
		{
		}

		public override void Track(int productActionId, int coins)
		{
		}
	}
}
