using UnityEngine;

namespace Products
{
	/// <summary>
	/// A pack with a weight, so it can be drawn from a weighted list of packs.
	/// </summary>
	[CreateAssetMenu(menuName = "Products/Packs/ProductsPackWithWeight")]
	public class ProductsPackWithWeight : ProductsPack, IWeightObject
	{
		[SerializeField] protected float m_Weight;

		public float Weight
		{
			get { return m_Weight; }
		}
	}
}
