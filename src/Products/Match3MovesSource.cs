/*
 * Product source whose DoAction does nothing. It supplies a UI prefab from the asset bundle or,
 * failing that, from the reward prefabs resource folder.
 */
using UnityEngine;
using Products;

namespace Products {
	[CreateAssetMenuAttribute(menuName = "Products/Sources/Match3MovesSource")]
	public class Match3MovesSource : ProductSource {

		[SerializeField]
		protected AssetBundleGameObject	m_Prefab;

		/// <summary>
		/// Public flag that defaults to true; nothing in this class reads it.
		/// </summary>
		public bool canContinueSession = true;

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
