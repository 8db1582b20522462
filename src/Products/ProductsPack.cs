/*
 * Concrete pack asset of Product entries, created from the Unity Assets menu.
 */
using UnityEngine;

namespace Products
{
  [CreateAssetMenu(menuName = "Products/Packs/ProductsPack")]
  public class ProductsPack : BaseGenericProductsPack<Product> {}
}
