/*
 * Event handler that tracks a product's movement by action id, with overloads that add either an
 * ads placement or a count.
 */
using GS.Models;
using Products;

namespace Products
{
	public interface IProductHandler : Assets.Scripts.Core.IEventHandler
	{
		void TrackProductMovement(Product product, int productActionId);
		void TrackProductMovement(Product product, int productActionId, string adsPlacement);
		void TrackProductMovement(Product product, int productActionId, int count);
	}
}
