/*
 * Product source with an empty DoAction. It loads its UI prefab from the asset bundle or, if that
 * is missing, from the reward prefabs resource folder.
 */
using UnityEngine;
using Products;

namespace Products {

	[CreateAssetMenuAttribute(menuName = "Products/Sources/Match3ReturnLizzardSource")]
	public class Match3ReturnLizzardSource : ProductSource {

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
		
		public override void DoAction(int count) {
		}
	}
}
