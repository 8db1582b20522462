/*
 * Pairs a lootbox product with a duplicate flag and a compensation amount.
 */
using Products;

namespace Lootbox
{
	public class ProductData
	{
		public Product product;
		public bool isDuplicated;
		public int compensation;
	}
}
