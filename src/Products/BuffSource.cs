/*
 * Product source that grants a buff of the configured BuffType through the game controller and
 * supplies its reward UI prefab.
 */
using UnityEngine;
using Products;

namespace Products {
	[CreateAssetMenu(menuName = "Products/Sources/BuffSource")]
	public class BuffSource : ProductSource {
	
		[SerializeField]
		protected BuffType buffType;

		[SerializeField]
		protected AssetBundleGameObject	m_Prefab;

		public BuffType BuffType {
			get { return buffType; }
		}

		public int multiplier = 1;

		/// <summary>
		/// Count is multiplied by 60 before it reaches AddBuff, so a count of 5 passes 300.
		/// </summary>
		public override void DoAction(int count) {
			MonoSingleton<GameController>.Instance.AddBuff(count * 60, this.BuffType, Source);
		}

		/// <summary>
		/// Uses the asset-bundle prefab if there is one. Otherwise it loads a same-named prefab
		/// from the reward prefabs resource folder, and returns null if neither exists.
		/// </summary>
		public override UIBaseProduct GetUI() {
			var prefab = m_Prefab.GetSource();
			if(prefab) {
				return prefab.GetComponent<UIBaseProduct>();
			}

			var resPrefab = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH,m_Prefab.name);

			return resPrefab ? resPrefab.GetComponent<UIBaseProduct>() : null;
		}

	}
}
