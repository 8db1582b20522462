/*
 * Product source that pays soft currency of the configured type through the game controller. It
 * finds its UI prefab in the asset bundle or else in the reward prefabs resource folder, and turns
 * coin payouts into CoinsReward objects.
 */
using UnityEngine;
using Products;

namespace Products {
	[CreateAssetMenu(menuName = "Products/Sources/CurrencySource")]
	public class CurrencyPSource : ProductSource {
	
		[SerializeField]
		protected AssetBundleGameObject m_Prefab;

		[SerializeField]
		protected SoftCurrencyType		m_CurrencyType;
		public SoftCurrencyType			CurrencyType {get {return m_CurrencyType;}}

		public override void DoAction(int count) {
			MonoSingleton<GameController>.Instance.AddRewardCurrency(count, m_CurrencyType, Source);
		}


		public override UIBaseProduct GetUI() {
			var prefab = m_Prefab.GetSource();
			if(prefab) {
				return prefab.GetComponent<UIBaseProduct>();
			}

			var resPrefab = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH,m_Prefab.name);

			return resPrefab ? resPrefab.GetComponent<UIBaseProduct>() : null;
		}

		/// <summary>
		/// Only Coins gets a CoinsReward; every other currency type falls through to the base
		/// conversion.
		/// </summary>
		public override BaseReward ConvertToBaseReward(int value, CurrencySource? source = null) {
			if(this.CurrencyType == SoftCurrencyType.Coins) {
				return new CoinsReward(value,source);
			}
			return base.ConvertToBaseReward(value, source);
		}
	}
}
