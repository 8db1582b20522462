/*
 * Product source that buys a shop item by key through the shop controller. It can run only while
 * that item is not bought, and loads its UI from the bundle or the resource folder.
 */
using UnityEngine;
using Products;
using Shop;

namespace Products {
	[CreateAssetMenu(menuName = "Products/Sources/ShopItemSource")]
	public class ShopItemSource : ProductSource {
		[SerializeField]
		protected AssetBundleGameObject	m_Prefab;

		[SerializeField]
		protected string shopItemKey;

		/// <summary>
		/// Count is ignored; each action makes a single BuyShopItem call for shopItemKey.
		/// </summary>
		public override void DoAction(int count) {
			MonoSingleton<ShopController>.Instance.BuyShopItem(shopItemKey,this.Source);
		}

		public override UIBaseProduct GetUI(){
			var prefab = m_Prefab.GetSource();
			if(prefab) {
				return prefab.GetComponent<UIBaseProduct>();
			}

			var resPrefab = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH,m_Prefab.name);

			return resPrefab ? resPrefab.GetComponent<UIBaseProduct>() : null;
		}

		/// <summary>
		/// Any status other than bought allows the action.
		/// </summary>
		public override bool CanBeDone() {
			var item = MonoSingleton<ShopController>.Instance.GetShopItemByKey(shopItemKey);
			return item.status != Status.bought;
		}

	}
}
