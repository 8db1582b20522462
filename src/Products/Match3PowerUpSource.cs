/*
 * Product source that exposes a serialized radius read-only and does nothing in DoAction. Its UI
 * prefab comes from the asset bundle or else from the reward prefabs resource folder.
 */
using UnityEngine;
using Products;

namespace Products {

	[CreateAssetMenuAttribute(menuName = "Products/Sources/Match3PowerUpSource")]
	public class Match3PowerUpSource : ProductSource {

		[SerializeField]
		protected int m_Radius;
		public int Radius {get {return m_Radius;}}

		[SerializeField]
		protected AssetBundleGameObject	m_Prefab;
		
		public override UIBaseProduct GetUI() {
			var prefab = m_Prefab.GetSource();
			if(prefab) {
				return prefab.GetComponent<UIBaseProduct>();
			}

			var resPrefab = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH,m_Prefab.name);

			return resPrefab ? resPrefab.GetComponent<UIBaseProduct>() : null;
		}
		
		/// <summary>
		/// Empty: granting this product has no effect here.
		/// </summary>
		public override void DoAction(int count) {
		}
	}
}
