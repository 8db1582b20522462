using UnityEngine;

namespace Products
{
	/// <summary>
	/// A pack given at one level; IsNeedSend marks the levels whose pack is sent to the player.
	/// </summary>
	[CreateAssetMenu(menuName = "Products/Packs/ProductsPackWithLevel")]
	public class ProductsPackWithLevel : ProductsPack
	{
		[SerializeField] protected int m_Level;
		[SerializeField] protected bool m_IsNeedSend = true;

		public int Level
		{
			get { return m_Level; }
		}

		public bool IsNeedSend
		{
			get { return m_IsNeedSend; }
		}
	}
}
